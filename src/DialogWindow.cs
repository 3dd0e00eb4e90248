using System;
using System.Windows.Forms;

namespace App.Ui
{
	public class DialogWindow
	{
		internal static void ApplyVisibility(Form form, int key1, int key2)
		{
			form.Hide();
		}

		internal static DialogResult ShowModal(Form dialog, IWin32Window owner, int key1, int key2)
		{
			return dialog.ShowDialog(owner);
		}
	}
}
