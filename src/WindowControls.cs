/*
 * Provides static helpers that rotate an icon and perform single Windows Forms actions, such as
 * wiring an event, starting a timer or setting a property. Most helpers act only when key1 XOR
 * key2 hits a fixed value and otherwise do nothing. AttachHandler instead falls back to Click, and
 * GetMouseY returns -1.
 */
namespace App.Ui
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class WindowControls
    {
        public WindowControls()
        {
        }

        /// <summary>
        /// Converts the icon to a bitmap, rotates it and turns it back into a native icon handle,
        /// disposing the bitmap once the handle exists. Icon.FromHandle does not own the handle, so
        /// the result is cloned before DestroyIcon frees it.
        /// </summary>
        public static Icon RotateIcon(Icon icon)
        {
            Bitmap bmp = Program.ConvertIconToBitmap(icon, 735, 710);
            ItemCounter.CountMath.RotateFlip(bmp, RotateFlipType.Rotate90FlipNone, 538, 608);
            IntPtr hIcon = BarChartControl.GetBitmapIconHandle(bmp, 359, 362);
            bmp.Dispose();
            Icon rotated = (Icon) Icon.FromHandle(hIcon).Clone();
            DestroyIcon(hIcon);
            return rotated;
        }

        internal static void AttachHandler(Control control, EventHandler handler, int key1, int key2)
        {
            // 85 selects Click and 0x56 (86) selects VisibleChanged. Every other pair also
            // subscribes to Click, so a handler is always attached.
            switch ((key1 ^ key2))
            {
                case 85:
                    control.Click += handler;
                    break;

                case 0x56:
                    control.VisibleChanged += handler;
                    break;

                default:
                    control.Click += handler;
                    break;
            }
        }

        internal static void StartTimer(Timer timer, int key1, int key2)
        {
            switch ((key2 ^ key1))
            {
                case 0x68:
                    timer.Start();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Releases the native handle that RotateIcon obtains for the rotated bitmap.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        public static extern bool DestroyIcon(IntPtr handle);
        internal static void SetMaxLength(TextBoxBase textBox, int maxLength, int key1, int key2)
        {
            // Uses the same 0x68 key value as StartTimer and SetDialogResult.
            switch ((key2 ^ key1))
            {
                case 0x68:
                    textBox.MaxLength = maxLength;
                    break;

                default:
                    break;
            }
        }

        internal static int GetMouseY(MouseEventArgs args, int key1, int key2)
        {
            // A mismatched pair returns -1, which a caller cannot tell apart from a real Y of -1.
            if ((key2 ^ key1) == 50)
            {
                return args.Y;
            }
            return -1;
        }

        internal static void SetDialogResult(Form form, DialogResult result, int key1, int key2)
        {
            switch ((key2 ^ key1))
            {
                case 0x68:
                    form.DialogResult = result;
                    break;

                default:
                    break;
            }
        }
    }
}
