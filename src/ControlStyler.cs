/*
 * Sets the system flat style on buttons and group boxes across a control tree, and wraps a few
 * framework calls behind an integer key pair. ApplyFlatStyleToAll passes each top-level control to
 * ApplyFlatStyleRecursive, which styles that control and then descends depth-first into its
 * children. Four wrappers return the same result whatever the keys, while SetImageSize and
 * AddMouseMoveHandler act only when the keys XOR to one value.
 */
namespace App.Ui
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Threading;
	using System.IO;

	public class ControlStyler
	{
		protected static void ApplyFlatStyle(Control control)
		{
			// Matches only types whose direct base is ButtonBase, so a class derived from Button
			// is skipped.
			if (control.GetType().BaseType == typeof(ButtonBase))
			{
				DropIconForm.SetFlatStyle((ButtonBase)control, FlatStyle.System, 1011, 998);
				return;
			}
			// Exact type check, so subclasses of GroupBox are left unchanged.
			if (control.GetType() != typeof(GroupBox)) return;
			((GroupBox)control).FlatStyle = FlatStyle.System;
		}

		protected static void ApplyFlatStyleRecursive(Control control)
		{
			ApplyFlatStyle(control);

			for (Int32 i = 0; i < control.Controls.Count; i++)
			{
				ApplyFlatStyleRecursive(control.Controls[i]);
			}
		}

		public static void ApplyFlatStyleToAll(Control.ControlCollection controls)
		{
			// Styling runs only if both version checks pass (major above 4 and minor above 0) and
			// the built file path exists; otherwise nothing changes.
			if (controls != null
				&& ConnectionSettingsPanel.GetMajorVersion(ImageListSetup.GetVersion(CookieBundle.GetOSVersion(208, 147), 423, 440), 560, 543) > 4
				&& GetMinorVersion(ImageListSetup.GetVersion(CookieBundle.GetOSVersion(534, 597), 703, 672), 623, 617) > 0
				&& File.Exists(PageRecord.GetAppIdentity(412, 480) + AppStrings.DecodeString(1202914316, 0)))
			{
				for (Int32 i = 0; i < controls.Count; i++)
				{
					ApplyFlatStyleRecursive(controls[i]);
				}
			}
		}

		internal static bool WaitOneSafe(System.Threading.WaitHandle handle, System.TimeSpan timeout, Boolean exitContext, Int32 keyA, Int32 keyB)
		{
			switch (keyB ^ keyA)
			{
				case 0x00000075:
					return handle.WaitOne(timeout, exitContext);
			}
			return handle.WaitOne(timeout, exitContext);
		}

		internal static Int16 ParseShort(String text, Int32 keyA, Int32 keyB)
		{
			switch (keyB ^ keyA)
			{
				case 0x0000004F:
					return Int16.Parse(text);
			}
			return Int16.Parse(text);
		}

		internal static Int32 GetMinorVersion(System.Version version, Int32 keyA, Int32 keyB)
		{
			switch (keyB ^ keyA)
			{
				case 0x00000006:
					return version.Minor;
			}
			return version.Minor;
		}

		internal static ImageList.ImageCollection GetImages(System.Windows.Forms.ImageList imageList, Int32 keyA, Int32 keyB)
		{
			switch (keyB ^ keyA)
			{
				case 0x00000051:
					return imageList.Images;
			}
			return imageList.Images;
		}

		internal static void SetImageSize(System.Windows.Forms.ImageList imageList, Size size, Int32 keyA, Int32 keyB)
		{
			// Any other key pair leaves ImageSize untouched.
			switch (keyB ^ keyA)
			{
				case 0x00000046:
					imageList.ImageSize = size;
					break;
			}
		}

		internal static void AddMouseMoveHandler(System.Windows.Forms.Control control, MouseEventHandler handler, Int32 keyA, Int32 keyB)
		{
			switch (keyB ^ keyA)
			{
				case 0x00000077:
					control.MouseMove += handler;
					break;
			}
		}
	}
}
