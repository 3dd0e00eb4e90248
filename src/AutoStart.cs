using Microsoft.Win32;

namespace App.Ui
{
	/// <summary>
	/// Start with the system: the program's value under the current user's Run key.
	/// </summary>
	public class AutoStart
	{
		internal const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

		/// <summary>
		/// Writes the start command under the name when enabled, otherwise removes the value.
		/// </summary>
		internal static void SetEntry(string name, string command, bool enabled)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKeyPath))
			{
				if (enabled)
				{
					key.SetValue(name, command);
				}
				else
				{
					key.DeleteValue(name, false);
				}
			}
		}
	}
}
