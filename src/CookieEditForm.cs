/*
 * A modal dialog edits one cookie entry, held as a struct copy. Construction builds the controls
 * and tooltips, then copies the entry's fields into the four text boxes. OK runs GetCookieError on
 * the raw box text. On failure a warning is shown and DialogResult is reset to None so the dialog
 * stays open. Otherwise the cleaned text is written back into the stored entry and the result
 * becomes OK, and the caller reads it through GetCookie.
 */
namespace App.Ui
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Resources;
	using System.Windows.Forms;
	
	public partial class CookieEditForm : Form
	{		
		public const string EmptyNameMessage = "A cookie name can not be empty.";
		
		public const string InvalidNameStartMessage = "The first character of a cookie name can not be the dollarsign($).";
		
		public const string InvalidNameCharsMessage = 
            "A cookie name can not contain any of these characters: equalsign(=), semicolon(;), comma(,), newline(\\n), return(\\r), tab(\\t).";

        public const string InvalidValueCharsMessage = "A cookie value can not contain any of these characters: semicolon(;), comma(,).";
		
		public const string EmptyDomainMessage = "A cookie domain can not be empty.";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The entry under edit; the caller's own copy is not changed, so edits reach it only
		/// through GetCookie.
		/// </summary>
		private CookieBundle.CookieEntry cookie;
		private GroupBox cookieGroupBox;
		private Label nameLabel;
		private Label valueLabel;
		private Label domainLabel;
		private Label pathLabel;
		private TextBox nameTextBox;
		private TextBox valueTextBox;
		private TextBox domainTextBox;
		private TextBox pathTextBox;
		private Button okButton;
		private Button cancelButton;
		private PictureBox iconPictureBox;

		public CookieEditForm()
		{
			this.InitializeForm();
			// Clears the designer's sample text from the boxes.
			this.LoadCookie();
            ControlStyler.ApplyFlatStyleToAll(this.Controls);
			System.GC.Collect();
		}

		/// <summary>
		/// The entry is stored after InitializeForm and before LoadCookie, because LoadCookie
		/// writes into text boxes that InitializeComponent creates.
		/// </summary>
		public CookieEditForm(CookieBundle.CookieEntry entry)
		{
			this.InitializeForm();
			this.cookie = entry;
			this.LoadCookie();
            ControlStyler.ApplyFlatStyleToAll(this.Controls);
			System.GC.Collect();
		}

        /// <summary>
        /// InitializeComponent must run first, because the tooltips attach to text boxes it
        /// creates.
        /// </summary>
        private void InitializeForm()
        {
            this.InitializeComponent();
            this.InitializeToolTips();
        }

        private void InitializeToolTips()
        {
            // The tooltip is not stored in a field, so it cannot be changed after the form is
            // built; it is kept in components, which Dispose releases.
            this.components = new System.ComponentModel.Container();
            ToolTip toolTip = new ToolTip(this.components);
            toolTip.SetToolTip(this.nameTextBox, "Email of user for where to use this cookie.");
            toolTip.SetToolTip(this.valueTextBox, "The path on the domain for which to use this cookie.");
            toolTip.SetToolTip(this.domainTextBox, "A value in days for how long to keep the cookie.");
            toolTip.SetToolTip(this.pathTextBox, "The value of the cookie.");
        }
		
        /// <summary>
        /// Protected, so a derived form can reload the boxes from the stored entry.
        /// </summary>
        protected void LoadCookie()
        {
            this.nameTextBox.Text = this.cookie.Name;
            this.valueTextBox.Text = this.cookie.Value;
            this.domainTextBox.Text = this.cookie.Domain;
            this.pathTextBox.Text = this.cookie.Path;
        }
		
        /// <summary>
        /// Returns the edited values only after OK passed validation; after Cancel it returns the
        /// entry as loaded.
        /// </summary>
        public CookieBundle.CookieEntry GetCookie()
        {
            return this.cookie;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true, as the standard dispose
            // pattern requires.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            ResourceManager resources = new ResourceManager(typeof(CookieEditForm));
			this.cookieGroupBox = new System.Windows.Forms.GroupBox();
			this.iconPictureBox = new System.Windows.Forms.PictureBox();
			this.pathTextBox = new System.Windows.Forms.TextBox();
			this.domainTextBox = new System.Windows.Forms.TextBox();
			this.valueTextBox = new System.Windows.Forms.TextBox();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.pathLabel = new System.Windows.Forms.Label();
			this.domainLabel = new System.Windows.Forms.Label();
			this.valueLabel = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
            this.cookieGroupBox.SuspendLayout();
            this.SuspendLayout();
            this.cookieGroupBox.Controls.AddRange(new System.Windows.Forms.Control[]
				{
                    this.iconPictureBox,
                    this.pathTextBox,
                    this.domainTextBox,
                    this.valueTextBox,
                    this.nameTextBox,
                    this.pathLabel,
                    this.domainLabel,
                    this.valueLabel,
                    this.nameLabel
				});
            this.cookieGroupBox.Location = new System.Drawing.Point(10, 5);
            this.cookieGroupBox.Name = "group";
            this.cookieGroupBox.Size = new System.Drawing.Size(360, 123);
            this.cookieGroupBox.TabIndex = 0;
            this.cookieGroupBox.TabStop = false;
            this.iconPictureBox.Image = new System.Drawing.Bitmap(32, 32);
            this.iconPictureBox.Location = new System.Drawing.Point(8, 20);
            this.iconPictureBox.Name = " = ";
            this.iconPictureBox.Size = new System.Drawing.Size(32, 32);
            this.iconPictureBox.TabIndex = 8;
            this.iconPictureBox.TabStop = false;
            this.pathTextBox.Location = new System.Drawing.Point(104, 86);
            this.pathTextBox.Name = "";
            this.pathTextBox.Size = new System.Drawing.Size(240, 20);
            this.pathTextBox.TabIndex = 7;
            this.pathTextBox.Text = "email";
            this.domainTextBox.Location = new System.Drawing.Point(104, 64);
            this.domainTextBox.Name = "path";
            this.domainTextBox.Size = new System.Drawing.Size(240, 20);
            this.domainTextBox.TabIndex = 6;
            this.domainTextBox.Text = "date";
            this.valueTextBox.Location = new System.Drawing.Point(104, 42);
            this.valueTextBox.Name = "value";
            this.valueTextBox.Size = new System.Drawing.Size(240, 20);
            this.valueTextBox.TabIndex = 5;
            this.valueTextBox.Text = "date";
            this.nameTextBox.Location = new System.Drawing.Point(104, 20);
            this.nameTextBox.Name = "user";
            this.nameTextBox.Size = new System.Drawing.Size(240, 20);
            this.nameTextBox.TabIndex = 4;
            this.nameTextBox.Text = "root";
            this.pathLabel.Location = new System.Drawing.Point(48, 88);
            this.pathLabel.Name = "email";
            this.pathLabel.Size = new System.Drawing.Size(32, 23);
            this.pathLabel.TabIndex = 3;
            this.pathLabel.Text = "path";
            this.domainLabel.Location = new System.Drawing.Point(48, 66);
            this.domainLabel.Name = "path";
            this.domainLabel.Size = new System.Drawing.Size(56, 23);
            this.domainLabel.TabIndex = 2;
            this.domainLabel.Text = "domain";
            this.valueLabel.Location = new System.Drawing.Point(48, 44);
            this.valueLabel.Name = "value";
            this.valueLabel.Size = new System.Drawing.Size(48, 23);
            this.valueLabel.TabIndex = 1;
            this.valueLabel.Text = "value";
            this.nameLabel.Location = new System.Drawing.Point(48, 22);
            this.nameLabel.Name = "jLabel1";
            this.nameLabel.Size = new System.Drawing.Size(48, 23);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "name";
            this.okButton.Location = new System.Drawing.Point(110, 136);
            this.okButton.Name = "ok";
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.OnOkClick);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(205, 136);
            this.cancelButton.Name = "cancel";
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
            base.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            base.CancelButton = this.cancelButton;
            base.ClientSize = new System.Drawing.Size(382, 166);
            this.Controls.AddRange(new System.Windows.Forms.Control[]
				{
                    this.cancelButton, 
                    this.okButton, 
                    this.cookieGroupBox
				});
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "CookieForm";
            base.ShowInTaskbar = false;
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cookie";
            this.cookieGroupBox.ResumeLayout(false);
            base.ResumeLayout(false);
        }
        #endregion
		
        /// <summary>
        /// The OK button has no DialogResult set in the designer, so this handler decides whether
        /// the dialog closes.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            // ValidateCookie has already shown the warning; None cancels the close so the user can
            // correct the input.
            if (!this.ValidateCookie())
            {
                base.DialogResult = DialogResult.None;
                return;
            }
            // Validation ran on the raw box text, while the stored fields take the CleanText
            // results.
            this.cookie.Name = SocketWebResponse.CleanText(this.nameTextBox.Text, 810, 869);
            this.cookie.Value = SocketWebResponse.CleanText(this.valueTextBox.Text, 258, 333);
            this.cookie.Path = SocketWebResponse.CleanText(this.pathTextBox.Text, 277, 346);
            this.cookie.Domain = SocketWebResponse.CleanText(this.domainTextBox.Text, 997, 938);
            // A non-empty path gains a leading slash, so "docs" becomes "/docs"; "/docs" and an
            // empty path are kept as they are.
            if (this.cookie.Path.Length > 0 && (this.cookie.Path[0] != '/'))
            {
                this.cookie.Path = '/' + this.cookie.Path;
            }
            base.DialogResult = DialogResult.OK;
		}
		
        /// <summary>
        /// Returns the message of the first rule the entry breaks, or null when it meets them all.
        /// </summary>
        public static string GetCookieError(string name, string value, string domain)
        {
            // Checks run in order and only the first failure is reported: for the name "$a=b" the
            // trimmed length is 4, so the next check returns the dollar-sign message rather than
            // the character message. Null arguments throw on Trim or IndexOfAny.
            if (name.Trim().Length == 0)
                return EmptyNameMessage;
            // The name is trimmed first, so " $x" is also rejected.
            if (name.Trim()[0] == '$')
                return InvalidNameStartMessage;
            // This check uses the untrimmed name: "a\n" passes both trimmed checks but fails here
            // on the newline.
            if (name.IndexOfAny(new char[] { '=', ';', ',', '\n', '\r', '\t' }) >= 0)
                return InvalidNameCharsMessage;
            // An empty value passes, and the path is never checked.
            if (value.IndexOfAny(new char[] { ';', ',' }) >= 0)
                return InvalidValueCharsMessage;
            // A domain of only whitespace counts as empty.
            if (domain.Trim().Length == 0)
                return EmptyDomainMessage;
            return null;
        }

        /// <summary>
        /// Shows the warning with this form as owner and its title as caption, and returns true
        /// only when no rule fails.
        /// </summary>
        private bool ValidateCookie()
        {
            string error = GetCookieError(this.nameTextBox.Text, this.valueTextBox.Text, this.domainTextBox.Text);
            if (error != null)
                MessageBox.Show(this, error, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return error == null;
        }

        /// <summary>
        /// The stored entry is left as loaded.
        /// </summary>
        private void OnCancelClick(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
        }

        internal static int ColumnWidth(ColumnHeader column, int key1, int key2)
        {
            return column.Width;
        }
    }
}
