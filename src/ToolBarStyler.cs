using System.IO;
using Microsoft.Win32;

namespace App.Ui
{
	public class ToolBarStyler
	{
		internal static bool FileExists(string path, int key1, int key2)
		{
			return File.Exists(path);
		}

		internal static void SetRegistryValue(RegistryKey key, string name, object value, int key1, int key2)
		{
			key.SetValue(name, value);
		}
	}
}
