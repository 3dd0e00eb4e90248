using System.Windows.Forms;

namespace App.Ui
{
	public class ToolbarStateUpdater
	{
		internal static object GetItemTag(ListViewItem item, int key1, int key2)
		{
			return item.Tag;
		}
	}
}
