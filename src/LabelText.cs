namespace App.Ui
{
	public class LabelText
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

		// The text after the last separator, or the whole text when it has none.
		internal static string AfterLast(string text, char separator)
		{
			return text.Substring(text.LastIndexOf(separator) + 1);
		}

		// The text before the last separator, or an empty text when it has none.
		internal static string BeforeLast(string text, char separator)
		{
			int index = text.LastIndexOf(separator);
			return index < 0 ? string.Empty : text.Substring(0, index);
		}

		internal static string GetAfterLast(string text, char separator)
		{
			return AfterLast(text, separator);
		}

		internal static string GetLastPart(string text, char separator)
		{
			return AfterLast(text, separator);
		}

		internal static string GetLastSegment(string text, char separator)
		{
			return AfterLast(text, separator);
		}

		internal static string GetBeforeLast(string text, char separator)
		{
			return BeforeLast(text, separator);
		}

		internal static string GetTextBeforeLast(string text, char separator)
		{
			return BeforeLast(text, separator);
		}

		// The name without its extension: the text before the last dot.
		internal static string GetTitle(string name)
		{
			int index = name.LastIndexOf('.');
			return index < 0 ? name : name.Substring(0, index);
		}

		// The extension after the last dot, or an empty text when the last separator comes after it.
		internal static string GetSuffix(string name, char separator)
		{
			int index = name.LastIndexOf('.');
			return index < 0 || index < name.LastIndexOf(separator) ? string.Empty : name.Substring(index + 1);
		}

		// Turns the other kind of slash into the given one.
		internal static string UseSeparator(string path, char separator)
		{
			return path.Replace(separator == '/' ? '\\' : '/', separator);
		}

		internal static string ApplySeparator(string path, char separator)
		{
			return UseSeparator(path, separator);
		}

		internal static string TrimStartChar(string text, char value)
		{
			return text.TrimStart(value);
		}

		internal static string MakeRelative(string path, char separator)
		{
			return TrimStartChar(path, separator);
		}

		// Every character that a Windows file name cannot hold is replaced.
		internal static string ReplaceInvalid(string name, char replacement)
		{
			foreach (char c in "\\/:*?\"<>|")
				name = name.Replace(c, replacement);
			return name;
		}
	}
}
