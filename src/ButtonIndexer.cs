using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	public class ButtonIndexer
	{
		internal static void SetIcon(Form form, Icon icon, int key1, int key2)
		{
			form.Icon = icon;
		}

		internal static void SetTabStop(Control control, bool value, int key1, int key2)
		{
			control.TabStop = value;
		}
	}
}
