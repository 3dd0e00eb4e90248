using System.Windows.Forms;

namespace App.Ui
{
	public class ListViewTools
	{
		internal static void BeginUpdate(ListView list, int key1, int key2)
		{
			list.BeginUpdate();
		}
	}
}
