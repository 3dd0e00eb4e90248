using System.Windows.Forms;

namespace App.Ui
{
	public class DialogHelper
	{
		internal static string Decode(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string DecodeString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string DecodeText(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string GetString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string GetText(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static DialogResult ShowForm(Form form, IWin32Window owner, int key1, int key2)
		{
			return form.ShowDialog(owner);
		}

		internal static DialogResult ShowModal(Form form, IWin32Window owner, int key1, int key2)
		{
			return form.ShowDialog(owner);
		}

		internal static void ShowWindow(Form form, int key1, int key2)
		{
			form.Show();
		}

		internal static void SetAddExtension(FileDialog dialog, bool value, int key1, int key2)
		{
			dialog.AddExtension = value;
		}
	}
}
