using System;
using System.Windows.Forms;

namespace App.Ui
{
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}

		internal static System.Drawing.Bitmap ConvertIconToBitmap(System.Drawing.Icon icon, int key1, int key2)
		{
			return icon.ToBitmap();
		}

		internal static void SetShowToolTips(ToolBar toolBar, bool value, int key1, int key2)
		{
			toolBar.ShowToolTips = value;
		}
	}
}
