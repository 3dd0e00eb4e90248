using System.Drawing;

namespace App.Ui
{
	public class ImageHelper
	{
		internal static Image LoadImage(string path, int key1, int key2)
		{
			return Image.FromFile(path);
		}
	}
}
