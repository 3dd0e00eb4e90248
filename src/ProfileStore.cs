using System;
using System.Windows.Forms;

namespace App.Ui
{
	public class ProfileStore
	{
		public const string NoProfile = "(none)";

		/// <summary>
		/// The choices of CredentialsPanel's COM port box: "(none)", then the serial ports there are.
		/// </summary>
		public static string[] GetPortNames()
		{
			string[] ports = System.IO.Ports.SerialPort.GetPortNames();
			string[] names = new string[ports.Length + 1];
			names[0] = NoProfile;
			ports.CopyTo(names, 1);
			return names;
		}

		internal static void BringUp(Control control, int key1, int key2)
		{
			control.BringToFront();
		}

		internal static bool FocusForm(Control control, int key1, int key2)
		{
			return control.Focus();
		}

		internal static int ToInt32(ref IntPtr handle, int key1, int key2)
		{
			return handle.ToInt32();
		}
	}
}
