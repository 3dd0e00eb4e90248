using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// The options window: one tab per settings page. OK stores every page's GetValue() and
	/// saves the session; Cancel and ReloadPages drop unsaved edits.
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
				new SiteLoginsPage(session.Entries),
				new OtherPage(session) };
			string[] titles = { "Connections", "Proxy", "Folders", "Site logins", "Other" };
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

		public MainForm GetMainForm()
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
		public void ReloadPages()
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
			session.Save();
			ConnectionContext.CopyFields(session, opened);
			Finish(DialogResult.OK);
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			// An OK that a later page refused has already written the earlier pages' edits.
			ConnectionContext.CopyFields(opened, session);
			ReloadPages();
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
				ReloadPages();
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
					edited.Add(new Entry(entry.Name, entry.UserName, entry.Password, entry.Path));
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
					list.Items.Add(new ListViewItem(new string[] { entry.Name, entry.UserName }));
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

		/// <summary>
		/// The page for the session's other settings: prompts, sounds, what happens when downloads
		/// finish, and the external tool.
		/// </summary>
		private class OtherPage : UserControl, IValueHolder
		{
			private static readonly string[] ActionNames = { "Shut down", "Standby", "Hibernate", "Lock", "Log off", "Restart" };

			private ConnectionContext session;
			private CheckBox confirmDownloads, showProgress, confirmRemove, confirmRemoveAll, checkUpdates, startWithSystem;
			private CheckBox startSound, stopSound, doneSound, failedSound;
			private TextBox startSoundPath, stopSoundPath, doneSoundPath, failedSoundPath;
			private CheckBox onSuccess, onFailure, highlightTray, closeNotifications, exitAfterAction, runProgram, powerAction, forceAction;
			private TextBox programPath, programArguments;
			private ComboBox action;
			private CheckBox toolEnabled;
			private TextBox toolPath, toolArguments;

			public OtherPage(ConnectionContext session)
			{
				this.session = session;
				GroupBox general = AddGroup("General", 0, 90);
				confirmDownloads = AddCheck(general, "Confirm new downloads", 8, 14, 186);
				showProgress = AddCheck(general, "Show progress window", 200, 14, 190);
				confirmRemove = AddCheck(general, "Confirm remove", 8, 32, 186);
				confirmRemoveAll = AddCheck(general, "Confirm remove completed", 200, 32, 190);
				checkUpdates = AddCheck(general, "Check for updates", 8, 50, 186);
				startWithSystem = AddCheck(general, "Start with the system", 200, 50, 190);
				toolEnabled = AddCheck(general, "External tool in menu", 8, 68, 186);

				GroupBox sounds = AddGroup("Sounds", 92, 60);
				startSound = AddCheck(sounds, "Start", 8, 15, 62);
				startSoundPath = AddText(sounds, 70, 14, 122);
				stopSound = AddCheck(sounds, "Stop", 200, 15, 62);
				stopSoundPath = AddText(sounds, 262, 14, 130);
				doneSound = AddCheck(sounds, "Done", 8, 37, 62);
				doneSoundPath = AddText(sounds, 70, 36, 122);
				failedSound = AddCheck(sounds, "Failed", 200, 37, 62);
				failedSoundPath = AddText(sounds, 262, 36, 130);

				GroupBox finish = AddGroup("When downloads finish", 154, 122);
				onSuccess = AddCheck(finish, "Window when done", 8, 14, 186);
				onFailure = AddCheck(finish, "Window when failed", 200, 14, 190);
				highlightTray = AddCheck(finish, "Highlight tray icon", 8, 32, 186);
				closeNotifications = AddCheck(finish, "Close notifications", 200, 32, 190);
				runProgram = AddCheck(finish, "Run program", 8, 53, 110);
				programPath = AddText(finish, 118, 52, 274);
				AddLabel(finish, "Arguments", 24, 77, 94);
				programArguments = AddText(finish, 118, 74, 274);
				powerAction = AddCheck(finish, "Power action", 8, 98, 110);
				action = new ComboBox();
				action.DropDownStyle = ComboBoxStyle.DropDownList;
				action.Items.AddRange(ActionNames);
				action.Location = new Point(118, 96);
				action.Size = new Size(90, 21);
				finish.Controls.Add(action);
				forceAction = AddCheck(finish, "Force", 214, 98, 60);
				exitAfterAction = AddCheck(finish, "Exit program", 276, 98, 116);

				GroupBox tool = AddGroup("External tool", 278, 60);
				AddLabel(tool, "Program", 24, 17, 94);
				toolPath = AddText(tool, 118, 14, 274);
				AddLabel(tool, "Arguments", 24, 39, 94);
				toolArguments = AddText(tool, 118, 36, 274);
				Refresh();
			}

			private GroupBox AddGroup(string text, int y, int height)
			{
				GroupBox group = new GroupBox();
				group.Text = text;
				group.Location = new Point(4, y);
				group.Size = new Size(400, height);
				Controls.Add(group);
				return group;
			}

			private static CheckBox AddCheck(GroupBox group, string text, int x, int y, int width)
			{
				CheckBox box = new CheckBox();
				box.Text = text;
				box.Location = new Point(x, y);
				box.Size = new Size(width, 19);
				group.Controls.Add(box);
				return box;
			}

			private static TextBox AddText(GroupBox group, int x, int y, int width)
			{
				TextBox box = new TextBox();
				box.Location = new Point(x, y);
				box.Size = new Size(width, 20);
				group.Controls.Add(box);
				return box;
			}

			private static void AddLabel(GroupBox group, string text, int x, int y, int width)
			{
				Label label = new Label();
				label.Text = text;
				label.Location = new Point(x, y);
				label.Size = new Size(width, 16);
				group.Controls.Add(label);
			}

			public new void Refresh()
			{
				confirmDownloads.Checked = session.Options.ConfirmDownloads;
				showProgress.Checked = session.Options.ShowProgress;
				confirmRemove.Checked = session.ConfirmRemove.Checked;
				confirmRemoveAll.Checked = session.Prompts.ConfirmRemoveAll;
				checkUpdates.Checked = session.CheckUpdates.Checked;
				startWithSystem.Checked = session.abg.ge;
				ShowSound(session.Sounds.StartSound, startSound, startSoundPath);
				ShowSound(session.Sounds.StopSound, stopSound, stopSoundPath);
				ShowSound(session.Sounds.RootEntry, doneSound, doneSoundPath);
				ShowSound(session.Sounds.LeafEntry, failedSound, failedSoundPath);
				CompletionOptions completion = session.Completion;
				onSuccess.Checked = session.Notifications.OnSuccess;
				onFailure.Checked = session.Notifications.OnFailure;
				highlightTray.Checked = completion.HighlightTray;
				closeNotifications.Checked = completion.CloseNotifications;
				exitAfterAction.Checked = completion.ExitAfterAction;
				runProgram.Checked = completion.RunProgram;
				programPath.Text = completion.ProgramPath;
				programArguments.Text = completion.ProgramArguments;
				powerAction.Checked = completion.PowerActionEnabled;
				action.SelectedIndex = (int)completion.Action < ActionNames.Length ? (int)completion.Action : 0;
				forceAction.Checked = completion.ForceAction;
				toolEnabled.Checked = session.Options.DeleteEnabled;
				toolPath.Text = session.ExternalTool.ProgramPath;
				toolArguments.Text = session.ExternalTool.Arguments;
			}

			public object GetValue()
			{
				session.Options.ConfirmDownloads = confirmDownloads.Checked;
				session.Options.ShowProgress = showProgress.Checked;
				session.ConfirmRemove.Checked = confirmRemove.Checked;
				session.Prompts.ConfirmRemoveAll = confirmRemoveAll.Checked;
				session.CheckUpdates.Checked = checkUpdates.Checked;
				session.abg.ge = startWithSystem.Checked;
				StoreSound(session.Sounds.StartSound, startSound, startSoundPath);
				StoreSound(session.Sounds.StopSound, stopSound, stopSoundPath);
				StoreSound(session.Sounds.RootEntry, doneSound, doneSoundPath);
				StoreSound(session.Sounds.LeafEntry, failedSound, failedSoundPath);
				CompletionOptions completion = session.Completion;
				session.Notifications.OnSuccess = onSuccess.Checked;
				session.Notifications.OnFailure = onFailure.Checked;
				completion.HighlightTray = highlightTray.Checked;
				completion.CloseNotifications = closeNotifications.Checked;
				completion.ExitAfterAction = exitAfterAction.Checked;
				completion.RunProgram = runProgram.Checked;
				completion.ProgramPath = TextOrNull(programPath);
				completion.ProgramArguments = TextOrNull(programArguments);
				completion.PowerActionEnabled = powerAction.Checked;
				if (action.SelectedIndex >= 0)
					completion.Action = (CompletionOptions.PowerAction)action.SelectedIndex;
				completion.ForceAction = forceAction.Checked;
				session.Options.DeleteEnabled = toolEnabled.Checked;
				session.ExternalTool.ProgramPath = TextOrNull(toolPath);
				session.ExternalTool.Arguments = TextOrNull(toolArguments);
				return session;
			}

			private static void ShowSound(ConnectionContext.SoundEntry sound, CheckBox enabled, TextBox path)
			{
				enabled.Checked = sound.Enabled;
				path.Text = sound.Path;
			}

			private static void StoreSound(ConnectionContext.SoundEntry sound, CheckBox enabled, TextBox path)
			{
				sound.Enabled = enabled.Checked;
				sound.Path = TextOrNull(path);
			}

			/// <summary>
			/// An empty box stores null, the value of a setting never set.
			/// </summary>
			private static string TextOrNull(TextBox box)
			{
				return box.Text.Length == 0 ? null : box.Text;
			}
		}
	}
}
