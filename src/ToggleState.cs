/*
 * A two-state byte enum where Off is 0 and On is 1.
 */
namespace App.Ui
{
	public enum ToggleState : byte
	{
		Off,
		On
	}
}
