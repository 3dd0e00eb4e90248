using System;
using System.Text;
using System.Windows.Forms;

namespace App.Ui
{
	public class TextFormatter
	{
		internal static string DecodeString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string DecodeText(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string GetText(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string BuildFolderPath(string root, string separator, string name, int key1, int key2)
		{
			return string.Concat(root, separator, name);
		}

		internal static string Combine(string first, string second, string third, int key1, int key2)
		{
			return string.Concat(first, second, third);
		}

		internal static string Concat(string first, string second, string third, int key1, int key2)
		{
			return string.Concat(first, second, third);
		}

		internal static string Format(string format, object first, object second, int key1, int key2)
		{
			return string.Format(format, first, second);
		}

		internal static Menu.MenuItemCollection GetMenuItems(Menu menu, int key1, int key2)
		{
			return menu.MenuItems;
		}

		internal static void Release(IDisposable resource, int key1, int key2)
		{
			resource.Dispose();
		}

		internal static void SetProgressValue(ProgressBar bar, int value, int key1, int key2)
		{
			bar.Value = value;
		}

		internal static void AppendChar(StringBuilder builder, char value, int key1, int key2)
		{
			builder.Append(value);
		}
	}
}
