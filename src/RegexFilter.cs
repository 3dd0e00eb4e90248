using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace App.Ui
{
	public class RegexFilter
	{
		internal static int GetLastError(int key1, int key2)
		{
			return Marshal.GetLastWin32Error();
		}

		// An XOR of 57 sets the control's text, 58 and 59 its name.
		internal static void SetControlLabel(Control control, string text, int key1, int key2)
		{
			switch (key1 ^ key2)
			{
				case 57:
					control.Text = text;
					break;
				case 58:
				case 59:
					control.Name = text;
					break;
			}
		}
	}
}
