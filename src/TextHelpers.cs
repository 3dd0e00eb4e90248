/*
 * Pulls text out of downloaded HTML: DownloadText reads a URL into a string, ExtractBetween
 * returns what lies between two markers, and DecodeHtmlValue uses ExtractBetween with stored
 * markers, then replaces and cleans characters, turns tabs into spaces and HTML-decodes the
 * result. The rest are small static wrappers over framework members.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Web;


using System.Net;


namespace App.Ui
{
	public class TextHelpers
	{
		public static string ExtractBetween(ref string text, string startMarker, string endMarker)
		{
			int startIndex;
			int contentStart;
			int endIndex;
			startIndex = PageRecord.IndexOfText(text, startMarker, 234, 145);
			if (startIndex == -1)
			{
				return null;
			}
			// Example: a start marker found at 10 with length 4 puts the content at 14; an end
			// marker found at 20 gives the 6 characters from 14 to 19.
			contentStart = startIndex + ErrorReporter.GetLength(startMarker, 231, 143);
			// The end marker is searched only from the content start, so it cannot match inside or
			// before the start marker.
			endIndex = CharValidator.IndexOfFrom(text, endMarker, contentStart, 265, 356);
			if (endIndex == -1)
			{
				return null;
			}
			return text.Substring(contentStart, endIndex - contentStart);
		}

		public static string DecodeHtmlValue(ref string html)
		{
			string value = TextHelpers.ExtractBetween(ref html, StringTable.Decode(1456257944, 5), LabelText.Decode(966354845, 4));
			if (value == null)
			{
				return null;
			}
			value = SocketWebResponse.CleanText(FileListPanel.ReplaceChars(ImageListSetup.ReplaceText(SocketWebResponse.CleanText(value, 257, 334), ConnectionSettings2.DecodeString(1663503261, 3), DownloadItem.Decode(1853195560, 5), 651, 752), '\t', ' ', 24, 106), 906, 986);
			// The replacement repeats until the searched text is gone, since one pass can leave
			// new occurrences.
			while (value.IndexOf(CollectionTools.Decode(2003248900, 5)) != -1)
			{
				value = ImageListSetup.ReplaceText(value, CollectionTools.Decode(2003248902, 7), DownloadItem.Decode(1853195739, 6), 778, 881);
			}
			// Entities are decoded only after the cleanup, then the result is passed with '-' to
			// TrimStartChar.
			return LabelText.TrimStartChar(HttpUtility.HtmlDecode(value), '-');
		}


        public static string DownloadText(string url)
        {
            Stream stream = null;
            StreamReader reader = null;
            // Any failure while opening or reading yields null rather than an exception.
            try
            {
                stream = CountMath.OpenRead(new WebClient(), url, 403, 412);
                // The false argument turns off byte order mark detection, so the encoding from
                // GetEncoding is used as is.
                reader = new StreamReader(stream, ListCountHelper.GetEncoding(763, 760), false);
                return ListViewSizing.ReadToEnd(reader, 755, 706);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Both objects are closed in the finally block, so they are released on success
                // and on failure alike.
                if (reader != null)
                {
                    reader.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

		public TextHelpers()
		{
		}

		internal static Type GetBaseType(Type type, int key1, int key2)
		{
            return type.BaseType;
		}

		internal static string SubstringAt(string text, int startIndex, int length, int key1, int key2)
		{
            return text.Substring(startIndex, length);
		}

		internal static void SetItemHeight(TreeView treeView, int height, int key1, int key2)
		{
            treeView.ItemHeight = height;
		}

		internal static Version GetRuntimeVersion(int key1, int key2)
		{
			return Environment.Version;
		}

		internal static void SetButtonText(ToolBarButton button, string value, int key1, int key2)
		{
            button.Text = value;
		}

		internal static void SetCheckFileExists(FileDialog dialog, bool value, int key1, int key2)
		{
            dialog.CheckFileExists = value;
		}
	}
}
