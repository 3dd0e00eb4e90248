using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

namespace App.Ui
{
	public class DownloadProgress
	{
		public HttpSegmentDownloader Worker;

		public long FirstByte = 0L;

		public long LastByte = 0L;

		public long Received = 0L;

		public byte Priority = 1;

		public short Flags = 0;

		public DownloadProgress()
		{
		}

		public bool IsFinished()
		{
			// Finished once the bytes Received pass the last byte (LastByte, inclusive) of
			// the part starting at FirstByte. An unknown size (-1) always counts as finished.
			return LastByte - FirstByte - Received < 0L;
		}

		internal static void SetReadOnly(TextBoxBase textBox, bool value, int key1, int key2)
		{
			textBox.ReadOnly = value;
		}

		internal static string DecodeText(Encoding encoding, byte[] bytes, int index, int count, int key1, int key2)
		{
			return encoding.GetString(bytes, index, count);
		}

		internal static ICollection GetKeys(Hashtable table, int key1, int key2)
		{
			return table.Keys;
		}

		internal static void AddTickHandler(System.Windows.Forms.Timer timer, EventHandler handler, int key1, int key2)
		{
			timer.Tick += handler;
		}

		internal static void SetMultiline(TextBoxBase textBox, bool value, int key1, int key2)
		{
			textBox.Multiline = value;
		}
	}
}
