using System.Windows.Forms;

namespace App.Ui
{
	public class TabOrderHelper
	{
		internal static void SetTabIndex(Control control, int value, int key1, int key2)
		{
			control.TabIndex = value;
		}
	}
}
