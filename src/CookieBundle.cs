/*
 * Holds an array of cookie entries with enabled, persistent and secure flags, plus static helpers
 * that read the OS version, set a control's visibility and show a common dialog for an owner
 * window.
 */
namespace App.Ui
{
	public class CookieBundle
	{
        /// <summary>
        /// A value type, so a copy taken from the array can be edited without changing the array
        /// element.
        /// </summary>
        public struct CookieEntry
        {
            public string Name;
            public string Value;
            public string Domain;
            public string Path;

            public CookieEntry(string name, string value, string domain, string path)
            {
                this.Name = name;
                this.Value = value;
                this.Domain = domain;
                this.Path = path;
            }
        }
		
        /// <summary>
        /// The constructor does not allocate this array, so it stays null until assigned.
        /// </summary>
        public CookieBundle.CookieEntry[] Cookies;

        public bool Enabled = true;

        public bool Persistent = false;

        public bool Secure = false;
		
        public CookieBundle()
        {
        }

		/// <summary>
		/// CanSave and CanClose both return true whatever the bundle holds.
		/// </summary>
		public bool CanSave()
		{
			return true;
		}

		public bool CanClose()
		{
			return true;
		}

		internal static System.OperatingSystem GetOSVersion(int key1, int key2)
		{
			return System.Environment.OSVersion;
		}

		internal static void SetVisible(System.Windows.Forms.Control control, bool value, int key1, int key2)
		{
			control.Visible = value;
		}

		/// <summary>
		/// Returns the dialog's result so the caller can tell OK from Cancel.
		/// </summary>
		internal static System.Windows.Forms.DialogResult ShowDialogFor(System.Windows.Forms.CommonDialog dialog, System.Windows.Forms.IWin32Window owner, int key1, int key2)
		{
			return dialog.ShowDialog(owner);
		}
    }
}
