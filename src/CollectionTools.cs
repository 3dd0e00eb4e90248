using System.Collections;
using System.Windows.Forms;

namespace App.Ui
{
	public class CollectionTools
	{
		internal static string Decode(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string DecodeString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string DecodeText(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string GetString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string GetText(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static int GetCount(ICollection collection, int key1, int key2)
		{
			return collection.Count;
		}

		internal static void PerformClick(Button button, int key1, int key2)
		{
			button.PerformClick();
		}

		internal static void SetEnabled(MenuItem item, bool value, int key1, int key2)
		{
			item.Enabled = value;
		}
	}
}
