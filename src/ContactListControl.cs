using System.Windows.Forms;

namespace App.Ui
{
	public class ContactListControl
	{
		internal static FormWindowState GetWindowState(Form form, int key1, int key2)
		{
			return form.WindowState;
		}
	}
}
