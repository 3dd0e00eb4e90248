namespace App.Ui
{
	public class TextTrimmer
	{
		internal static string TrimEnd(string text, char[] chars, int key1, int key2)
		{
			return text.TrimEnd(chars);
		}
	}
}
