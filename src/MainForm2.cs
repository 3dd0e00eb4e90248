using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// The options window: one tab per settings page. OK stores every page's GetValue() and
	/// saves the session; Cancel and ShutdownPages drop unsaved edits.
	/// </summary>
	public class MainForm2 : Form
	{
		/// <summary>The pages in tab order.</summary>
		public enum PageKind
		{
			About,
			Proxy,
			Log,
			Logins
		}

		private ConnectionContext session;
		private MainForm mainForm;
		private TabControl tabs;
		private IValueHolder[] pages;
		/// <summary>The settings as they were when the window opened, put back by Cancel.</summary>
		private ConnectionContext opened = new ConnectionContext();

		public MainForm2(ConnectionContext session, MainForm mainForm)
		{
			this.session = session;
			this.mainForm = mainForm;
			Text = "Options";
			tabs = new TabControl();
			tabs.Location = new Point(8, 8);
			tabs.Size = new Size(416, 380);
			pages = new IValueHolder[] {
				new ConnectionSettingsPanel(session.Connections, this),
				new CredentialsPanel(session.Proxy, this),
				new FolderPathControl(session.Paths, this),
				new SiteLoginsPage(session.Entries) };
			string[] titles = { "Connections", "Proxy", "Folders", "Site logins" };
			for (int i = 0; i < pages.Length; i++)
			{
				TabPage page = new TabPage(titles[i]);
				((Control)pages[i]).Dock = DockStyle.Fill;
				page.Controls.Add((Control)pages[i]);
				tabs.TabPages.Add(page);
			}
			Button ok = new Button();
			ok.Text = "OK";
			ok.Location = new Point(268, 396);
			ok.Click += new EventHandler(OnOkClick);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.Location = new Point(349, 396);
			cancel.Click += new EventHandler(OnCancelClick);
			Controls.Add(tabs);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(432, 428);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Icon = MainForm.AppIcon;
		}

		public MainForm GetServices()
		{
			return mainForm;
		}

		public void ShowPage(PageKind page)
		{
			tabs.SelectedIndex = (int)page;
			// Mono does not swap the shown page while the window is hidden.
			for (int i = 0; i < tabs.TabPages.Count; i++)
				((Control)tabs.TabPages[i]).Visible = i == (int)page;
		}

		/// <summary>
		/// Reloads every page from the settings, dropping edits not stored with OK, and keeps the
		/// settings as they are now for Cancel to put back.
		/// </summary>
		public void ShutdownPages()
		{
			ConnectionContext.CopyFields(session, opened);
			foreach (IValueHolder page in pages)
				page.Refresh();
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			for (int i = 0; i < pages.Length; i++)
			{
				try
				{
					pages[i].GetValue();
				}
				catch (Exception)
				{
					// The page has told the user what is wrong; the window stays open on it.
					tabs.SelectedIndex = i;
					return;
				}
			}
			session.Ⴄ();
			ConnectionContext.CopyFields(session, opened);
			Finish(DialogResult.OK);
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			// An OK that a later page refused has already written the earlier pages' edits.
			ConnectionContext.CopyFields(opened, session);
			ShutdownPages();
			Finish(DialogResult.Cancel);
		}

		private void Finish(DialogResult result)
		{
			DialogResult = result;
			if (!Modal)
				Hide();
		}

		/// <summary>
		/// The window is kept for reuse: closing it by the title bar only hides it.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.CloseReason == CloseReason.UserClosing)
				ConnectionContext.CopyFields(opened, session);
			if (!Modal && Visible && e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				ShutdownPages();
				Hide();
			}
		}

		internal static DialogResult GetDialogResult(Form form, int key1, int key2)
		{
			return form.DialogResult;
		}

		internal static void SetListViewSorter(ListView listView, IComparer sorter, int key1, int key2)
		{
			listView.ListViewItemSorter = sorter;
		}

		/// <summary>
		/// The site logins page: a working copy of the entries, stored into the list by GetValue.
		/// </summary>
		private class SiteLoginsPage : UserControl, IValueHolder
		{
			private EntryList entries;
			private ArrayList edited = new ArrayList();
			private ListView list;

			public SiteLoginsPage(EntryList entries)
			{
				this.entries = entries;
				list = new ListView();
				list.View = View.Details;
				list.FullRowSelect = true;
				list.HideSelection = false;
				list.Columns.Add("Site", 250, HorizontalAlignment.Left);
				list.Columns.Add("Login", 120, HorizontalAlignment.Left);
				list.Location = new Point(8, 8);
				list.Size = new Size(390, 300);
				list.DoubleClick += new EventHandler(OnEditClick);
				Button add = new Button();
				add.Text = "Add...";
				add.Location = new Point(8, 316);
				add.Click += new EventHandler(OnAddClick);
				Button edit = new Button();
				edit.Text = "Edit...";
				edit.Location = new Point(89, 316);
				edit.Click += new EventHandler(OnEditClick);
				Button remove = new Button();
				remove.Text = "Remove";
				remove.Location = new Point(170, 316);
				remove.Click += new EventHandler(OnRemoveClick);
				Controls.AddRange(new Control[] { list, add, edit, remove });
				Refresh();
			}

			public new void Refresh()
			{
				edited.Clear();
				foreach (Entry entry in entries.Items)
					edited.Add(new Entry(entry.Name, entry.Title, entry.Category, entry.Path));
				Fill();
			}

			public object GetValue()
			{
				entries.Items.Clear();
				entries.Items.AddRange(edited);
				Refresh();
				return entries;
			}

			private void Fill()
			{
				list.Items.Clear();
				foreach (Entry entry in edited)
					list.Items.Add(new ListViewItem(new string[] { entry.Name, entry.Title }));
			}

			private void OnAddClick(object sender, EventArgs e)
			{
				LoginForm form = new LoginForm(null);
				if (form.ShowDialog(this) == DialogResult.OK && form.GetSettings() != null)
				{
					edited.Add(form.GetSettings());
					Fill();
				}
			}

			private void OnEditClick(object sender, EventArgs e)
			{
				if (list.SelectedIndices.Count == 0)
					return;
				int index = list.SelectedIndices[0];
				Entry entry = (Entry)edited[index];
				if (new LoginForm(entry).ShowDialog(this) == DialogResult.OK)
					Fill();
			}

			private void OnRemoveClick(object sender, EventArgs e)
			{
				if (list.SelectedIndices.Count == 0)
					return;
				edited.RemoveAt(list.SelectedIndices[0]);
				Fill();
			}
		}
	}
}
