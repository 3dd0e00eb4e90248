using System.Windows.Forms;

namespace App.Ui
{
	public class ControlHelpers
	{
		internal static void SetKeyHandled(KeyPressEventArgs e, bool value, int key1, int key2)
		{
			e.Handled = value;
		}
	}
}
