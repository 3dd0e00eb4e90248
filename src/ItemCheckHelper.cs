using System.Collections;
using System.Windows.Forms;

namespace App.Ui
{
	public class ItemCheckHelper
	{
		internal static bool Contains(IList list, object item, int key1, int key2)
		{
			return list.Contains(item);
		}

		internal static void SetSelected(ListViewItem item, bool value, int key1, int key2)
		{
			item.Selected = value;
		}
	}
}
