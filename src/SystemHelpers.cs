/*
 * Holds public flags with fixed defaults, two checks that return true, and static wrappers that
 * pass straight through to framework calls, so failures are the framework's own.
 */
using System.IO;
using System.Collections;
using System.Drawing;
using System.Net;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace App.Ui
{
	public class SystemHelpers
	{
		/// <summary>
		/// IsLoaded is the only flag that starts false.
		/// </summary>
		public bool IsLoaded = false;
		public bool IsVisible = true;
		public bool IsEnabled = true;
		public bool IsCached = true;
		public bool IsSaved = true;
		public bool IsLocked = true;
		public bool IsDirty = true;
		public bool IsReadOnly = true;
		public bool IsHidden = true;

		public SystemHelpers()
		{
		}

		public bool IsAvailable()
		{
			return true;

		}

		public bool IsValid()
		{
			return true;

		}

		internal static ushort ToUShort(decimal value, int key1, int key2)
		{
			// An explicit decimal conversion drops the fraction (3.7 becomes 3) and throws
			// OverflowException outside 0 to 65535.
			return (ushort)value;
		}

		internal static DirectoryInfo EnsureDirectory(string path, int key1, int key2)
		{
			// Creates missing parent folders too and returns the existing directory without error
			// if it is already there.
			return Directory.CreateDirectory(path);
		}

		internal static void RemoveItemAt(ArrayList list, int index, int key1, int key2)
		{
			// An index outside 0 to Count minus 1 throws ArgumentOutOfRangeException.
			list.RemoveAt(index);
		}

		internal static WebRequest CreateWebRequest(string url, int key1, int key2)
		{
			return WebRequest.Create(url);
		}

		internal static Icon GetWarningIcon(int key1, int key2)
		{
			return SystemIcons.Warning;
		}

		internal static byte[] DownloadBytes(WebClient client, string url, int key1, int key2)
		{
			return client.DownloadData(url);
		}
	}
}
