using System.Collections;
using System.Windows.Forms;

namespace App.Ui
{
	public class ConnectionSettings2
	{
		internal static string DecodeString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		// An XOR of 14 sets the dialog's filter, 13 its title. A filter without a '|' (the hidden-string
		// placeholder) becomes the description of a filter that lists every file.
		internal static void ConfigureDialog(FileDialog dialog, string text, int key1, int key2)
		{
			switch (key1 ^ key2)
			{
				case 14:
					dialog.Filter = text.IndexOf('|') < 0 ? text + "|*.*" : text;
					break;
				case 13:
					dialog.Title = text;
					break;
			}
		}

		internal static void RemoveItem(IList list, object item, int key1, int key2)
		{
			list.Remove(item);
		}

		internal static void SetPushed(ToolBarButton button, bool value, int key1, int key2)
		{
			button.Pushed = value;
		}
	}
}
