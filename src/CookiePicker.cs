using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// Lists the jar's cookies for one address, lets the user add and edit them through
	/// CookieEditForm, and gives the checked ones back as a Cookie header value.
	/// </summary>
	public class CookiePicker : Form
	{
		private CookieBundle jar;
		private Uri uri;
		private ListView listView;

		private CookiePicker(Uri uri, CookieBundle jar)
		{
			this.uri = uri;
			this.jar = jar;
			listView = new ListView();
			listView.View = View.Details;
			listView.CheckBoxes = true;
			listView.FullRowSelect = true;
			listView.MultiSelect = false;
			listView.Location = new Point(8, 8);
			listView.Size = new Size(400, 160);
			listView.Columns.Add("Name", 90, HorizontalAlignment.Left);
			listView.Columns.Add("Value", 130, HorizontalAlignment.Left);
			listView.Columns.Add("Domain", 110, HorizontalAlignment.Left);
			listView.Columns.Add("Path", 60, HorizontalAlignment.Left);
			listView.DoubleClick += new EventHandler(OnEdit);
			if (jar.Cookies != null)
			{
				for (int i = 0; i < jar.Cookies.Length; i++)
				{
					if (Matches(jar.Cookies[i], uri))
					{
						AddRow(i);
					}
				}
			}
			Button addButton = AddButton("Add...", 8);
			addButton.Click += new EventHandler(OnAdd);
			Button editButton = AddButton("Edit...", 92);
			editButton.Click += new EventHandler(OnEdit);
			Button okButton = AddButton("OK", 244);
			okButton.DialogResult = DialogResult.OK;
			Button cancelButton = AddButton("Cancel", 328);
			cancelButton.DialogResult = DialogResult.Cancel;
			Controls.Add(listView);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(416, 208);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Cookies for " + uri.Host;
		}

		/// <summary>
		/// Shows the picker (when showDialog is true) and returns "name=value; ..." of the cookies
		/// chosen for the address; without the dialog, all of the jar's cookies that match it;
		/// Cancel gives null.
		/// </summary>
		public static string PickCookies(string url, CookieBundle jar, bool showDialog, IWin32Window owner)
		{
			CookiePicker picker = new CookiePicker(new Uri(url), jar);
			if (showDialog && picker.ShowDialog(owner) == DialogResult.OK)
			{
				return picker.GetHeader(true);
			}
			return showDialog ? null : picker.GetHeader(false);
		}

		/// <summary>
		/// True when the cookie's domain is the host or a parent domain of it and its path is a
		/// prefix of the address path.
		/// </summary>
		public static bool Matches(CookieBundle.CookieEntry cookie, Uri uri)
		{
			string domain = (cookie.Domain == null ? "" : cookie.Domain).Trim().TrimStart('.').ToLower();
			string host = uri.Host.ToLower();
			if (domain.Length == 0 || (host != domain && !host.EndsWith("." + domain)))
			{
				return false;
			}
			return cookie.Path == null || cookie.Path.Length == 0 || uri.AbsolutePath.StartsWith(cookie.Path);
		}

		private string GetHeader(bool checkedOnly)
		{
			ArrayList parts = new ArrayList();
			foreach (ListViewItem row in listView.Items)
			{
				if (row.Checked || !checkedOnly)
				{
					CookieBundle.CookieEntry cookie = jar.Cookies[(int)row.Tag];
					parts.Add(cookie.Name + "=" + cookie.Value);
				}
			}
			return string.Join("; ", (string[])parts.ToArray(typeof(string)));
		}

		private Button AddButton(string text, int x)
		{
			Button button = new Button();
			button.Text = text;
			button.Location = new Point(x, 176);
			button.Size = new Size(80, 24);
			Controls.Add(button);
			return button;
		}

		private void AddRow(int index)
		{
			ListViewItem row = new ListViewItem(new string[4]);
			row.Tag = index;
			row.Checked = true;
			listView.Items.Add(row);
			ShowRow(row);
		}

		private void ShowRow(ListViewItem row)
		{
			CookieBundle.CookieEntry cookie = jar.Cookies[(int)row.Tag];
			row.SubItems[0].Text = cookie.Name;
			row.SubItems[1].Text = cookie.Value;
			row.SubItems[2].Text = cookie.Domain;
			row.SubItems[3].Text = cookie.Path;
		}

		private void OnAdd(object sender, EventArgs e)
		{
			CookieEditForm form = new CookieEditForm(new CookieBundle.CookieEntry("", "", uri.Host, "/"));
			if (form.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			int count = jar.Cookies == null ? 0 : jar.Cookies.Length;
			CookieBundle.CookieEntry[] cookies = new CookieBundle.CookieEntry[count + 1];
			if (count > 0)
			{
				jar.Cookies.CopyTo(cookies, 0);
			}
			cookies[count] = form.GetCookie();
			jar.Cookies = cookies;
			if (Matches(cookies[count], uri))
			{
				AddRow(count);
			}
		}

		private void OnEdit(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count == 0)
			{
				return;
			}
			ListViewItem row = listView.SelectedItems[0];
			CookieEditForm form = new CookieEditForm(jar.Cookies[(int)row.Tag]);
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				jar.Cookies[(int)row.Tag] = form.GetCookie();
				ShowRow(row);
			}
		}
	}
}
