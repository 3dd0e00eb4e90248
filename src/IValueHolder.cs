/*
 * Defines a holder exposing its value as an object, plus a refresh.
 */
namespace App.Ui
{
	public interface IValueHolder
	{
		object GetValue();

		void Refresh();
	}
}
