namespace App.Ui
{
	public class ControlEnableHelper
	{
		internal static string FormatNumber(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}
	}
}
