/*
 * Shows one download item's URL, save path, category and description, and lets the user start it
 * now, keep it stopped, queue it, or cancel. The constructor first opens the item's view window on
 * the main form's thread, then starts a loader thread that runs LoadItem. LoadItem calls
 * PrepareItem, which builds the file name and save path, applies saved per-URL settings, resolves
 * duplicates and probes the file. It then either shows this form for confirmation or starts the
 * download directly through OnStart. The button handlers all go through CaptureFields and
 * ApplyState, and the shared flags carry the results of preparation into them.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
namespace App.Ui
{
	public class ConnectionForm : System.Windows.Forms.Form
	{
		public const string DefaultCategory = "General";
		public const bool IsEnabledByDefault = true;
		private System.Windows.Forms.Label urlLabel;
		private System.Windows.Forms.TextBox urlTextBox;
		private System.Windows.Forms.Label saveAsLabel;
		private System.Windows.Forms.Label categoryLabel;
		private System.Windows.Forms.ComboBox categoryComboBox;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.PictureBox iconPictureBox;
		private System.Windows.Forms.Button laterButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button startButton;
		private System.Windows.Forms.TextBox saveAsTextBox;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.TextBox descriptionTextBox;
		private DownloadItem item;
		private MainForm mainForm;
		private System.Windows.Forms.Label sizeLabel;
		private ItemList categories;
		private System.Windows.Forms.Button queueButton;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Shared with the caller; LoadAndEdit writes whether preparation succeeded into its
		/// Proceed field.
		/// </summary>
		private ConnectionForm.ProxySettings loadResult = null;
		/// <summary>
		/// Set by ProbeFile in PrepareItem; false makes OnStart complete the item without
		/// downloading.
		/// </summary>
		private bool downloadRequired = true;
		private bool confirmed = false;
		/// <summary>
		/// Cleared when CheckExistingItem switches to an item already in the list, so ApplyState
		/// changes that item's state instead of adding a second copy.
		/// </summary>
		private bool isNewItem = true;
		/// <summary>
		/// Set once UpdateState has started the download, so OnStart does not start it a second
		/// time.
		/// </summary>
		private bool stateApplied = false;

		/// <summary>
		/// Order matters: categories are fetched before the combo box is filled, and the view
		/// window is shown before loading begins.
		/// </summary>
		public ConnectionForm(MainForm mainForm, DownloadItem item, ConnectionForm.ProxySettings loadResult)
		{
			ToolBarBehavior.SetTag(this, null, 760, 704);
			this.item = item;
			this.mainForm = mainForm;
			this.loadResult = loadResult;
			this.categories = mainForm.GetCategories();
			InitializeComponent();
			// Index 0 is the "no category" entry, then one entry per category in list order.
			categoryComboBox.Items.Add(ResourceLookup.DecodeString(1731759956, 8));
			foreach (Category category in categories.Items)
			{
				categoryComboBox.Items.Add(category.Name);
			}
			this.Icon = MainForm.AppIcon;
			ActiveControl = startButton;
			ShowProgressWindow();
			BeginLoad();
			GC.Collect();
		}
		/// <summary>
		/// Runs LoadItem on a new foreground thread; any failure to create or start the thread is
		/// ignored.
		/// </summary>
		private void StartLoader(MainForm owner)
		{
			try
			{
				Thread thread = new Thread(new ThreadStart(LoadItem));
				thread.Start();
			}
			catch
			{
			}
		}
		/// <summary>
		/// The three action buttons stay disabled while preparation runs and are re-enabled
		/// whatever the result.
		/// </summary>
		private void LoadItem()
		{
			laterButton.Enabled = false;
			queueButton.Enabled = false;
			startButton.Enabled = false;
			LoadAndEdit();
			// At this point Proceed holds the result of PrepareItem, which LoadAndEdit
			// stored there.
			if (loadResult.Proceed)
			{
				// With confirmation on, a background STA thread kept in item.WorkerThread
				// refreshes and shows the form for the user. Without it, UpdateState and OnStart
				// act with no input.
				if (mainForm.GetSessionState().Options.ConfirmDownloads)
				{
					item.WorkerThread = new Thread(new ThreadStart(RefreshView));
					item.WorkerThread.IsBackground = true;
					item.WorkerThread.SetApartmentState(ApartmentState.STA);
					item.WorkerThread.Start();
				}
				else
				{
					UpdateState();
					OnStart(null, null);
				}
			}
			laterButton.Enabled = true;
			queueButton.Enabled = true;
			startButton.Enabled = true;
		}
		private void BeginLoad()
		{
			try
			{
				// Marshals StartLoader onto the main form's thread with a single null argument;
				// Invoke errors are ignored.
				mainForm.Invoke(new ControlAction(StartLoader), new object[1]);
			}
			catch
			{
			}
		}
		private void ShowProgressWindow()
		{
			// Invoke runs ShowView synchronously on the main form's UI thread.
			mainForm.Invoke(new ControlAction(ShowView), new object[] { mainForm });
		}
		private void ShowView(MainForm owner)
		{
			// An existing view is reused, so the later call from OnStart brings back the same
			// window rather than opening a new one.
			ControlSizeHelper view = item.View != null ? item.View : new ControlSizeHelper(owner, item);
			DialogHelper.ShowWindow(view, 531, 616);
			ProfileStore.BringUp(view, 108, 18);
			view.Activate();
			item.View = view;
		}
		/// <summary>
		/// Refills the fields from the prepared item before showing the form; when a download is
		/// needed it may already be started through UpdateState.
		/// </summary>
		protected void RefreshView()
		{
			PopulateFields();
			ControlUpdater.ShowWindow(this, 531, 601);
			if (downloadRequired)
			{
				UpdateState();
			}
		}
		private bool IsPendingState()
		{
			return item.State == ItemState.Waiting || item.State == ItemState.Downloading;
		}
		/// <summary>
		/// Starts the download early only for an item that is new and neither Waiting nor
		/// Downloading. A non-restored item is skipped while ConfirmDownloads is on, leaving the
		/// decision to the user.
		/// </summary>
		protected void UpdateState()
		{
			if (!item.IsRestored && mainForm.GetSessionState().Options.ConfirmDownloads)
			{
				return;
			}
			if (IsPendingState() || !isNewItem)
			{
				return;
			}
			FileCommands.StartItemDownload(item, mainForm);
			stateApplied = true;
		}
		public static string ResolveSavePath(string url, string fileName, MainForm mainForm)
		{
			Category category = ItemList.FindCategory(url, mainForm.GetCategories());
			if (fileName == null)
			{
				fileName = LabelText.AfterLast(url, '/');
			}
			Entry entry = mainForm.GetSessionState().Entries.FindEntry(url);
			if (entry != null && entry.Path != null && entry.Path != DownloadItem.DecodeString(1853195557, 8))
			{
				return entry.Path + AppStrings.DecodeString(1202914389, 1) + fileName;
			}
			string folder = category != null ? category.Folder : mainForm.GetSessionState().Paths.DownloadFolder;
			return folder + AppStrings.DecodeString(1202914384, 4) + fileName;
		}
		/// <summary>
		/// Handles three cases in turn: the first URL lookup matches, a second URL lookup with the
		/// other flag matches, or neither matches and only the file name is checked. A false result
		/// means the user aborted an overwrite prompt.
		/// </summary>
		public static bool CheckExistingItem(MainForm mainForm, ref DownloadItem item, ref bool isNew)
		{
			isNew = true;
			DownloadItem existing = mainForm.GetDownloads().FindItem(null, item.Url, false);
			if (existing != null)
			{
				// The caller's item is replaced by the listed one through the ref parameter.
				item = existing;
				isNew = false;
				return true;
			}
			existing = mainForm.GetDownloads().FindItem(null, item.Url, true);
			if (existing != null)
			{
				if (ToolBarStyler.FileExists(existing.SavePath, 461, 510))
				{
					string savePath = existing.SavePath;
					string fileName = existing.FileName;
					bool aborted = false;
					// SavePathForm edits the existing item, so the user's choice is copied to the
					// new item and the existing item's old values are put back before it is
					// removed.
					if (new SavePathForm(mainForm, existing, true).ShowDialog() == DialogResult.Abort)
					{
						aborted = true;
					}
					else
					{
						item.SavePath = existing.SavePath;
						item.FileName = existing.FileName;
					}
					existing.SavePath = savePath;
					existing.FileName = fileName;
					if (aborted)
					{
						return false;
					}
				}
				FileCommands.RemoveItem(existing, mainForm);
				return true;
			}
			// No URL match: a name used by a listed download gets a unique name; otherwise, if the
			// file is already on disk, the user is asked.
			bool nameTaken = mainForm.GetDownloads().FindItem(item.FileName, null, false) != null;
			if (!nameTaken && ToolBarStyler.FileExists(item.SavePath, 199, 244))
			{
				return new SavePathForm(mainForm, item, false).ShowDialog() != DialogResult.Abort;
			}
			if (nameTaken)
			{
				item.SavePath = DownloadTask.BuildUniqueFileName(item);
				// FileName is kept as the last separator segment of the new SavePath, e.g.
				// "C:\\d\\a(1).zip" gives "a(1).zip".
				item.FileName = LabelText.AfterLast(item.SavePath, System.IO.Path.DirectorySeparatorChar);
			}
			return true;
		}
		public static ConnectionForm.PathMode ParsePathMode(string url)
		{
			// Normalizes only the local copy; Remote when the result starts with one fixed prefix,
			// Local otherwise.
			ResourceLookup.Normalize(ref url);
			if (url.StartsWith(AppStrings.DecodeString(1202914390, 6)))
			{
				return ConnectionForm.PathMode.Remote;
			}
			return ConnectionForm.PathMode.Local;
		}
		public static string BuildFileName(DownloadItem item, ConnectionForm.PathMode mode)
		{
			string name = null;
			// Remote names come from the description plus a fixed suffix, with invalid characters
			// replaced by '-'. Local names are the URL's last '/' segment.
			if (mode == ConnectionForm.PathMode.Remote)
			{
				name = item.Description + DialogHelper.DecodeString(1789268848, 2);
			}
			if (name != null)
			{
				return LabelText.ReplaceInvalid(name, '-');
			}
			return LabelText.AfterLast(item.Url, '/');
		}
		/// <summary>
		/// Loops only when ProbeFile changes item.Url; the next pass rebuilds the name from the new
		/// URL without probing again. An existing item returns true at once and leaves
		/// downloadRequired untouched.
		/// </summary>
		public static bool PrepareItem(MainForm mainForm, ref DownloadItem item, ref bool downloadRequired, ref bool isNew, ref bool confirmed)
		{
			bool probed = false;
			string resolvedName = null;
			string firstName = null;
			ConnectionForm.PathMode mode = ParsePathMode(item.Url);
			bool loaded;
			while (true)
			{
				loaded = true;
				item.FileName = BuildFileName(item, mode);
				if (firstName == null)
				{
					firstName = item.FileName;
				}
				Entry entry = mainForm.GetSessionState().Entries.FindEntry(item.Url);
				if (entry != null)
				{
					if (entry.Path != null && entry.Path != DownloadItem.DecodeString(1853195560, 5))
					{
						item.SavePath = entry.Path + AppStrings.DecodeString(1202914391, 3) + item.FileName;
					}
					// Saved credentials are copied only when the entry's user name is set and
					// differs from a fixed string.
					if (entry.UserName != null && entry.UserName != DownloadItem.DecodeString(1853195557, 8))
					{
						item.UseCredentials = true;
						item.UserName = entry.UserName;
						item.Password = entry.Password;
					}
				}
				// On a later pass, if the formatted name equals the one from the first pass, the
				// name resolved then is reused. The resolve step and the duplicate checks in
				// CheckExistingItem are not run again.
				if (resolvedName != null && firstName == item.FileName)
				{
					item.FileName = resolvedName;
				}
				else
				{
					HttpSegmentDownloader.ResolveFileName(item, mainForm);
					loaded = CheckExistingItem(mainForm, ref item, ref isNew);
					resolvedName = item.FileName;
				}
				// A false result from CheckExistingItem means the user aborted the overwrite prompt.
				// Editing stops and false is returned.
				if (!loaded)
				{
					MainForm3.ExitApplication(945, 905);
					return false;
				}
				if (!isNew)
				{
					return true;
				}
				// Not Pending: that is the Downloading value, which would make OnStart and UpdateState
				// take the new item for one already started.
				item.State = ItemState.None;
				// Snapshot taken before ProbeFile, which can change the URL, name and path.
				string url = item.Url;
				string fileName = item.FileName;
				string savePath = item.SavePath;
				if (!probed)
				{
					downloadRequired = HttpSegmentDownloader.ProbeFile(item, mainForm, false, ref confirmed);
					probed = true;
				}
				if (url == item.Url)
				{
					// Outside Local mode, the name and path from before the probe are restored, so
					// the probe's changes are kept only for Local.
					if (mode != ConnectionForm.PathMode.Local)
					{
						item.FileName = fileName;
						item.SavePath = savePath;
					}
					// Surrounding quotes are dropped, e.g. "\"a.zip\"" becomes "a.zip".
					item.FileName = item.FileName.Trim('"');
					return loaded;
				}
			}
		}
		private void ShowItem()
		{
			this.Text = DialogHelper.DecodeString(1789268801, 8) + mainForm.AppVersion;
			// The category is looked up by URL here but by file name in PopulateFields.
			Category category = ItemList.FindCategory(item.Url, categories);
			categoryComboBox.Text = category == null ? ResourceLookup.DecodeString(1731759956, 8) : category.Name;
			urlTextBox.Text = item.Url;
			saveAsTextBox.Text = item.SavePath;
			descriptionTextBox.Text = item.Description;
			try
			{
				iconPictureBox.Image = ShellIcons.GetFileIconBitmap(item.Url, false);
			}
			catch (Exception)
			{
			}
			this.Refresh();
		}
		private void LoadAndEdit()
		{
			ShowItem();
			// PrepareItem may replace item with an already listed one through its ref parameter.
			loadResult.Proceed = PrepareItem(mainForm, ref item, ref downloadRequired, ref isNewItem, ref confirmed);
		}
		protected void PopulateFields()
		{
			try
			{
				this.Text = item.FileName + AppStrings.DecodeString(1202914420, 6) + mainForm.AppVersion;
				sizeLabel.Text = item.GetSizeText();
				urlTextBox.Text = item.Url;
				saveAsTextBox.Text = item.SavePath;
				// Failures anywhere in this refresh are ignored, leaving the fields partly filled.
				Category category = ItemList.FindCategory(item.FileName, categories);
				categoryComboBox.Text = category == null ? ResourceLookup.DecodeString(1731759963, 7) : category.Name;
				try
				{
					// The bitmap ShowItem set is replaced, so it is disposed here.
					Image shown = iconPictureBox.Image;
					iconPictureBox.Image = ShellIcons.GetFileIconBitmap(item.Url, false);
					if (shown != null)
					{
						shown.Dispose();
					}
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}
		private void ResetItem()
		{
			item.Reset();
		}
		/// <summary>
		/// Combo index i maps to categories.Items[i - 1], e.g. index 2 is the second category;
		/// index 0 gives null.
		/// </summary>
		protected Category GetSelectedCategory()
		{
			if (categoryComboBox.SelectedIndex != 0)
			{
				return (Category)categories.Items[categoryComboBox.SelectedIndex - 1];
			}
			return null;
		}
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The icon bitmap was created for this form, so it is freed along with the
				// components.
				if (this.iconPictureBox.Image != null)
				{
					this.iconPictureBox.Image.Dispose();
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region C# Windows Form Designer generated code
		/// <summary>
		/// Besides layout, wires Browse to OnBrowse, Later to OnSubmit, Start to OnStart, Cancel to
		/// OnCancel, Queue to OnQueue and the combo box to OnCategoryChanged. Enter triggers Start
		/// and Escape triggers Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.urlLabel = new System.Windows.Forms.Label();
			this.urlTextBox = new System.Windows.Forms.TextBox();
			this.saveAsLabel = new System.Windows.Forms.Label();
			this.saveAsTextBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.categoryLabel = new System.Windows.Forms.Label();
			this.categoryComboBox = new System.Windows.Forms.ComboBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.descriptionTextBox = new System.Windows.Forms.TextBox();
			this.iconPictureBox = new System.Windows.Forms.PictureBox();
			this.laterButton = new System.Windows.Forms.Button();
			this.startButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.sizeLabel = new System.Windows.Forms.Label();
			this.queueButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// urlLabel
			// 
			this.urlLabel.Location = new System.Drawing.Point(10, 10);
			this.urlLabel.Name = ResourceLookup.DecodeString(1731759891, 5);
			this.urlLabel.Size = new System.Drawing.Size(76, 20);
			this.urlLabel.TabIndex = 0;
			this.urlLabel.Text = ResourceLookup.DecodeString(1731759897, 6);
			this.urlLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// urlTextBox
			// 
			this.urlTextBox.Location = new System.Drawing.Point(88, 10);
			this.urlTextBox.Name = DialogHelper.DecodeString(1789268964, 6);
			this.urlTextBox.ReadOnly = true;
			this.urlTextBox.Size = new System.Drawing.Size(333, 20);
			this.urlTextBox.TabIndex = 1;
			this.urlTextBox.Text = DownloadItem.DecodeString(1853195561, 4);
			// 
			// saveAsLabel
			// 
			this.saveAsLabel.Location = new System.Drawing.Point(10, 40);
			this.saveAsLabel.Name = StringTable.DecodeString(1456255465, 2);
			this.saveAsLabel.Size = new System.Drawing.Size(76, 20);
			this.saveAsLabel.TabIndex = 2;
			this.saveAsLabel.Text = DownloadItem.DecodeString(1853195619, 8);
			this.saveAsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// saveAsTextBox
			// 
			this.saveAsTextBox.Location = new System.Drawing.Point(88, 40);
			this.saveAsTextBox.Name = LabelText.DecodeString(966356164, 5);
			this.saveAsTextBox.ReadOnly = true;
			this.saveAsTextBox.Size = new System.Drawing.Size(262, 20);
			this.saveAsTextBox.TabIndex = 3;
			this.saveAsTextBox.Text = DownloadItem.DecodeString(1853195557, 8);
			// 
			// browseButton
			// 
			this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseButton.Location = new System.Drawing.Point(358, 40);
			this.browseButton.Name = ConnectionSettings2.DecodeString(1663503558, 5);
			this.browseButton.Size = new System.Drawing.Size(64, 20);
			this.browseButton.TabIndex = 4;
			this.browseButton.Text = LabelText.DecodeString(966356012, 1);
			this.browseButton.Click += new System.EventHandler(this.OnBrowse);
			// 
			// categoryLabel
			// 
			this.categoryLabel.Location = new System.Drawing.Point(10, 70);
			this.categoryLabel.Name = DownloadItem.DecodeString(1853195556, 6);
			this.categoryLabel.Size = new System.Drawing.Size(76, 21);
			this.categoryLabel.TabIndex = 5;
			this.categoryLabel.Text = DialogHelper.DecodeString(1789268793, 5);
			this.categoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// categoryComboBox
			// 
			this.categoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.categoryComboBox.Location = new System.Drawing.Point(88, 70);
			this.categoryComboBox.Name = ConnectionSettings2.DecodeString(1663503593, 1);
			this.categoryComboBox.Size = new System.Drawing.Size(262, 21);
			this.categoryComboBox.TabIndex = 6;
			this.categoryComboBox.SelectedIndexChanged += new System.EventHandler(this.OnCategoryChanged);
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.Location = new System.Drawing.Point(10, 101);
			this.descriptionLabel.Name = DialogHelper.DecodeString(1789268969, 0);
			this.descriptionLabel.Size = new System.Drawing.Size(76, 20);
			this.descriptionLabel.TabIndex = 7;
			this.descriptionLabel.Text = StringTable.DecodeString(1456255316, 7);
			this.descriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// descriptionTextBox
			// 
			this.descriptionTextBox.Location = new System.Drawing.Point(88, 101);
			this.descriptionTextBox.Name = DialogHelper.DecodeString(1789268790, 1);
			this.descriptionTextBox.Size = new System.Drawing.Size(333, 20);
			this.descriptionTextBox.TabIndex = 8;
			this.descriptionTextBox.Text = DownloadItem.DecodeString(1853195567, 2);
			// 
			// iconPictureBox
			// 
			this.iconPictureBox.Location = new System.Drawing.Point(450, 36);
			this.iconPictureBox.Name = DialogHelper.DecodeString(1789268753, 8);
			this.iconPictureBox.Size = new System.Drawing.Size(32, 32);
			this.iconPictureBox.TabIndex = 11;
			this.iconPictureBox.TabStop = false;
			// 
			// laterButton
			// 
			this.laterButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.laterButton.Location = new System.Drawing.Point(9, 131);
			this.laterButton.Name = DownloadItem.DecodeString(1853195632, 2);
			this.laterButton.Size = new System.Drawing.Size(115, 23);
			this.laterButton.TabIndex = 9;
			this.laterButton.Text = LabelText.DecodeString(966356000, 1);
			this.laterButton.Click += new System.EventHandler(this.OnSubmit);
			// 
			// startButton
			// 
			this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.startButton.Location = new System.Drawing.Point(133, 131);
			this.startButton.Name = DownloadItem.DecodeString(1853195650, 6);
			this.startButton.Size = new System.Drawing.Size(115, 23);
			this.startButton.TabIndex = 10;
			this.startButton.Text = LabelText.DecodeString(966355977, 7);
			this.startButton.Click += new System.EventHandler(this.OnStart);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(381, 131);
			this.cancelButton.Name = DialogHelper.DecodeString(1789268943, 1);
			this.cancelButton.Size = new System.Drawing.Size(115, 23);
			this.cancelButton.TabIndex = 12;
			this.cancelButton.Text = CollectionTools.DecodeString(2003251132, 1);
			this.cancelButton.Click += new System.EventHandler(this.OnCancel);
			// 
			// sizeLabel
			// 
			this.sizeLabel.Location = new System.Drawing.Point(431, 78);
			this.sizeLabel.Name = ResourceLookup.DecodeString(1731760059, 8);
			this.sizeLabel.Size = new System.Drawing.Size(70, 20);
			this.sizeLabel.TabIndex = 15;
			this.sizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// queueButton
			// 
			this.queueButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.queueButton.Location = new System.Drawing.Point(257, 131);
			this.queueButton.Name = AppStrings.DecodeString(1202914444, 4);
			this.queueButton.Size = new System.Drawing.Size(115, 23);
			this.queueButton.TabIndex = 11;
			this.queueButton.Text = TextFormatter.DecodeString(612960747, 5);
			this.queueButton.Click += new System.EventHandler(this.OnQueue);
			// 
			// ConnectionForm
			// 
			this.AcceptButton = this.startButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(504, 162);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.queueButton,
            this.sizeLabel,
            this.cancelButton,
            this.startButton,
            this.laterButton,
            this.iconPictureBox,
            this.descriptionTextBox,
            this.descriptionLabel,
            this.categoryComboBox,
            this.categoryLabel,
            this.browseButton,
            this.saveAsTextBox,
            this.saveAsLabel,
            this.urlTextBox,
            this.urlLabel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = DownloadItem.DecodeString(1853195705, 1);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion
		private void OnCategoryChanged(object sender, System.EventArgs e)
		{
			// Rebuilds the save path as folder + separator + file name, using the default download
			// folder for index 0; a browsed path is overwritten.
			saveAsTextBox.Text = string.Concat(categoryComboBox.SelectedIndex == 0 ? mainForm.GetSessionState().Paths.DownloadFolder : ((Category)categories.Items[categoryComboBox.SelectedIndex - 1]).Folder, AppStrings.DecodeString(1202914384, 4), item.FileName);
			item.SavePath = saveAsTextBox.Text;
		}
		/// <summary>
		/// Pauses any running task, detaches, releases and resets the item, then hides the form
		/// with Cancel without disposing it.
		/// </summary>
		private void OnCancel(object sender, System.EventArgs e)
		{
			if (item.Task != null)
			{
				item.Task.PauseDownload();
			}
			item.Detach();
			item.Release();
			ResetItem();
			DialogResult = DialogResult.Cancel;
			this.Hide();
		}
		public void CaptureFields()
		{
			// The text boxes are copied only when the form was shown for confirmation; the added
			// time is stamped either way.
			if (mainForm.GetSessionState().Options.ConfirmDownloads)
			{
				item.SavePath = saveAsTextBox.Text;
				item.Description = descriptionTextBox.Text;
			}
			item.AddedTime = DateTime.Now;
		}
		protected void ApplyState(ItemState state)
		{
			// A new item is added to the download list in the given state and to the item manager;
			// a listed item only changes state. Counters are refreshed in both cases.
			if (isNewItem)
			{
				mainForm.GetDownloads().ChangeState(state, item);
				mainForm.GetItemManager().AddItem(item);
			}
			else
			{
				mainForm.GetDownloads().SetItemState(item, state);
			}
			mainForm.RefreshCounters();
		}
		/// <summary>
		/// Keeps the item Stopped: pauses it, resets it, saves it, and finishes the task if every
		/// segment is already done.
		/// </summary>
		public void OnSubmit(object sender, System.EventArgs e)
		{
			if (item.Task != null)
			{
				item.Task.PauseDownload();
			}
			ResetItem();
			CaptureFields();
			ApplyState(ItemState.Stopped);
			item.Commit();
			if (item.Task != null && item.Task.AreAllSegmentsFinished())
			{
				bool handled = false;
				item.Task.FinishDownload(null, ref handled);
			}
			DialogResult = DialogResult.OK;
			this.Hide();
		}
		private void OnStart(object sender, System.EventArgs e)
		{
			// Read before ApplyState, which changes item.State.
			bool wasPending = IsPendingState();
			bool wasPaused = item.State == ItemState.Paused;
			CaptureFields();
			item.StartTimestamp = ShellIcons.GetCurrentTimestamp(225, 238);
			// A completed item stays Completed. Otherwise the item goes to Downloading while a
			// download slot is free, or Waiting when DownloadTask.MustWait finds them all taken.
			ApplyState(item.State != ItemState.Completed ? (DownloadTask.MustWait(item, mainForm) ? ItemState.Waiting : ItemState.Downloading) : ItemState.Completed);
			item.Commit();
			// The probe found no download needed, so the item completes without the view window.
			if (!downloadRequired)
			{
				DialogResult = DialogResult.OK;
				DialogWindow.ApplyVisibility(this, 55, 113);
				HttpSegmentDownloader.Complete(item, mainForm);
				return;
			}
			// A task with all its parts on disk is finished through its task; a paused item is
			// started again below, which resumes it.
			if (!wasPaused && item.Task != null && item.Task.AreAllSegmentsFinished())
			{
				bool handled = false;
				item.Task.FinishDownload(null, ref handled);
			}
			else
			{
				// Started here only if UpdateState has not started it and it was not already
				// Waiting or Downloading before ApplyState.
				if (!stateApplied && !wasPending)
				{
					FileCommands.StartItemDownload(item, mainForm);
				}
				if (mainForm.GetSessionState().Options.ShowProgress)
				{
					ShowProgressWindow();
				}
			}
			confirmed = true;
			DialogResult = DialogResult.OK;
			this.Hide();
		}
		public static SaveFileDialog CreateSaveDialog(DownloadItem item)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.FileName = item.FileName;
			// The directory is SavePath up to its last separator, e.g. "C:\\d\\a.zip" gives
			// "C:\\d".
			dialog.InitialDirectory = LabelText.BeforeLast(item.SavePath, System.IO.Path.DirectorySeparatorChar);
			dialog.Title = DownloadItem.DecodeString(1853195714, 8);
			return dialog;
		}
		private void OnBrowse(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = CreateSaveDialog(item);
			if (dialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			this.saveAsTextBox.Text = dialog.FileName;
			item.SavePath = dialog.FileName;
			item.FileName = LabelText.AfterLast(dialog.FileName, System.IO.Path.DirectorySeparatorChar);
			// With RememberCategoryFolders on, the chosen folder becomes the selected category's
			// folder, or the default download folder when none is selected, which changes later
			// ResolveSavePath results.
			if (!mainForm.GetSessionState().Paths.RememberCategoryFolders)
			{
				return;
			}
			Category category = GetSelectedCategory();
			string folder = LabelText.BeforeLast(dialog.FileName, System.IO.Path.DirectorySeparatorChar);
			if (category != null)
			{
				category.Folder = folder;
			}
			else
			{
				mainForm.GetSessionState().Paths.DownloadFolder = folder;
			}
		}
		private void OnQueue(object sender, System.EventArgs e)
		{
			// Set before OnSubmit so the queued flag is saved with the item.
			item.Queued = true;
			OnSubmit(null, null);
		}

		/// <summary>
		/// Defaults to proceeding; the loader thread writes Proceed from PrepareItem's result.
		/// </summary>
		public class ProxySettings
		{
			public bool Proceed = true;
			public ProxySettings()
			{
			}
		}

		/// <summary>
		/// Chosen by ParsePathMode from the URL; BuildFileName names Remote items from their
		/// description and Local ones from the URL.
		/// </summary>
		public enum PathMode : byte
		{
			Local = 0,
			Remote = 1,
		}
	}
}
