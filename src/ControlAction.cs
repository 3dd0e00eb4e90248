/*
 * Declares a callback type that performs an action on a MainForm.
 */
namespace App.Ui
{
	internal delegate void ControlAction(MainForm form);
}
