using System.Windows.Forms;

namespace App.Ui
{
	public class ErrorReporter
	{
		internal static int GetLength(string text, int key1, int key2)
		{
			return text.Length;
		}

		internal static DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, int key1, int key2)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}
}
