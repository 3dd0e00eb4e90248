using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace App.Ui
{
	/// <summary>
	/// Window settings of the main window (MainForm.GetWindowSettings): bounds, view toggles, column
	/// widths, sort slot, drop window place and list filter, kept in the registry.
	/// </summary>
	public class ImageListSetup
	{
		private const string KeyName = "Window";

		public Point Location = new Point(100, 100);

		public Size Size = new Size(1160, 600);

		public FormWindowState WindowState = FormWindowState.Normal;

		public bool TreeVisible = true;

		public bool StatusBarVisible = true;

		public short[] ColumnWidths;

		public MainForm.MenuSlot SortSlot;

		public Point DropLocation;

		public bool DropVisible;

		public ToolBarBehavior.FilterMode Filter = ToolBarBehavior.FilterMode.Visible;

		public int Category = -1;

		/// <summary>
		/// True when the values came from the registry, false on a first start.
		/// </summary>
		public bool Loaded;

		public static ImageListSetup Load()
		{
			ImageListSetup settings = new ImageListSetup();
			using (RegistryKey key = MainForm.AppSettingsKey.OpenSubKey(KeyName))
			{
				if (key == null)
				{
					return settings;
				}
				settings.Location = new Point((int)key.GetValue("X", settings.Location.X), (int)key.GetValue("Y", settings.Location.Y));
				settings.Size = new Size((int)key.GetValue("Width", settings.Size.Width), (int)key.GetValue("Height", settings.Size.Height));
				settings.WindowState = (FormWindowState)(int)key.GetValue("State", 0);
				settings.TreeVisible = (int)key.GetValue("Tree", 1) != 0;
				settings.StatusBarVisible = (int)key.GetValue("StatusBar", 1) != 0;
				string widths = (string)key.GetValue("Columns", "");
				if (widths.Length > 0)
				{
					string[] parts = widths.Split(' ');
					settings.ColumnWidths = new short[parts.Length];
					for (int i = 0; i < parts.Length; i++)
					{
						settings.ColumnWidths[i] = short.Parse(parts[i]);
					}
				}
				settings.SortSlot = (MainForm.MenuSlot)(int)key.GetValue("Sort", 0);
				settings.DropLocation = new Point((int)key.GetValue("DropX", 0), (int)key.GetValue("DropY", 0));
				settings.DropVisible = (int)key.GetValue("DropVisible", 0) != 0;
				settings.Filter = (ToolBarBehavior.FilterMode)(int)key.GetValue("Filter", (int)settings.Filter);
				settings.Category = (int)key.GetValue("Category", -1);
				settings.Loaded = true;
			}
			return settings;
		}

		public void Save()
		{
			using (RegistryKey key = MainForm.AppSettingsKey.CreateSubKey(KeyName))
			{
				key.SetValue("X", Location.X);
				key.SetValue("Y", Location.Y);
				key.SetValue("Width", Size.Width);
				key.SetValue("Height", Size.Height);
				key.SetValue("State", (int)WindowState);
				key.SetValue("Tree", TreeVisible ? 1 : 0);
				key.SetValue("StatusBar", StatusBarVisible ? 1 : 0);
				key.SetValue("Columns", ColumnWidths == null ? "" : string.Join(" ", Array.ConvertAll(ColumnWidths, w => w.ToString())));
				key.SetValue("Sort", (int)SortSlot);
				key.SetValue("DropX", DropLocation.X);
				key.SetValue("DropY", DropLocation.Y);
				key.SetValue("DropVisible", DropVisible ? 1 : 0);
				key.SetValue("Filter", (int)Filter);
				key.SetValue("Category", Category);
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

		internal static Version GetVersion(OperatingSystem system, int key1, int key2)
		{
			return system.Version;
		}
	}
}
