// Stand-in for the program's hidden string table: the original strings are not decoded here.
// Every hidden-string method of the program forwards to Placeholder, which returns "#" followed by
// id XOR key, so two calls that stand for the same string give the same text.
using System.Windows.Forms;

namespace App.Ui
{
	public class AppStrings
	{
		public static string Placeholder(int id, int key)
		{
			return "#" + (id ^ key);
		}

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

		internal static string Get(int id, int key)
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

		internal static void ApplyMenuText(MenuItem item, string text, int key1, int key2)
		{
			item.Text = text;
		}

		internal static void SetMenuItemChecked(MenuItem item, bool value, int key1, int key2)
		{
			item.Checked = value;
		}
	}
}
