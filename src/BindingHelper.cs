namespace App.Ui
{
	public class BindingHelper
	{
		internal static string GetString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}
	}
}
