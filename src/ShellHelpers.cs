namespace App.Ui
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.Win32;

    public sealed class ShellHelpers
    {
        [DllImport("user32.dll")]
        public static extern bool FlashWindow(int handle, int invert);

        /// <summary>
        /// This machine's id: a hash of the system's machine GUID (Windows) or machine-id (Linux)
        /// and the computer name, shown as four groups of four hex digits.
        /// </summary>
        public static string ComposeText()
        {
            string id = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null) as string;
            if (id == null && File.Exists("/etc/machine-id"))
                id = File.ReadAllText("/etc/machine-id").Trim();
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(id + "|" + Environment.MachineName.ToUpperInvariant()));
            string hex = BitConverter.ToString(hash, 0, 8).Replace("-", "");
            return hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
        }

        /// <summary>
        /// Line count of the text box behind the handle, wrapped lines included (what
        /// EM_GETLINECOUNT answers on Windows).
        /// </summary>
        public static int GetLineCount(IntPtr handle)
        {
            TextBoxBase box = (TextBoxBase)Control.FromHandle(handle);
            return box.GetLineFromCharIndex(box.TextLength) + 1;
        }

        public sealed class PowerNative
        {
            const uint LogOffFlag = 0, ShutdownFlag = 1, RebootFlag = 2, ForceFlag = 4, PowerOffFlag = 8;

            [DllImport("user32.dll", SetLastError = true)]
            static extern bool ExitWindowsEx(uint flags, uint reason);
            [DllImport("user32.dll", SetLastError = true)]
            public static extern bool LockWorkStation();
            [DllImport("powrprof.dll", SetLastError = true)]
            static extern bool SetSuspendState(bool hibernate, bool forceCritical, bool disableWakeEvent);
            [DllImport("advapi32.dll", SetLastError = true)]
            static extern bool OpenProcessToken(IntPtr process, uint access, out IntPtr token);
            [DllImport("advapi32.dll", SetLastError = true)]
            static extern bool LookupPrivilegeValue(string system, string name, out long luid);
            [DllImport("advapi32.dll", SetLastError = true)]
            static extern bool AdjustTokenPrivileges(IntPtr token, bool disableAll, ref TokenPrivilege state, int length, IntPtr previous, IntPtr returnLength);
            [DllImport("kernel32.dll")]
            static extern bool CloseHandle(IntPtr handle);

            [StructLayout(LayoutKind.Sequential, Pack = 4)]
            struct TokenPrivilege
            {
                public int Count;
                public long Luid;
                public int Attributes;
            }

            public static bool Shutdown(bool force)
            {
                return Exit(ShutdownFlag | PowerOffFlag, force);
            }

            public static bool Reboot(bool force)
            {
                return Exit(RebootFlag, force);
            }

            public static bool LogOff(bool force)
            {
                return Exit(LogOffFlag, force);
            }

            public static bool Suspend(bool hibernate, bool force)
            {
                EnableShutdownPrivilege();
                return SetSuspendState(hibernate, force, false);
            }

            static bool Exit(uint flags, bool force)
            {
                EnableShutdownPrivilege();
                return ExitWindowsEx(force ? flags | ForceFlag : flags, 0);
            }

            /// <summary>
            /// Windows lets a process shut down or suspend the machine only with this privilege on.
            /// </summary>
            static void EnableShutdownPrivilege()
            {
                IntPtr token;
                // TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY
                if (!OpenProcessToken(Process.GetCurrentProcess().Handle, 0x28, out token))
                    return;
                TokenPrivilege state = new TokenPrivilege();
                state.Count = 1;
                state.Attributes = 2; // SE_PRIVILEGE_ENABLED
                if (LookupPrivilegeValue(null, "SeShutdownPrivilege", out state.Luid))
                    AdjustTokenPrivileges(token, false, ref state, 0, IntPtr.Zero, IntPtr.Zero);
                CloseHandle(token);
            }

            internal static void SetFont(Control control, Font font, int key1, int key2)
            {
                control.Font = font;
            }
        }

        public sealed class UiHelpers
        {
            internal static void SetTabStop(Control control, bool value, int key1, int key2)
            {
                control.TabStop = value;
            }
        }
    }
}
