// Stand-in for the program's hidden string table: the original strings are not decoded here.
// Every hidden-string method of the program forwards to Placeholder, which returns "#" followed by
// id XOR key, so two calls that stand for the same string give the same text.
using System.Windows.Forms;

namespace App.Ui
{
	public class AppStrings
	{
		public static string Placeholder(int id, int key)
		{
			return "#" + (id ^ key);
		}
	}
}
