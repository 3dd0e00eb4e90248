using System.IO;
using System.Windows.Forms;

namespace App.Ui
{
	public class ListViewSizing
	{
		// The CredentialsPanel page's settings (ConnectionContext.Proxy).
		public bool EnableCache = false;
		public string ComPort = ProfileStore.NoProfile;
		public string Username;
		public string Password;
		public int Port = 0;
		public int PortTorrentManager = 0;

		internal static long GetContentLength(NetworkConnection connection, int key1, int key2)
		{
			return connection.ContentLength;
		}

		internal static string GetProductVersion(Control control, int key1, int key2)
		{
			return Application.ProductVersion;
		}

		internal static void MoveFile(FileInfo file, string path, int key1, int key2)
		{
			file.MoveTo(path);
		}

		internal static string ReadToEnd(TextReader reader, int key1, int key2)
		{
			return reader.ReadToEnd();
		}

		internal static void SetColumnWidth(ColumnHeader column, int width, int key1, int key2)
		{
			column.Width = width;
		}

		internal static void SetPictureStyle(PictureBox picture, int mode, int key1, int key2)
		{
			picture.SizeMode = (PictureBoxSizeMode)mode;
		}

		internal static void SetTabIndex(Control control, int value, int key1, int key2)
		{
			control.TabIndex = value;
		}
	}
}
