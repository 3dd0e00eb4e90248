namespace App.Ui
{
	public class ႭႠ
	{
		internal static string Ⴓ(string text, char[] chars, int key1, int key2)
		{
			return text.TrimEnd(chars);
		}
	}
}
