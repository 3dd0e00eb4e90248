/*
 * A fixed-size WinForms dialog that shows one download item's properties and lets the user edit
 * its location, URL, referer, user agent, cookies and credentials. The constructor builds the
 * controls, then LoadItem fills them from the item. If the item carries a message, LoadItem also
 * shows it and grows the form, moving the bottom buttons down. OnOkClick copies the edited values
 * back into that same item object and asks the main form to refresh its counters. Closing any
 * other way leaves the item unchanged, because Browse and Cookies only change text boxes.
 */
namespace App.Ui
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class ExportDialog : Form
	{
		private PictureBox iconBox;
		private TextBox fileNameBox;
		private GroupBox topSeparator;
		private Label typeLabel;
		private TextBox typeBox;
		private Label statusLabel;
		private TextBox statusBox;
		private Label sizeLabel;
		private TextBox sizeBox;
		private GroupBox locationSeparator;
		private Label pathLabel;
		private Label urlLabel;
		private TextBox urlBox;
		private Label refererLabel;
		private Label userAgentLabel;
		private TextBox userAgentBox;
		private GroupBox loginSeparator;
		private Label loginLabel;
		private TextBox userNameBox;
		private Label passwordLabel;
		private TextBox passwordBox;
		private GroupBox timeSeparator;
		private Label startedLabel;
		private TextBox startedBox;
		private Label finishedLabel;
		private TextBox finishedBox;
		private Button openButton;
		private Button openFolderButton;
		private Button okButton;
		private Button cancelButton;
		private GroupBox buttonSeparator;
		private TextBox pathBox;
		private Button browseButton;
		private TextBox refererBox;
		private CheckBox credentialsCheckBox;
		private TextBox messageTextBox;
		/// <summary>
		/// The item being shown; OnOkClick edits this object in place, and GetItem returns it.
		/// </summary>
		private DownloadItem item;
		private Label cookiesLabel;
		private TextBox cookiesBox;
		private Button cookiesButton;
		/// <summary>
		/// Used only after OK, to refresh counters once the item has been updated.
		/// </summary>
		private MainForm mainForm;
		private System.ComponentModel.Container components = null;

		public ExportDialog(DownloadItem item, MainForm mainForm)
		{
			this.item = item;
			this.mainForm = mainForm;
			this.InitializeComponent();
			// InitializeComponent sets CenterParent; when no owner is set, the dialog centers on
			// the screen instead.
			if (this.Owner == null)
			{
				this.StartPosition = FormStartPosition.CenterScreen;
			}
			// Must run after InitializeComponent, because it writes into the controls created
			// there.
			this.LoadItem(item);
			this.Icon = MainForm.AppIcon;
			// AcceptButton is the OK button, so it gets the initial focus.
			base.ActiveControl = (Control)this.AcceptButton;
			GC.Collect();
		}

		/// <summary>
		/// A null item leaves every control with its designer text. A failing icon lookup is
		/// ignored, which leaves the icon box empty.
		/// </summary>
		public void LoadItem(DownloadItem item)
		{
			int oldTop = default(int), newTop = default(int);

			if (item == null)
				return ;

			try 
			{

				this.iconBox.Image = ShellIcons.GetFileIconBitmap(item.FilePath, false);

			}
			catch (Exception)
			{
			}
			this.fileNameBox.Text = item.FileName;
			this.urlBox.Text = item.Url;
			this.pathBox.Text = item.FilePath;
			this.refererBox.Text = item.Referer;
			this.statusBox.Text = item.Status.ToString() + AppStrings.DecodeString(1202913679, 1)
				+ (item.GetStatusDetail() == DownloadItem.DecodeString(1853195567, 2)
					? DownloadItem.DecodeString(1853195565, 0)
					: DialogHelper.DecodeString(1789269060, 2) + item.GetStatusDetail() + CollectionTools.DecodeString(2003249702, 0));
			// A TotalBytes of -1 marks an unknown size, so a fixed suffix is appended instead of
			// the byte count.
			this.sizeBox.Text = item.GetSizeText()
				+ (item.TotalBytes == -1L
					? DownloadItem.DecodeString(1853195563, 6)
					: string.Concat(DownloadItem.DecodeString(1853195064, 5), item.TotalBytes, AppStrings.DecodeString(1202913691, 2)));
			this.typeBox.Text = ShellIcons.GetFileTypeName(item.FilePath);
			this.startedBox.Text = item.GetStartedText();
			this.finishedBox.Text = item.GetFinishedText();
			this.userNameBox.Text = item.UserName;
			this.passwordBox.Text = item.Password;
			
			this.userAgentBox.Text = item.UserAgent;
			this.cookiesBox.Text = item.Cookies;

			this.credentialsCheckBox.Checked = item.UseCredentials;
			// Called directly because setting Checked to its current value raises no
			// CheckedChanged, so the read-only state could otherwise fall out of sync.
			this.OnCredentialsCheckedChanged(null,null);
			
			// Open is enabled only for completed items.
			this.openButton.Enabled = item.State == DownloadItem.ItemState.Completed;

			this.messageTextBox.Hide();
			// The message box stays hidden unless the message is non-null and differs from one
			// specific string.
			if (item.Message != null)
				if (item.Message != DownloadItem.DecodeString(1853195564, 1))
				{
					this.messageTextBox.Show();
					this.messageTextBox.Text = TextFormatter.DecodeString(612962293, 2) + item.Message;
					// Fills the client width with equal side margins less 5 pixels; with a width
					// of 444 and X of 10, that is 444 - 20 - 5 = 419.
					this.messageTextBox.Width = this.ClientSize.Width - this.messageTextBox.Location.X * 2 - 5;
					// The width is set first so that the line count from the native control
					// includes wrapped lines.
					int lineCount = ShellHelpers.GetLineCount(this.messageTextBox.Handle);
					// Line height is truncated to whole pixels; a font size of 8.25 gives 13, so 3
					// lines give a height of 39.
					this.messageTextBox.Height = (int)(this.messageTextBox.Font.Size + 5f) * lineCount;
					oldTop = this.cancelButton.Location.Y;
					// The buttons go 15 pixels below the message and the form grows by the same
					// shift; a message at 406 with height 39 gives 460, so the form grows 460 -
					// 407 = 53.
					newTop = this.messageTextBox.Location.Y + this.messageTextBox.Size.Height + 15;
					this.cancelButton.Location = new Point(this.cancelButton.Location.X, newTop);
					this.okButton.Location = new Point(this.okButton.Location.X, newTop);
					this.openButton.Location = new Point(this.openButton.Location.X, newTop);
					this.openFolderButton.Location = new Point(this.openFolderButton.Location.X, newTop);
					this.Height += newTop - oldTop;
				}
		}

		public DownloadItem GetItem()
		{
			return item;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.iconBox = new System.Windows.Forms.PictureBox();
			this.fileNameBox = new System.Windows.Forms.TextBox();
			this.topSeparator = new System.Windows.Forms.GroupBox();
			this.typeLabel = new System.Windows.Forms.Label();
			this.typeBox = new System.Windows.Forms.TextBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.statusBox = new System.Windows.Forms.TextBox();
			this.sizeLabel = new System.Windows.Forms.Label();
			this.sizeBox = new System.Windows.Forms.TextBox();
			this.locationSeparator = new System.Windows.Forms.GroupBox();
			this.pathLabel = new System.Windows.Forms.Label();
			this.pathBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.urlLabel = new System.Windows.Forms.Label();
			this.urlBox = new System.Windows.Forms.TextBox();
			this.refererLabel = new System.Windows.Forms.Label();
			this.refererBox = new System.Windows.Forms.TextBox();
			this.userAgentLabel = new System.Windows.Forms.Label();
			this.userAgentBox = new System.Windows.Forms.TextBox();
			this.loginSeparator = new System.Windows.Forms.GroupBox();
			this.credentialsCheckBox = new System.Windows.Forms.CheckBox();
			this.loginLabel = new System.Windows.Forms.Label();
			this.userNameBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordBox = new System.Windows.Forms.TextBox();
			this.timeSeparator = new System.Windows.Forms.GroupBox();
			this.startedLabel = new System.Windows.Forms.Label();
			this.startedBox = new System.Windows.Forms.TextBox();
			this.finishedLabel = new System.Windows.Forms.Label();
			this.finishedBox = new System.Windows.Forms.TextBox();
			this.openButton = new System.Windows.Forms.Button();
			this.openFolderButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.buttonSeparator = new System.Windows.Forms.GroupBox();
			this.messageTextBox = new System.Windows.Forms.TextBox();
			this.cookiesLabel = new System.Windows.Forms.Label();
			this.cookiesBox = new System.Windows.Forms.TextBox();
			this.cookiesButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// iconBox
			// 
			this.iconBox.Location = new System.Drawing.Point(10, 10);
			this.iconBox.Name = DialogHelper.DecodeString(1789268753, 8);
			this.iconBox.Size = new System.Drawing.Size(32, 32);
			this.iconBox.TabIndex = 0;
			this.iconBox.TabStop = false;
			// 
			// fileNameBox
			// 
			this.fileNameBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.fileNameBox.Location = new System.Drawing.Point(88, 16);
			this.fileNameBox.Name = CollectionTools.DecodeString(2003249719, 6);
			this.fileNameBox.ReadOnly = true;
			this.fileNameBox.Size = new System.Drawing.Size(347, 13);
			this.fileNameBox.TabIndex = 1;
			this.fileNameBox.Text = DownloadItem.DecodeString(1853195560, 5);
			// 
			// topSeparator
			// 
			this.topSeparator.Location = new System.Drawing.Point(10, 52);
			this.topSeparator.Name = CollectionTools.DecodeString(2003251154, 6);
			this.topSeparator.Size = new System.Drawing.Size(425, 2);
			this.topSeparator.TabIndex = 2;
			this.topSeparator.TabStop = false;
			// 
			// typeLabel
			// 
			this.typeLabel.Location = new System.Drawing.Point(10, 64);
			this.typeLabel.Name = ResourceLookup.DecodeString(1731759891, 5);
			this.typeLabel.Size = new System.Drawing.Size(76, 13);
			this.typeLabel.TabIndex = 3;
			this.typeLabel.Text = DownloadItem.DecodeString(1853195064, 8);
			// 
			// typeBox
			// 
			this.typeBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.typeBox.Location = new System.Drawing.Point(88, 64);
			this.typeBox.Name = DialogHelper.DecodeString(1789269080, 2);
			this.typeBox.ReadOnly = true;
			this.typeBox.Size = new System.Drawing.Size(347, 13);
			this.typeBox.TabIndex = 4;
			this.typeBox.Text = DownloadItem.DecodeString(1853195561, 4);
			// 
			// statusLabel
			// 
			this.statusLabel.Location = new System.Drawing.Point(10, 87);
			this.statusLabel.Name = StringTable.DecodeString(1456255470, 5);
			this.statusLabel.Size = new System.Drawing.Size(76, 13);
			this.statusLabel.TabIndex = 5;
			this.statusLabel.Text = TextFormatter.DecodeString(612961637, 2);
			// 
			// statusBox
			// 
			this.statusBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.statusBox.Location = new System.Drawing.Point(88, 87);
			this.statusBox.Name = TextFormatter.DecodeString(612961601, 7);
			this.statusBox.ReadOnly = true;
			this.statusBox.Size = new System.Drawing.Size(347, 13);
			this.statusBox.TabIndex = 6;
			this.statusBox.Text = DownloadItem.DecodeString(1853195565, 0);
			// 
			// sizeLabel
			// 
			this.sizeLabel.Location = new System.Drawing.Point(10, 110);
			this.sizeLabel.Name = DownloadItem.DecodeString(1853195555, 1);
			this.sizeLabel.Size = new System.Drawing.Size(76, 13);
			this.sizeLabel.TabIndex = 7;
			this.sizeLabel.Text = DialogHelper.DecodeString(1789269033, 5);
			// 
			// sizeBox
			// 
			this.sizeBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.sizeBox.Location = new System.Drawing.Point(88, 110);
			this.sizeBox.Name = ResourceLookup.DecodeString(1731758676, 8);
			this.sizeBox.ReadOnly = true;
			this.sizeBox.Size = new System.Drawing.Size(347, 13);
			this.sizeBox.TabIndex = 8;
			this.sizeBox.Text = DownloadItem.DecodeString(1853195560, 5);
			// 
			// locationSeparator
			// 
			this.locationSeparator.Location = new System.Drawing.Point(10, 133);
			this.locationSeparator.Name = StringTable.DecodeString(1456255258, 8);
			this.locationSeparator.Size = new System.Drawing.Size(425, 2);
			this.locationSeparator.TabIndex = 9;
			this.locationSeparator.TabStop = false;
			// 
			// pathLabel
			// 
			this.pathLabel.Location = new System.Drawing.Point(10, 145);
			this.pathLabel.Name = DialogHelper.DecodeString(1789268961, 8);
			this.pathLabel.Size = new System.Drawing.Size(76, 20);
			this.pathLabel.TabIndex = 10;
			this.pathLabel.Text = DownloadItem.DecodeString(1853195078, 6);
			this.pathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pathBox
			// 
			this.pathBox.Location = new System.Drawing.Point(88, 145);
			this.pathBox.Name = LabelText.DecodeString(966356164, 5);
			this.pathBox.ReadOnly = true;
			this.pathBox.Size = new System.Drawing.Size(278, 20);
			this.pathBox.TabIndex = 11;
			this.pathBox.Text = DownloadItem.DecodeString(1853195563, 6);
			// 
			// browseButton
			// 
			this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseButton.Location = new System.Drawing.Point(371, 145);
			this.browseButton.Name = ConnectionSettings2.DecodeString(1663503559, 4);
			this.browseButton.Size = new System.Drawing.Size(64, 20);
			this.browseButton.TabIndex = 12;
			this.browseButton.Text = LabelText.DecodeString(966356013, 0);
			this.browseButton.Click += new System.EventHandler(this.OnBrowseClick);
			// 
			// urlLabel
			// 
			this.urlLabel.Location = new System.Drawing.Point(10, 175);
			this.urlLabel.Name = ResourceLookup.DecodeString(1731759901, 4);
			this.urlLabel.Size = new System.Drawing.Size(76, 20);
			this.urlLabel.TabIndex = 13;
			this.urlLabel.Text = TextFormatter.DecodeString(612961649, 0);
			this.urlLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// urlBox
			// 
			this.urlBox.Location = new System.Drawing.Point(88, 175);
			this.urlBox.Name = DialogHelper.DecodeString(1789268967, 5);
			this.urlBox.Size = new System.Drawing.Size(347, 20);
			this.urlBox.TabIndex = 14;
			this.urlBox.Text = DownloadItem.DecodeString(1853195560, 5);
			// 
			// refererLabel
			// 
			this.refererLabel.Location = new System.Drawing.Point(10, 205);
			this.refererLabel.Name = StringTable.DecodeString(1456255457, 3);
			this.refererLabel.Size = new System.Drawing.Size(76, 20);
			this.refererLabel.TabIndex = 15;
			this.refererLabel.Text = DownloadItem.DecodeString(1853195092, 5);
			this.refererLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// refererBox
			// 
			this.refererBox.Location = new System.Drawing.Point(88, 205);
			this.refererBox.Name = DialogHelper.DecodeString(1789268799, 8);
			this.refererBox.Size = new System.Drawing.Size(347, 20);
			this.refererBox.TabIndex = 16;
			this.refererBox.Text = DownloadItem.DecodeString(1853195561, 4);
			// 
			// userAgentLabel
			// 
			this.userAgentLabel.Location = new System.Drawing.Point(10, 277);
			this.userAgentLabel.Name = DownloadItem.DecodeString(1853195544, 6);
			this.userAgentLabel.Size = new System.Drawing.Size(76, 20);
			this.userAgentLabel.TabIndex = 17;
			this.userAgentLabel.Text = ConnectionSettings2.DecodeString(1663503574, 2);
			this.userAgentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// userAgentBox
			// 
			this.userAgentBox.Location = new System.Drawing.Point(88, 277);
			this.userAgentBox.Name = TextFormatter.DecodeString(612960702, 0);
			this.userAgentBox.Size = new System.Drawing.Size(347, 20);
			this.userAgentBox.TabIndex = 20;
			this.userAgentBox.Text = DownloadItem.DecodeString(1853195564, 1);
			// 
			// loginSeparator
			// 
			this.loginSeparator.Location = new System.Drawing.Point(10, 235);
			this.loginSeparator.Name = TextFormatter.DecodeString(612962049, 8);
			this.loginSeparator.Size = new System.Drawing.Size(425, 2);
			this.loginSeparator.TabIndex = 19;
			this.loginSeparator.TabStop = false;
			// 
			// credentialsCheckBox
			// 
			this.credentialsCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.credentialsCheckBox.Location = new System.Drawing.Point(88, 247);
			this.credentialsCheckBox.Name = ConnectionSettings2.DecodeString(1663502596, 8);
			this.credentialsCheckBox.Size = new System.Drawing.Size(60, 20);
			this.credentialsCheckBox.TabIndex = 17;
			this.credentialsCheckBox.Text = CollectionTools.DecodeString(2003249679, 8);
			this.credentialsCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.credentialsCheckBox.CheckedChanged += new System.EventHandler(this.OnCredentialsCheckedChanged);
			// 
			// loginLabel
			// 
			this.loginLabel.Location = new System.Drawing.Point(10, 247);
			this.loginLabel.Name = CollectionTools.DecodeString(2003251107, 8);
			this.loginLabel.Size = new System.Drawing.Size(76, 20);
			this.loginLabel.TabIndex = 21;
			this.loginLabel.Text = DialogHelper.DecodeString(1789268780, 7);
			this.loginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// userNameBox
			// 
			this.userNameBox.Location = new System.Drawing.Point(160, 247);
			this.userNameBox.Name = CollectionTools.DecodeString(2003251167, 4);
			this.userNameBox.TabIndex = 18;
			this.userNameBox.Text = DownloadItem.DecodeString(1853195567, 2);
			// 
			// passwordLabel
			// 
			this.passwordLabel.Location = new System.Drawing.Point(269, 247);
			this.passwordLabel.Name = ConnectionSettings2.DecodeString(1663503570, 8);
			this.passwordLabel.Size = new System.Drawing.Size(64, 20);
			this.passwordLabel.TabIndex = 23;
			this.passwordLabel.Text = AppStrings.DecodeString(1202914843, 7);
			this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// passwordBox
			// 
			this.passwordBox.Location = new System.Drawing.Point(335, 247);
			this.passwordBox.Name = TextFormatter.DecodeString(612960719, 0);
			this.passwordBox.PasswordChar = '*';
			this.passwordBox.TabIndex = 19;
			this.passwordBox.Text = DownloadItem.DecodeString(1853195565, 0);
			// 
			// timeSeparator
			// 
			this.timeSeparator.Location = new System.Drawing.Point(10, 337);
			this.timeSeparator.Name = StringTable.DecodeString(1456256850, 0);
			this.timeSeparator.Size = new System.Drawing.Size(425, 2);
			this.timeSeparator.TabIndex = 25;
			this.timeSeparator.TabStop = false;
			// 
			// startedLabel
			// 
			this.startedLabel.Location = new System.Drawing.Point(10, 349);
			this.startedLabel.Name = TextFormatter.DecodeString(612960689, 5);
			this.startedLabel.Size = new System.Drawing.Size(76, 13);
			this.startedLabel.TabIndex = 26;
			this.startedLabel.Text = StringTable.DecodeString(1456256862, 0);
			// 
			// startedBox
			// 
			this.startedBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.startedBox.Location = new System.Drawing.Point(88, 349);
			this.startedBox.Name = CollectionTools.DecodeString(2003249693, 3);
			this.startedBox.ReadOnly = true;
			this.startedBox.Size = new System.Drawing.Size(347, 13);
			this.startedBox.TabIndex = 27;
			this.startedBox.Text = DownloadItem.DecodeString(1853195563, 6);
			// 
			// finishedLabel
			// 
			this.finishedLabel.Location = new System.Drawing.Point(10, 372);
			this.finishedLabel.Name = DownloadItem.DecodeString(1853195119, 3);
			this.finishedLabel.Size = new System.Drawing.Size(76, 13);
			this.finishedLabel.TabIndex = 28;
			this.finishedLabel.Text = LabelText.DecodeString(966355939, 8);
			// 
			// finishedBox
			// 
			this.finishedBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.finishedBox.Location = new System.Drawing.Point(88, 372);
			this.finishedBox.Name = ConnectionSettings2.DecodeString(1663502640, 4);
			this.finishedBox.ReadOnly = true;
			this.finishedBox.Size = new System.Drawing.Size(347, 13);
			this.finishedBox.TabIndex = 29;
			this.finishedBox.Text = DownloadItem.DecodeString(1853195560, 5);
			// 
			// openButton
			// 
			this.openButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.openButton.Location = new System.Drawing.Point(110, 407);
			this.openButton.Name = AppStrings.DecodeString(1202915326, 3);
			this.openButton.TabIndex = 31;
			this.openButton.Text = ConnectionSettings2.DecodeString(1663502815, 6);
			this.openButton.Click += new System.EventHandler(this.OnOpenClick);
			// 
			// openFolderButton
			// 
			this.openFolderButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.openFolderButton.Location = new System.Drawing.Point(190, 407);
			this.openFolderButton.Name = DownloadItem.DecodeString(1853194730, 0);
			this.openFolderButton.TabIndex = 32;
			this.openFolderButton.Text = ResourceLookup.DecodeString(1731759606, 5);
			this.openFolderButton.Click += new System.EventHandler(this.OnOpenFolderClick);
			// 
			// okButton
			// 
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(280, 407);
			this.okButton.Name = StringTable.DecodeString(1456255480, 8);
			this.okButton.TabIndex = 33;
			this.okButton.Text = ConnectionSettings2.DecodeString(1663503569, 2);
			this.okButton.Click += new System.EventHandler(this.OnOkClick);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(360, 407);
			this.cancelButton.Name = DialogHelper.DecodeString(1789268937, 7);
			this.cancelButton.TabIndex = 34;
			this.cancelButton.Text = CollectionTools.DecodeString(2003251130, 7);
			this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// buttonSeparator
			// 
			this.buttonSeparator.Location = new System.Drawing.Point(10, 395);
			this.buttonSeparator.Name = ResourceLookup.DecodeString(1731758664, 6);
			this.buttonSeparator.Size = new System.Drawing.Size(425, 2);
			this.buttonSeparator.TabIndex = 35;
			this.buttonSeparator.TabStop = false;
			// 
			// messageTextBox
			// 
			this.messageTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.messageTextBox.Location = new System.Drawing.Point(10, 406);
			this.messageTextBox.Multiline = true;
			this.messageTextBox.Name = ResourceLookup.DecodeString(1731758709, 7);
			this.messageTextBox.ReadOnly = true;
			this.messageTextBox.Size = new System.Drawing.Size(8, 13);
			this.messageTextBox.TabIndex = 30;
			this.messageTextBox.Text = DownloadItem.DecodeString(1853195564, 1);
			// 
			// cookiesLabel
			// 
			this.cookiesLabel.Location = new System.Drawing.Point(10, 307);
			this.cookiesLabel.Name = ResourceLookup.DecodeString(1731758699, 7);
			this.cookiesLabel.Size = new System.Drawing.Size(76, 20);
			this.cookiesLabel.TabIndex = 36;
			this.cookiesLabel.Text = AppStrings.DecodeString(1202914370, 0);
			this.cookiesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cookiesBox
			// 
			this.cookiesBox.Location = new System.Drawing.Point(88, 307);
			this.cookiesBox.Name = StringTable.DecodeString(1456255417, 3);
			this.cookiesBox.Size = new System.Drawing.Size(278, 20);
			this.cookiesBox.TabIndex = 21;
			this.cookiesBox.Text = DownloadItem.DecodeString(1853195565, 0);
			// 
			// cookiesButton
			// 
			this.cookiesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cookiesButton.Location = new System.Drawing.Point(371, 307);
			this.cookiesButton.Name = StringTable.DecodeString(1456255393, 6);
			this.cookiesButton.Size = new System.Drawing.Size(64, 20);
			this.cookiesButton.TabIndex = 22;
			this.cookiesButton.Text = DialogHelper.DecodeString(1789268851, 8);
			this.cookiesButton.Click += new System.EventHandler(this.OnCookiesClick);
			// 
			// ExportDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(444, 437);
			this.Controls.AddRange(new System.Windows.Forms.Control[]{
																		 this.cookiesButton,
																		 this.cookiesBox,
																		 this.cookiesLabel,
																		 this.messageTextBox,
																		 this.buttonSeparator,
																		 this.cancelButton,
																		 this.okButton,
																		 this.openFolderButton,
																		 this.openButton,
																		 this.finishedBox,
																		 this.finishedLabel,
																		 this.startedBox,
																		 this.startedLabel,
																		 this.timeSeparator,
																		 this.passwordBox,
																		 this.passwordLabel,
																		 this.userNameBox,
																		 this.loginLabel,
																		 this.credentialsCheckBox,
																		 this.loginSeparator,
																		 this.userAgentBox,
																		 this.userAgentLabel,
																		 this.refererBox,
																		 this.refererLabel,
																		 this.urlBox,
																		 this.urlLabel,
																		 this.browseButton,
																		 this.pathBox,
																		 this.pathLabel,
																		 this.locationSeparator,
																		 this.sizeBox,
																		 this.sizeLabel,
																		 this.statusBox,
																		 this.statusLabel,
																		 this.typeBox,
																		 this.typeLabel,
																		 this.topSeparator,
																		 this.fileNameBox,
																		 this.iconBox});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = DialogHelper.DecodeString(1789269036, 8);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ConnectionSettings2.DecodeString(1663502808, 8);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Unchecking only makes the fields read-only; their text is kept.
		/// </summary>
		private void OnCredentialsCheckedChanged(object sender,System.EventArgs e)
		{
			this.userNameBox.ReadOnly = !this.credentialsCheckBox.Checked;
			this.passwordBox.ReadOnly = !this.credentialsCheckBox.Checked;
		}

		private void OnBrowseClick(object sender,System.EventArgs e)
		{
			System.Windows.Forms.SaveFileDialog dialog = default(System.Windows.Forms.SaveFileDialog);

			dialog = ConnectionForm.CreateSaveDialog(item);
			DownloadPresenter.SetDialogPath(dialog,this.pathBox.Text,768,787);
			DownloadPresenter.SetDialogPath(dialog,this.fileNameBox.Text,445,431);
			if(System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(this))
			{
				this.pathBox.Text = dialog.FileName;
				// The file name is kept as the part of the chosen path after the last separator,
				// so name and path stay consistent.
				this.fileNameBox.Text = LabelText.GetLastSegment(dialog.FileName,System.IO.Path.DirectorySeparatorChar);
			}
			// Disposed whether or not the user accepted.
			dialog.Dispose();
		}

		private void OnOpenClick(object sender,System.EventArgs e)
		{
			FileCommands.OpenFile(item.FilePath);
		}

		private void OnOpenFolderClick(object sender,System.EventArgs e)
		{
			FileCommands.OpenContainingFolder(this,item.FilePath);
		}

		private void OnCancelClick(object sender,System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// The user agent and cookies are stored as null when their box equals a specific string.
		/// The user name and password are overwritten only while the checkbox is ticked, so
		/// otherwise the item keeps its previous values.
		/// </summary>
		private void OnOkClick(object sender,System.EventArgs e)
		{
			item.FilePath=this.pathBox.Text;
			item.FileName=this.fileNameBox.Text;

			item.Url=this.urlBox.Text;
			item.Referer=this.refererBox.Text;

			item.UserAgent = this.userAgentBox.Text == DownloadItem.DecodeString(1853195564, 1) ? null : this.userAgentBox.Text;
			item.Cookies = this.cookiesBox.Text == DownloadItem.DecodeString(1853195561, 4) ? null : this.cookiesBox.Text;

			item.UseCredentials = this.credentialsCheckBox.Checked;
			if (this.credentialsCheckBox.Checked)
			{
				item.UserName=this.userNameBox.Text;
				item.Password=this.passwordBox.Text;
			}
			// Setting DialogResult closes the modal dialog; the counters are refreshed after the
			// item holds its new values.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mainForm.RefreshCounters();
		}

		private void OnCookiesClick(object sender,System.EventArgs e)
		{
			// When the picker returns null, the current cookie text is kept.
			this.cookiesBox.Text = CookiePicker.PickCookies(item.Url,MainForm.CookieJar,true,this) ?? this.cookiesBox.Text;
		}
	}
}
