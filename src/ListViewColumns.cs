using System.IO;
using System.Windows.Forms;

namespace App.Ui
{
	public class ListViewColumns
	{
		internal static void DeleteFile(string path, int key1, int key2)
		{
			File.Delete(path);
		}

		internal static void EndUpdate(ListView list, int key1, int key2)
		{
			list.EndUpdate();
		}

		internal static void Sort(ListView list, int key1, int key2)
		{
			list.Sort();
		}
	}
}
