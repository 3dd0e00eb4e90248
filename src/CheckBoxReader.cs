using System.Windows.Forms;

namespace App.Ui
{
	public class CheckBoxReader
	{
		/// <summary>
		/// The running main window's check-for-updates option; false while there is none.
		/// </summary>
		public static bool IsChecked()
		{
			foreach (Form form in Application.OpenForms)
			{
				MainForm main = form as MainForm;
				if (main != null)
					return main.GetSessionState().CheckUpdates.Checked;
			}
			return false;
		}
	}
}
