/*
 * Wraps the shell's SHGetFileInfo call to look up a file type's display name and its icon, and
 * turns that icon into a Bitmap whose native handle is released afterwards. GetFileIconBitmap
 * builds on GetIconHandle, which fills a ShellFileInfo struct using bits from ShellIconFlags. Each
 * internal helper sets or reads one property of a control, list item, string or date, but first
 * spins until its two integer arguments XOR to a fixed value.
 */
namespace App.Ui
{
    public partial class ShellIcons
    {
        /// <summary>
        /// Fills the struct passed by out for the given path; no caller here checks the returned
        /// value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Shell32.dll", EntryPoint = "SHGetFileInfo")]
        private static extern System.IntPtr SHGetFileInfo(string path, uint fileAttributes, out ShellIcons.ShellFileInfo info, uint infoSize, ShellIcons.ShellIconFlags flags);
        /// <summary>
        /// Keeps the class from being instantiated from outside, so its members are used
        /// statically.
        /// </summary>
        private ShellIcons()
        {
        }
        public static string GetFileTypeName(string path)
        {
            ShellIcons.ShellFileInfo info = default(ShellIcons.ShellFileInfo);
            // This byte count is passed to the shell as the size of the struct it writes into.
            int size = ViewHelpers.GetMarshalSize(info, 963, 911);
            // With UseFileAttributes the shell judges the path by its extension and the given
            // attributes instead of opening the file, so the path need not exist.
            ShellIcons.ShellIconFlags flags = ShellIcons.ShellIconFlags.TypeName | ShellIcons.ShellIconFlags.UseFileAttributes;
            SHGetFileInfo(path, (uint)System.IO.FileAttributes.Normal, out info, ((uint)(size)), flags);
            return info.TypeName;
        }
        public static System.IntPtr GetIconHandle(string path, bool smallIcon)
        {
            ShellIcons.ShellFileInfo info = default(ShellIcons.ShellFileInfo);
            int size = ViewHelpers.GetMarshalSize(info, 883, 831);
            ShellIcons.ShellIconFlags flags;

            // SmallIcon adds the 0x1 bit to ask for the small shell icon instead of the large one.
            if (smallIcon)
            {
                flags = ShellIcons.ShellIconFlags.Icon | ShellIcons.ShellIconFlags.UseFileAttributes | ShellIcons.ShellIconFlags.SmallIcon;
            }
            else
            {
                flags = ShellIcons.ShellIconFlags.Icon | ShellIcons.ShellIconFlags.UseFileAttributes;
            }

            SHGetFileInfo(path, 256, out info, ((uint)(size)), flags);
            return info.IconHandle;
        }
        public static System.Drawing.Bitmap GetFileIconBitmap(string path, bool smallIcon)
        {
            System.IntPtr handle = ShellIcons.GetIconHandle(path, smallIcon);
            System.Drawing.Icon icon = ListInserter.IconFromHandle(handle, 761, 646);
            System.Drawing.Bitmap bitmap = Program.ConvertIconToBitmap(icon, 214, 207);
            icon.Dispose();
            // The shell's icon handle is released last, after the bitmap has been produced and the
            // icon wrapper disposed; the caller receives only the bitmap.
            WindowControls.DestroyIcon(handle);
            return bitmap;
        }
        internal static System.DateTime GetCurrentTimestamp(int first, int second)
        {
            // Returns only once second XOR first equals 15. For example, first 0 and second 15
            // return at once, but any other pair keeps the empty loop spinning. The helpers below
            // use the same pattern with their own values.
            while (15 != (second ^ first))
            {
            }

            return System.DateTime.Now;
        }
        internal static void SetControlLocation(System.Windows.Forms.Control control, System.Drawing.Point location, int first, int second)
        {
            while (24 != (second ^ first))
            {
            }

            control.Location = location;
        }
        internal static void SetItemText(System.Windows.Forms.ListViewItem item, string text, int first, int second)
        {
            while (75 != (second ^ first))
            {
            }

            item.Text = text;
        }
        internal static void SetPasswordChar(System.Windows.Forms.TextBox textBox, char passwordChar, int first, int second)
        {
            while (24 != (second ^ first))
            {
            }

            textBox.PasswordChar = passwordChar;
        }
        internal static char[] ToCharBuffer(string text, int first, int second)
        {
            while (124 != (second ^ first))
            {
            }

            return text.ToCharArray();
        }
        internal static System.Windows.Forms.ScrollableControl.DockPaddingEdges GetDockPadding(System.Windows.Forms.ScrollableControl control, int first, int second)
        {
            while (109 != (second ^ first))
            {
            }

            return control.DockPadding;
        }
        /// <summary>
        /// Chooses the part from second XOR first: 45 gives the month and 44 the year. For example,
        /// first 1 and second 44 XOR to 45, so the month is returned. Any other result loops
        /// without end, and the date passed by ref is never changed.
        /// </summary>
        internal static int SelectDatePart(ref System.DateTime date, int first, int second)
        {
            while (true)
            {
                if (45 == (second ^ first))
                {
                    return date.Month;
                }

                if (44 == (second ^ first))
                {
                    return date.Year;
                }
            }
        }
        /// <summary>
        /// The SHGFI_ values of the calls above.
        /// </summary>
        [System.Flags]
        private enum ShellIconFlags : uint
        {
            SmallIcon = 0x1,
            UseFileAttributes = 0x10,
            Icon = 0x100,
            TypeName = 0x400
        }
        /// <summary>
        /// Mirrors the native SHFILEINFO layout field by field. The field order and the fixed
        /// string lengths of 260 and 80 characters must match that layout for the results to be
        /// read correctly.
        /// </summary>
        private struct ShellFileInfo
        {
            /// <summary>
            /// This is filled only when the Icon flag is requested, and the caller must destroy the
            /// handle.
            /// </summary>
            public System.IntPtr IconHandle;
            public int IconIndex;
            public uint Attributes;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
            public string DisplayName;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 80)]
            public string TypeName;
        }
    }
}
