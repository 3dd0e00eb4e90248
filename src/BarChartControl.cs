/*
 * Draws a thin horizontal bar showing which byte ranges of a DownloadItem have arrived. Each
 * DownloadProgress part is painted as a blue span from its first byte over its received bytes. A
 * red marker is drawn at a position that ComputeMarker stores in the part's Flags, on a 425-unit
 * scale. A completed item is painted as one full blue bar. Markers move only when ComputeMarker or
 * ComputeMarkers runs again. The static helpers at the end take key and selector integers that
 * either pick a branch through XOR or are ignored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>
    /// プログレスパネル。
    /// </summary>
    public class BarChartControl : UserControl
    {
        /// <summary>
        /// Read on every paint, so changes to its State, Parts or TotalSize show on the next
        /// repaint.
        /// </summary>
        private DownloadItem item;

        private Container components = null;

        public BarChartControl(DownloadItem item)
        {
            this.item = item;
            this.InitializeComponent();
            // Together these three styles skip background erasing and draw through an off-screen
            // buffer, so frequent progress repaints do not flicker.
            base.SetStyle(ControlStyles.UserPaint, value: true);
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, value: true);
            base.SetStyle(ControlStyles.DoubleBuffer, value: true);
        }

        public static void ComputeMarker(DownloadProgress progress, DownloadItem item)
        {
            // A TotalSize of -1 means the part's Flags keep their previous value.
            if (item.TotalSize != -1)
            {
                // The marker position is scaled to 425, the control's initial width; OnPaint scales
                // it to the current width. For example, 500 bytes done plus 500 reserved out of
                // 2000 gives 1000 * 425 / 2000 = 212.
                progress.Flags = (short)((progress.FirstByte + progress.Received) * 425L / item.TotalSize);
            }
        }

        public static void ComputeMarkers(DownloadItem item)
        {
            // This repeats the check in ComputeMarker, so an unknown size skips the loop entirely.
            if (item.TotalSize == -1)
            {
                return;
            }
            foreach (DownloadProgress part in item.Parts)
            {
                ComputeMarker(part, item);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Any exception while drawing is swallowed, leaving whatever was already drawn for
            // this paint.
            try
            {
                if (item.State != DownloadItem.ItemState.Completed)
                {
                    foreach (DownloadProgress part in item.Parts)
                    {
                        // Example: TotalSize 2000, Width 200, FirstByte 500, Received 250 gives
                        // start 50 and length 25; the extra pixel added below keeps a part with
                        // few bytes visible.
                        int start = (int)(part.FirstByte * base.Width / item.TotalSize);
                        int length = (int)(part.Received * base.Width / item.TotalSize);
                        e.Graphics.FillRectangle(Brushes.Blue, start, 0, length + 1, base.Height - 1);
                        // Flags are rescaled from the 425-unit range, so a value of 212 at width
                        // 850 draws at x 424.
                        e.Graphics.DrawLine(Pens.Red, part.Flags * base.Width / 425, 0, part.Flags * base.Width / 425, base.Height - 1);
                    }
                }
                else
                {
                    // Parts are ignored once the item is completed.
                    e.Graphics.FillRectangle(Brushes.Blue, 0, 0, base.Width - 1, base.Height - 1);
                }
                // The gray border is drawn last so it stays on top of the bars.
                e.Graphics.DrawRectangle(Pens.Gray, 0, 0, base.Width - 1, base.Height - 1);
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            UiHelpers.SetBackColor(this, MessageBoxHelper.PickBackColor(61, 76), 210, 192);
            RegexFilter.SetControlLabel(this, BindingHelper.GetString(2003249038, 5), 838, 893);
            base.Size = new Size(425, 13);
        }

        /// <summary>
        /// Returns Height only when selector XOR key equals 31; every other pair gives Width.
        /// </summary>
        internal static int GetControlDimension(Control control, int key, int selector)
        {
            if ((selector ^ key) == 31)
            {
                return control.Height;
            }
            return control.Width;
        }

        internal static void SetPointX(ref System.Drawing.Point point, int x, int key, int selector)
        {
            // The point is left unchanged unless selector XOR key equals 28.
            if ((selector ^ key) == 28)
            {
                point.X = x;
            }
        }

        /// <summary>
        /// Neither key nor selector affects the result here or in the two helpers below.
        /// </summary>
        internal static string GetUriHost(Uri uri, int key, int selector)
        {
            return uri.Host;
        }

        internal static nint GetBitmapIconHandle(System.Drawing.Bitmap bitmap, int key, int selector)
        {
            return bitmap.GetHicon();
        }

        internal static string FormatByte(ref byte value, string format, int key, int selector)
        {
            return value.ToString(format);
        }
    }
}
