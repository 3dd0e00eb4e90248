/*
 * Edits one site entry in a modal dialog. The constructor copies the entry's name, user name,
 * password and path into the controls. The no-proxy radio button decides whether the path box and
 * its browse button are enabled. OK first checks that the site text parses as a Uri, then writes
 * the controls back into the entry (creating one if none was passed) and closes. GetSettings
 * returns that entry afterwards, and Cancel closes without touching it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Ui
{
	public partial class LoginForm : System.Windows.Forms.Form
	{
		public const string InvalidSiteMessage = @"The site is invalid.";
		private System.Windows.Forms.Label lblSite;
		private System.Windows.Forms.Label lblAuthenticationName;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtSite;
		private System.Windows.Forms.GroupBox grpAuthentication;
		private System.Windows.Forms.TextBox txtAuthenticationName;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.GroupBox grpProxy;
		private System.Windows.Forms.RadioButton rbNoProxy;
		private System.Windows.Forms.RadioButton rbUseProxy;
		private System.Windows.Forms.TextBox txtProxyAddress;
		private System.Windows.Forms.Button btnProxy;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// The entry being edited. It is null until OK succeeds when the dialog was opened for a
		/// new site, and LoadSite, OnOkClick and GetSettings all share it.
		/// </summary>
		private EntryList.Entry site;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LoginForm(EntryList.Entry entry)
		{
			site = entry;

			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			ActiveControl = txtSite;

			LoadSite();
			// LoadSite fires CheckedChanged only if it actually changes rbNoProxy, and with no
			// entry or an already-checked button nothing fires, so the enabled state is synced
			// explicitly here.
			OnProxyModeChanged(null,null);
		}

		private void LoadSite()
		{
			if(site != null)
			{
				this.txtSite.Text = site.Name;
				txtAuthenticationName.Text = site.UserName;
				txtPassword.Text = site.Password;
				if(site.Path != null)
				{
					// A path equal to this decoded value is treated as no proxy, the same as a
					// null path.
					if(site.Path == DownloadItem.DecodeString(1853195566, 3))
						rbNoProxy.Checked = true;
					else
					{
						rbUseProxy.Checked = true;
						txtProxyAddress.Text = site.Path;
					}
				}
				else
				{
					rbNoProxy.Checked = true;
				}
			}
		}

		/// <summary>
		/// Gives null if the dialog was opened without an entry and closed without a successful OK,
		/// and gives the unchanged entry after Cancel.
		/// </summary>
		public EntryList.Entry GetSettings()
		{
			return site;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblSite = new System.Windows.Forms.Label();
			this.txtSite = new System.Windows.Forms.TextBox();
			this.grpAuthentication = new System.Windows.Forms.GroupBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtAuthenticationName = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.lblAuthenticationName = new System.Windows.Forms.Label();
			this.grpProxy = new System.Windows.Forms.GroupBox();
			this.btnProxy = new System.Windows.Forms.Button();
			this.txtProxyAddress = new System.Windows.Forms.TextBox();
			this.rbUseProxy = new System.Windows.Forms.RadioButton();
			this.rbNoProxy = new System.Windows.Forms.RadioButton();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpAuthentication.SuspendLayout();
			this.grpProxy.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSite
			// 
			this.lblSite.Location = new System.Drawing.Point(10, 10);
			this.lblSite.Name = ResourceLookup.DecodeString(1731759890, 4);
			this.lblSite.Size = new System.Drawing.Size(100, 15);
			this.lblSite.TabIndex = 0;
			this.lblSite.Text = CollectionTools.DecodeString(2003249051, 5);
			this.lblSite.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSite
			// 
			this.txtSite.Location = new System.Drawing.Point(10, 25);
			this.txtSite.Name = DownloadItem.DecodeString(1853197344, 0);
			this.txtSite.Size = new System.Drawing.Size(275, 20);
			this.txtSite.TabIndex = 1;
			this.txtSite.Text = DownloadItem.DecodeString(1853195561, 4);
			// 
			// grpAuthentication
			// 
			this.grpAuthentication.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.txtPassword,
																			  this.txtAuthenticationName,
																			  this.lblPassword,
																			  this.lblAuthenticationName});
			this.grpAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpAuthentication.Location = new System.Drawing.Point(10, 55);
			this.grpAuthentication.Name = ResourceLookup.DecodeString(1731757856, 4);
			this.grpAuthentication.Size = new System.Drawing.Size(275, 70);
			this.grpAuthentication.TabIndex = 2;
			this.grpAuthentication.TabStop = false;
			this.grpAuthentication.Text = ResourceLookup.DecodeString(1731757913, 5);
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(142, 35);
			this.txtPassword.Name = TextFormatter.DecodeString(612960712, 7);
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(122, 20);
			this.txtPassword.TabIndex = 3;
			this.txtPassword.Text = DownloadItem.DecodeString(1853195557, 8);
			// 
			// txtAuthenticationName
			// 
			this.txtAuthenticationName.Location = new System.Drawing.Point(10, 35);
			this.txtAuthenticationName.Name = AppStrings.DecodeString(1202916614, 0);
			this.txtAuthenticationName.Size = new System.Drawing.Size(122, 20);
			this.txtAuthenticationName.TabIndex = 2;
			this.txtAuthenticationName.Text = DownloadItem.DecodeString(1853195566, 3);
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(142, 20);
			this.lblPassword.Name = DownloadItem.DecodeString(1853195562, 8);
			this.lblPassword.Size = new System.Drawing.Size(122, 15);
			this.lblPassword.TabIndex = 1;
			this.lblPassword.Text = AppStrings.DecodeString(1202914840, 4);
			this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblAuthenticationName
			// 
			this.lblAuthenticationName.Location = new System.Drawing.Point(10, 20);
			this.lblAuthenticationName.Name = StringTable.DecodeString(1456255465, 2);
			this.lblAuthenticationName.Size = new System.Drawing.Size(122, 15);
			this.lblAuthenticationName.TabIndex = 0;
			this.lblAuthenticationName.Text = CollectionTools.DecodeString(2003249042, 4);
			this.lblAuthenticationName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpProxy
			// 
			this.grpProxy.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.btnProxy,
																			  this.txtProxyAddress,
																			  this.rbUseProxy,
																			  this.rbNoProxy});
			this.grpProxy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpProxy.Location = new System.Drawing.Point(10, 135);
			this.grpProxy.Name = DialogHelper.DecodeString(1789270988, 3);
			this.grpProxy.Size = new System.Drawing.Size(275, 95);
			this.grpProxy.TabIndex = 3;
			this.grpProxy.TabStop = false;
			this.grpProxy.Text = LabelText.DecodeString(966355256, 1);
			// 
			// btnProxy
			// 
			this.btnProxy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnProxy.Location = new System.Drawing.Point(190, 60);
			this.btnProxy.Name = DownloadItem.DecodeString(1853197367, 1);
			this.btnProxy.Size = new System.Drawing.Size(75, 20);
			this.btnProxy.TabIndex = 3;
			this.btnProxy.Text = DialogHelper.DecodeString(1789268007, 7);
			this.btnProxy.Click += new System.EventHandler(this.OnProxyButtonClick);
			// 
			// txtProxyAddress
			// 
			this.txtProxyAddress.Location = new System.Drawing.Point(25, 60);
			this.txtProxyAddress.Name = StringTable.DecodeString(1456257391, 8);
			this.txtProxyAddress.Size = new System.Drawing.Size(159, 20);
			this.txtProxyAddress.TabIndex = 2;
			this.txtProxyAddress.Text = DownloadItem.DecodeString(1853195563, 6);
			// 
			// rbUseProxy
			// 
			this.rbUseProxy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUseProxy.Location = new System.Drawing.Point(10, 40);
			this.rbUseProxy.Name = StringTable.DecodeString(1456257287, 6);
			this.rbUseProxy.Size = new System.Drawing.Size(250, 20);
			this.rbUseProxy.TabIndex = 1;
			this.rbUseProxy.Text = CollectionTools.DecodeString(2003249127, 5);
			// 
			// rbNoProxy
			// 
			this.rbNoProxy.Checked = true;
			this.rbNoProxy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbNoProxy.Location = new System.Drawing.Point(10, 20);
			this.rbNoProxy.Name = TextFormatter.DecodeString(612958370, 2);
			this.rbNoProxy.Size = new System.Drawing.Size(250, 20);
			this.rbNoProxy.TabIndex = 0;
			this.rbNoProxy.TabStop = true;
			this.rbNoProxy.Text = TextFormatter.DecodeString(612958401, 1);
			this.rbNoProxy.CheckedChanged += new System.EventHandler(this.OnProxyModeChanged);
			// 
			// btnOk
			// 
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(125, 245);
			this.btnOk.Name = ResourceLookup.DecodeString(1731759544, 7);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = ConnectionSettings2.DecodeString(1663503575, 4);
			this.btnOk.Click += new System.EventHandler(this.OnOkClick);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(210, 245);
			this.btnCancel.Name = DialogHelper.DecodeString(1789268934, 8);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = CollectionTools.DecodeString(2003251128, 5);
			this.btnCancel.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// LoginForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(294, 274);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnOk,
																		  this.grpProxy,
																		  this.grpAuthentication,
																		  this.txtSite,
																		  this.lblSite});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = DialogHelper.DecodeString(1789270953, 1);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = DialogHelper.DecodeString(1789270971, 6);
			this.grpAuthentication.ResumeLayout(false);
			this.grpProxy.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnProxyButtonClick(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// Browsing starts at the current text, and the chosen folder replaces it only when the
			// user confirms.
			dialog.SelectedPath = txtProxyAddress.Text;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				txtProxyAddress.Text = dialog.SelectedPath;
		}

		private void OnProxyModeChanged(object sender, System.EventArgs e)
		{
			// The path box and button are usable only while the no-proxy option is unchecked.
			this.txtProxyAddress.Enabled=!this.rbNoProxy.Checked;
			this.btnProxy.Enabled=!this.rbNoProxy.Checked;
		}

		private void OnOkClick(object sender, System.EventArgs e)
		{
			try
			{
				// The Uri is built only to validate the address; its constructor throws on a
				// malformed address.
				new Uri(txtSite.Text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this,AppStrings.DecodeString(1202916631, 7) + ex.Message,
					this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				// None keeps the form open so the user can correct the address.
				this.DialogResult=DialogResult.None;
				return;
			}

			// A null entry means a new site; it is created only when OK is pressed on a valid address.
			if(site==null)
				site = new EntryList.Entry(null,null,null,null);
			site.Name=this.txtSite.Text;
			site.UserName=txtAuthenticationName.Text;
			site.Password=this.txtPassword.Text;
			// Choosing no proxy stores null, which LoadSite reads back as no proxy.
			site.Path  = this.rbNoProxy.Checked ?  null : this.txtProxyAddress.Text;

			Close();
			this.DialogResult = DialogResult.OK;
		}

		private void OnCancelClick(object sender, System.EventArgs e)
		{
			Close();
			this.DialogResult=DialogResult.Cancel;
		}

		internal static void SetToolBarDropDownArrows(ToolBar toolBar, bool value, int key1, int key2)
		{
			toolBar.DropDownArrows = value;
		}
	}
}
