/*
 * Wraps a few Windows Forms and winmm operations as static helpers. PlayFile hands a file path to
 * the native PlaySound call, skipping null or filtered names and reporting failures through
 * message helpers. Each setter and getter here does its one action only when key1 XOR key2 equals
 * a fixed value. On any other pair it does nothing or returns null, so callers must pass a
 * matching key pair.
 */
namespace App.Ui
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public sealed class UiHelpers
    {
        public UiHelpers()
        {
        }

        /// <summary>
        /// With SetLastError set, the Win32 error code stays retrievable after a false return.
        /// </summary>
        [DllImport("winmm.dll", SetLastError=true)]
        public static extern bool PlaySound(string sound, IntPtr module, SoundFlags flags);
        public static void PlayFile(string fileName)
        {
            if (fileName == null)
            {
                return;
            }
            // When CharValidator.Matches returns true for the name, nothing is played and no
            // message is shown.
            if (CharValidator.Matches(fileName, DownloadItem.GetString(1853195561, 4), 147, 213))
            {
                return;
            }
            int errorCode = 0;
            try
            {
                // Async returns before playback ends, and FileName makes PlaySound treat the
                // string as a path. A false return shows a message naming the file rather than
                // throwing.
                if (!PlaySound(fileName, IntPtr.Zero, SoundFlags.Async | SoundFlags.FileName))
                {
                    HttpSegmentDownloader.ShowMessage(EntryList.Entry.JoinStrings(StringTable.GetString(1456256774, 0), fileName, 166, 194), 660, 657);
                }
            }
            catch
            {
                // Only an exception reaches this point. A zero code from RegexFilter.GetLastError
                // shows nothing, while any other code is appended to the error box text.
                errorCode = RegexFilter.GetLastError(557, 619);
                if (errorCode != 0)
                {
                    MessageBox.Show(ConnectionSettings2.DecodeString(1663502798, 8) + errorCode.ToString(), DownloadItem.GetString(1853195158, 5), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        internal static ListViewItem.ListViewSubItemCollection GetSubItems(ListViewItem item, int key1, int key2)
        {
            // For example, key1 50 and key2 5 XOR to 55 and yield the sub-item collection. Any
            // other pair returns null, so callers must check the result.
            switch ((key2 ^ key1))
            {
                case 55:
                    return item.SubItems;

                default:
                    return null;
            }
        }

        internal static void SetBackColor(Control control, Color color, int key1, int key2)
        {
            // When the keys do not XOR to 18, the color is left unchanged without any signal.
            switch ((key2 ^ key1))
            {
                case 18:
                    control.BackColor = color;
                    break;

                default:
                    break;
            }
        }

        internal static void SetFileName(ProcessStartInfo startInfo, string fileName, int key1, int key2)
        {
            switch ((key2 ^ key1))
            {
                case 9:
                    startInfo.FileName = fileName;
                    break;

                default:
                    break;
            }
        }

        internal static void SetImageList(ToolBar toolBar, ImageList imageList, int key1, int key2)
        {
            switch ((key2 ^ key1))
            {
                case 80:
                    toolBar.ImageList = imageList;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The bit values match the winmm SND_ constants and combine with bitwise OR. AliasId
        /// already includes the Alias bit, and Resource includes the Memory bit.
        /// </summary>
        [Flags]
        public enum SoundFlags
        {
            Alias = 0x10000,
            NoWait = 0x2000,
            Memory = 4,
            Async = 1,
            AliasId = 0x110000,
            NoDefault = 2,
            Resource = 0x40004,
            Loop = 8,
            NoStop = 0x10,
            None = 0,
            FileName = 0x20000
        }
    }
}
