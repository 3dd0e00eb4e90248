using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace App.Ui
{
	public class ListCountHelper
	{
		internal static Encoding GetEncoding(int key1, int key2)
		{
			return Encoding.UTF8;
		}

		internal static ListView.SelectedListViewItemCollection GetSelectedItems(ListView list, int key1, int key2)
		{
			return list.SelectedItems;
		}

		internal static Size GetSize(Control control, int key1, int key2)
		{
			return control.Size;
		}
	}
}
