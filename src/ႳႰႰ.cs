using System.Windows.Forms;

namespace App.Ui
{
	public class ႳႰႰ
	{
		internal static void Ⴓ(NotifyIcon icon, bool value, int key1, int key2)
		{
			icon.Visible = value;
		}
	}
}
