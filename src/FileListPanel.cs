using System.Drawing;

namespace App.Ui
{
	public class FileListPanel
	{
		internal static string ReplaceChars(string text, char oldChar, char newChar, int key1, int key2)
		{
			return text.Replace(oldChar, newChar);
		}

		internal static Color ToColor(int red, int green, int blue, int key1, int key2)
		{
			return Color.FromArgb(red, green, blue);
		}
	}
}
