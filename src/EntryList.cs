global using Entry = App.Ui.EntryList.Entry;

using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

namespace App.Ui
{
	/// <summary>
	/// The site logins: per site address a login name, a password and a proxy or folder.
	/// </summary>
	public class EntryList
	{
		/// <summary>
		/// One site. Name is the address the URL starts with, UserName the login name, Password the
		/// password and Path the proxy address or folder (null for none).
		/// </summary>
		public class Entry
		{
			public string Name;
			public string UserName;
			public string Password;
			public string Path;

			public Entry(string name, string userName, string password, string path)
			{
				Name = name;
				UserName = userName;
				Password = password;
				Path = path;
			}

			internal static void AppendText(System.Text.StringBuilder builder, object value, int key1, int key2)
			{
				builder.Append(value);
			}

			internal static ListView.ListViewItemCollection GetListViewItems(ListView list, int key1, int key2)
			{
				return list.Items;
			}

			internal static string JoinStrings(object first, object second, int key1, int key2)
			{
				return string.Concat(first, second);
			}
		}

		public readonly ArrayList Items = new ArrayList();

		internal static void AddToList(IList list, object item, int key1, int key2)
		{
			list.Add(item);
		}

		internal static void DrawButtonState(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, ButtonState state, int key1, int key2)
		{
			ControlPaint.DrawButton(graphics, bounds, state);
		}

		internal static void SetPictureImage(PictureBox picture, System.Drawing.Image image, int key1, int key2)
		{
			picture.Image = image;
		}

		internal static void SuspendControlLayout(Control control, int key1, int key2)
		{
			control.SuspendLayout();
		}

		/// <summary>
		/// Returns the first entry whose address starts the given URL, or null.
		/// </summary>
		public Entry FindEntry(string url)
		{
			if (url == null)
				return null;
			foreach (Entry entry in Items)
			{
				if (entry.Name != null && url.StartsWith(entry.Name, StringComparison.OrdinalIgnoreCase))
					return entry;
			}
			return null;
		}

		internal void Load(RegistryKey key)
		{
			Items.Clear();
			if (key == null)
				return;
			string[] names = key.GetSubKeyNames();
			Array.Sort(names);
			foreach (string name in names)
			{
				using (RegistryKey sub = key.OpenSubKey(name))
				{
					Items.Add(new Entry((string)sub.GetValue("Name"), (string)sub.GetValue("Title"), (string)sub.GetValue("Category"), (string)sub.GetValue("Path")));
				}
			}
		}

		internal void Save(RegistryKey key)
		{
			foreach (string name in key.GetSubKeyNames())
				key.DeleteSubKeyTree(name);
			for (int i = 0; i < Items.Count; i++)
			{
				Entry entry = (Entry)Items[i];
				using (RegistryKey sub = key.CreateSubKey(i.ToString("D3")))
				{
					sub.SetValue("Name", entry.Name ?? "");
					if (entry.UserName != null) sub.SetValue("Title", entry.UserName);
					if (entry.Password != null) sub.SetValue("Category", entry.Password);
					if (entry.Path != null) sub.SetValue("Path", entry.Path);
				}
			}
		}
	}
}
