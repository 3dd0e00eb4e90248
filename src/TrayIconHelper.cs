using System.Windows.Forms;

namespace App.Ui
{
	public class TrayIconHelper
	{
		internal static void SetVisible(NotifyIcon icon, bool value, int key1, int key2)
		{
			icon.Visible = value;
		}
	}
}
