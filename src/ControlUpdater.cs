using System.Windows.Forms;

namespace App.Ui
{
	public class ControlUpdater
	{
		internal static bool IsChecked(CheckBox box, int key1, int key2)
		{
			return box.Checked;
		}

		internal static void Redraw(Control control, int key1, int key2)
		{
			control.Refresh();
		}

		internal static void Refresh(Control control, int key1, int key2)
		{
			control.Refresh();
		}

		internal static DialogResult ShowWindow(Form form, int key1, int key2)
		{
			return form.ShowDialog();
		}

		/// <summary>
		/// True once the automatic update check has ended, so new downloads no longer wait for it.
		/// </summary>
		public static bool IsUpdateCheckFinished()
		{
			return UpdateService.Finished;
		}
	}
}
