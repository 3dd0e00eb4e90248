using System.Windows.Forms;

namespace App.Ui
{
	public class ControlSetup
	{
		internal static void CloseForm(Form form, int key1, int key2)
		{
			form.Close();
		}

		internal static void DoEvents(int key1, int key2)
		{
			Application.DoEvents();
		}
	}
}
