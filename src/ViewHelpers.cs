/*
 * Keeps a title and description in two fields, and otherwise offers static wrappers that read or
 * set control properties, attach event handlers, finish an asynchronous web request, measure an
 * object's unmanaged size and fill a rectangle.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Drawing;

using System.Web;
using System.Security.Cryptography;
using Microsoft.Win32;

using System.Management;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace App.Ui
{
    public class ViewHelpers
    {
		public string Title = null;
		public string Description = null;


		public ViewHelpers(string title, string description)
		{
			this.Title = title;
			this.Description = description;
		}

		internal static void SetControlWidth(Control control, int width, int key1, int key2)
		{
			control.Width = width;
		}

		internal static bool IsItemChecked(ListViewItem item, int key1, int key2)
		{
            return item.Checked;
		}

		internal static WebResponse EndResponse(WebRequest request, IAsyncResult result, int key1, int key2)
		{
            // The result must come from BeginGetResponse on this same request; errors from the
            // request surface here, typically as WebException.
            return request.EndGetResponse(result);
		}

		internal static void AddSelectionChangedHandler(ListView listView, EventHandler handler, int key1, int key2)
		{
			// Each call adds the handler again, so it runs once per registration.
			listView.SelectedIndexChanged += handler;
		}

		internal static bool IsMenuItemChecked(MenuItem item, int key1, int key2)
		{
            return item.Checked;
		}

		internal static int GetMarshalSize(object value, int key1, int key2)
		{
            // Gives the unmanaged size in bytes, not the managed one; a null value throws
            // ArgumentNullException.
            return Marshal.SizeOf(value);
		}

		internal static void FillArea(Graphics graphics, Brush brush, int x, int y, int width, int height, int key1, int key2)
		{
			// Fills width by height pixels, measured from x and y.
			graphics.FillRectangle(brush, x, y, width, height);
		}
	}
}
