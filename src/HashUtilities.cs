/*
 * Computes a file's MD5 digest as text, and wraps single framework calls for threads, forms,
 * control events, stream reads, string search and request cookies. Each wrapper first spins until
 * its two integer arguments XOR to a fixed value, then makes its one call; nothing is shared
 * between methods.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace App.Ui
{
	public class HashUtilities
	{
		public static string ComputeFileMd5(string path)
		{
			string result;
			// Opening the file with FileShare.Read lets other readers keep it open while it is
			// hashed.
			using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			{
				byte[] digest;
				using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					digest = md5.ComputeHash(fileStream);
					fileStream.Close();
				}
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < digest.Length; i++)
				{
					// Each of the 16 digest bytes is formatted with the string from
					// ControlEnableHelper.FormatNumber, and the results are joined in order with
					// no separator.
					stringBuilder.Append(digest[i].ToString(ControlEnableHelper.FormatNumber(612958423, 2)));
				}
				result = stringBuilder.ToString();
			}
			return result;
		}

		internal static void SetThreadBackground(Thread thread, bool isBackground, int keyA, int keyB)
		{
			// This never returns unless keyA XOR keyB is 3; for example, 1 and 2 pass. Every
			// wrapper below uses its own constant.
			while ((keyB ^ keyA) != 3)
			{
			}
			thread.IsBackground = isBackground;
		}

		internal static Size GetFormClientSize(Form form, int keyA, int keyB)
		{
			while ((keyB ^ keyA) != 19)
			{
			}
			return form.ClientSize;
		}

		internal static void AddKeyDownHandler(Control control, KeyEventHandler handler, int keyA, int keyB)
		{
			while ((keyB ^ keyA) != 3)
			{
			}
			control.KeyDown += handler;
		}

		internal static void AddValueChangedHandler(NumericUpDown numericUpDown, EventHandler handler, int keyA, int keyB)
		{
			while ((keyB ^ keyA) != 33)
			{
			}
			numericUpDown.ValueChanged += handler;
		}

		internal static int ReadStream(Stream stream, byte[] buffer, int offset, int count, int keyA, int keyB)
		{
			while ((keyB ^ keyA) != 61)
			{
			}
			// This may read fewer than count bytes, and returns 0 at the end of the stream.
			return stream.Read(buffer, offset, count);
		}

		internal static int IndexOfAnyChar(string text, char[] chars, int keyA, int keyB)
		{
			while ((keyB ^ keyA) != 33)
			{
			}
			return text.IndexOfAny(chars);
		}

		internal static Form GetActiveForm(int keyA, int keyB)
		{
			while ((keyB ^ keyA) != 117)
			{
			}
			// This is null when no form of the application is active.
			return Form.ActiveForm;
		}

		internal static void SetRequestCookies(HttpWebRequest request, CookieContainer cookies, int keyA, int keyB)
		{
			while ((keyB ^ keyA) != 45)
			{
			}
			request.CookieContainer = cookies;
		}

		internal static void AddMouseDownHandler(Control control, MouseEventHandler handler, int keyA, int keyB)
		{
			while ((keyB ^ keyA) != 11)
			{
			}
			control.MouseDown += handler;
		}
	}
}
