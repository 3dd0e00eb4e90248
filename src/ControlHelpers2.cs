/*
 * Implements IRefreshable with empty methods and adds a static helper that returns a control's
 * Visible flag.
 */
namespace App.Ui
{
	using System.Windows.Forms;
	
	public class ControlHelpers2 : 
		IRefreshable
	{
		public ControlHelpers2(MainForm mainForm)
		{
		}
		
		public void RefreshState()
		{
		}
		
		public void ResetHandles()
		{
		}
		
		public void ClearHandles()
		{
		}
		
		public void RefreshHandles()
		{
		}

		internal static bool IsVisible(Control control, int key1, int key2)
		{
			return control.Visible;
		}
	}
}
