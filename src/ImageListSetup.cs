using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace App.Ui
{
	/// <summary>
	/// Window settings of the main window (MainForm.GetQueueManager): bounds, view toggles, column
	/// widths, sort slot, drop window place and list filter, kept in the registry.
	/// </summary>
	public class ImageListSetup
	{
		private const string KeyName = "Window";

		public Point Ⴈ = new Point(100, 100);

		public Size Ⴓ = new Size(1160, 600);

		public FormWindowState Ⴄ = FormWindowState.Normal;

		public bool fx = true;

		public bool Ⴍ = true;

		public short[] gb;

		public MainForm.MenuSlot fy;

		public Point fw;

		public bool Ⴐ;

		public ToolBarBehavior.FilterMode fz = ToolBarBehavior.FilterMode.Visible;

		public int ga = -1;

		/// <summary>
		/// True when the values came from the registry, false on a first start.
		/// </summary>
		public bool Loaded;

		public static ImageListSetup Load()
		{
			ImageListSetup s = new ImageListSetup();
			using (RegistryKey key = MainForm.AppSettingsKey.OpenSubKey(KeyName))
			{
				if (key == null)
				{
					return s;
				}
				s.Ⴈ = new Point((int)key.GetValue("X", s.Ⴈ.X), (int)key.GetValue("Y", s.Ⴈ.Y));
				s.Ⴓ = new Size((int)key.GetValue("Width", s.Ⴓ.Width), (int)key.GetValue("Height", s.Ⴓ.Height));
				s.Ⴄ = (FormWindowState)(int)key.GetValue("State", 0);
				s.fx = (int)key.GetValue("Tree", 1) != 0;
				s.Ⴍ = (int)key.GetValue("StatusBar", 1) != 0;
				string widths = (string)key.GetValue("Columns", "");
				if (widths.Length > 0)
				{
					string[] parts = widths.Split(' ');
					s.gb = new short[parts.Length];
					for (int i = 0; i < parts.Length; i++)
					{
						s.gb[i] = short.Parse(parts[i]);
					}
				}
				s.fy = (MainForm.MenuSlot)(int)key.GetValue("Sort", 0);
				s.fw = new Point((int)key.GetValue("DropX", 0), (int)key.GetValue("DropY", 0));
				s.Ⴐ = (int)key.GetValue("DropVisible", 0) != 0;
				s.fz = (ToolBarBehavior.FilterMode)(int)key.GetValue("Filter", (int)s.fz);
				s.ga = (int)key.GetValue("Category", -1);
				s.Loaded = true;
			}
			return s;
		}

		public void Ⴗ()
		{
			using (RegistryKey key = MainForm.AppSettingsKey.CreateSubKey(KeyName))
			{
				key.SetValue("X", Ⴈ.X);
				key.SetValue("Y", Ⴈ.Y);
				key.SetValue("Width", Ⴓ.Width);
				key.SetValue("Height", Ⴓ.Height);
				key.SetValue("State", (int)Ⴄ);
				key.SetValue("Tree", fx ? 1 : 0);
				key.SetValue("StatusBar", Ⴍ ? 1 : 0);
				key.SetValue("Columns", gb == null ? "" : string.Join(" ", Array.ConvertAll(gb, w => w.ToString())));
				key.SetValue("Sort", (int)fy);
				key.SetValue("DropX", fw.X);
				key.SetValue("DropY", fw.Y);
				key.SetValue("DropVisible", Ⴐ ? 1 : 0);
				key.SetValue("Filter", (int)fz);
				key.SetValue("Category", ga);
			}
		}

		internal static IntPtr GetHandle(Control control, int key1, int key2)
		{
			return control.Handle;
		}

		internal static string ReplaceText(string text, string oldValue, string newValue, int key1, int key2)
		{
			return text.Replace(oldValue, newValue);
		}

		internal static Version gd(OperatingSystem system, int key1, int key2)
		{
			return system.Version;
		}
	}
}
