using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	public class DropWindowPlacement
	{
		/// <summary>
		/// The drop window's first place: the top right corner of the screen's working area.
		/// </summary>
		internal static Point GetStartLocation(Form window)
		{
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			return new Point(area.Right - window.Width, area.Top);
		}
	}
}
