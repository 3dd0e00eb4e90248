using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace App.Ui
{
	public class CharValidator
	{
		internal static bool AreEqual(string first, string second, int key1, int key2)
		{
			return first == second;
		}

		internal static int IndexOfFrom(string text, string value, int startIndex, int key1, int key2)
		{
			return text.IndexOf(value, startIndex);
		}

		internal static bool IsMatch(string pattern, string text, int key1, int key2)
		{
			return Regex.IsMatch(text, pattern);
		}

		internal static bool Matches(string first, string second, int key1, int key2)
		{
			return first == second;
		}

		internal static bool SameText(string first, string second, int key1, int key2)
		{
			return first == second;
		}

		internal static TimeSpan ToTimeSpan(int seconds, int key1, int key2)
		{
			return new TimeSpan(0, 0, seconds);
		}

		internal static Point GetLocation(Control control, int key1, int key2)
		{
			return control.Location;
		}
	}
}
