using System.Windows.Forms;

namespace App.Ui
{
	public class PageCache
	{
		internal static ListView.SelectedIndexCollection GetSelectedIndices(ListView list, int key1, int key2)
		{
			return list.SelectedIndices;
		}

		internal static void SetTabIndex(Control control, int value, int key1, int key2)
		{
			control.TabIndex = value;
		}

		public class Entry
		{
			internal static Control.ControlCollection GetControls(Control control, int key1, int key2)
			{
				return control.Controls;
			}
		}
	}
}
