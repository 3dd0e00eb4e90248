using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// Modeless window listing addresses (rows of type Row); Add starts the checked ones through
	/// MainForm.StartItem.
	/// </summary>
	public class MouseArgsHelper : Form
	{
		public enum Kind
		{
			Ⴀ,
		}

		/// <summary>
		/// One row: the address and the object kept in its list item's Tag.
		/// </summary>
		public class Row
		{
			public string Text;
			public object Tag;

			public Row(string text, object tag)
			{
				Text = text;
				Tag = tag;
			}
		}

		private Kind kind;
		private string referer;
		private string cookies;
		private MainForm mainForm;
		private ListView listView;

		public MouseArgsHelper(Kind kind, string referer, string cookies, ArrayList rows, MainForm mainForm)
		{
			this.kind = kind;
			this.referer = referer;
			this.cookies = cookies;
			this.mainForm = mainForm;
			listView = new ListView();
			listView.View = View.Details;
			listView.CheckBoxes = true;
			listView.FullRowSelect = true;
			listView.Location = new Point(8, 8);
			listView.Size = new Size(472, 220);
			listView.Columns.Add("Address", 450, HorizontalAlignment.Left);
			foreach (Row row in rows)
			{
				ListViewItem listItem = new ListViewItem(row.Text);
				listItem.Tag = row.Tag;
				// Addresses that cannot be downloaded are listed unchecked.
				listItem.Checked = SettingsDialog.CheckUrl(row.Text) == null;
				listView.Items.Add(listItem);
			}
			Button addButton = new Button();
			addButton.Text = "Add checked";
			addButton.Location = new Point(304, 236);
			addButton.Size = new Size(90, 24);
			addButton.Click += new EventHandler(OnAdd);
			Button closeButton = new Button();
			closeButton.Text = "Close";
			closeButton.Location = new Point(400, 236);
			closeButton.Size = new Size(80, 24);
			closeButton.Click += delegate { Close(); };
			Controls.AddRange(new Control[] { listView, addButton, closeButton });
			CancelButton = closeButton;
			ClientSize = new Size(488, 268);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Addresses to add";
			Icon = MainForm.AppIcon;
		}

		private void OnAdd(object sender, EventArgs e)
		{
			ArrayList chosen = new ArrayList();
			foreach (ListViewItem listItem in listView.CheckedItems)
			{
				chosen.Add(listItem.Text);
			}
			Close();
			foreach (string url in chosen)
			{
				DownloadItem item = new DownloadItem();
				item.Url = url;
				if (referer != null)
				{
					item.Referer = referer;
				}
				if (cookies != null)
				{
					item.Cookies = cookies;
				}
				mainForm.StartItem(item);
			}
		}
	}
}
