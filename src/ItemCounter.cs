using System.Drawing;

namespace App.Ui
{
	public class ItemCounter
	{
		public class CountMath
		{
			internal static void RotateFlip(Image image, RotateFlipType type, int key1, int key2)
			{
				image.RotateFlip(type);
			}
		}
	}
}
