/*
 * Shows a registration dialog that takes an email and a key, checks them, sends them through
 * RegistrationClient and then restarts the application. The link button opens the purchase page
 * through FormActions, and Cancel closes the dialog. The small static methods at the end forward
 * to a single framework member each.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;

namespace App.Ui
{
    public class SettingsForm : Form
    {
        private Label emailLabel;
        private Label keyLabel;
        private TextBox emailTextBox;
        private TextBox keyTextBox;
        private TextBox statusTextBox;
        private Button linkButton;
        private Button okButton;
        private Button cancelButton;
        private Container components = null;

        public SettingsForm()
        {
            this.InitializeComponent();
            this.Text = TextFormatter.Combine(StringTable.DecodeString(1456256595, 3), MainForm.PlatformKind.Product.ToString(), ConnectionSettings2.DecodeString(1663502872, 5), 990, 960);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Labels sit at x=10 and text boxes at x=110, with the status box spanning both columns at
        /// y=70 and the buttons in one row at y=100. AcceptButton and CancelButton map Enter to OK
        /// and Esc to Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.emailLabel = new Label();
            this.keyLabel = new Label();
            this.emailTextBox = new TextBox();
            this.keyTextBox = new TextBox();
            this.statusTextBox = new TextBox();
            this.linkButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.emailLabel.Location = new Point(10, 10);
            this.emailLabel.Name = StringTable.DecodeString(1456255466, 1);
            this.emailLabel.Size = new Size(100, 20);
            this.emailLabel.TabIndex = 1;
            this.emailLabel.Text = CollectionTools.DecodeString(2003249627, 3);
            this.emailLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.keyLabel.Location = new Point(10, 40);
            this.keyLabel.Name = DownloadItem.DecodeString(1853195556, 6);
            this.keyLabel.Size = new Size(100, 20);
            this.keyLabel.TabIndex = 2;
            this.keyLabel.Text = DialogHelper.DecodeString(1789269396, 3);
            this.keyLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.emailTextBox.Location = new Point(110, 10);
            this.emailTextBox.Name = AppStrings.DecodeString(1202913896, 0);
            this.emailTextBox.Size = new Size(308, 20);
            this.emailTextBox.TabIndex = 4;
            this.emailTextBox.Text = DownloadItem.DecodeString(1853195562, 7);
            this.keyTextBox.Location = new Point(110, 40);
            this.keyTextBox.Name = LabelText.DecodeString(966354087, 5);
            this.keyTextBox.Size = new Size(308, 20);
            this.keyTextBox.TabIndex = 5;
            this.keyTextBox.Text = DownloadItem.DecodeString(1853195566, 3);
            ControlSizeHelper.SetAutoSize(this.statusTextBox, false, 208, 232);
            this.statusTextBox.Location = new Point(10, 70);
            this.statusTextBox.Name = LabelText.DecodeString(966354059, 1);
            this.statusTextBox.Size = new Size(408, 20);
            this.statusTextBox.TabIndex = 6;
            this.statusTextBox.Text = DownloadItem.DecodeString(1853195563, 6);
            this.statusTextBox.TextAlign = HorizontalAlignment.Center;
            this.linkButton.Location = new Point(10, 100);
            this.linkButton.Name = LabelText.DecodeString(966354078, 2);
            this.linkButton.Size = new Size(128, 23);
            this.linkButton.TabIndex = 7;
            this.linkButton.Text = StringTable.DecodeString(1456256413, 7);
            this.linkButton.Click += new EventHandler(this.OnLinkButtonClick);
            this.okButton.Location = new Point(259, 100);
            this.okButton.Name = StringTable.DecodeString(1456255475, 3);
            this.okButton.TabIndex = 8;
            this.okButton.Text = ConnectionSettings2.DecodeString(1663503568, 3);
            this.okButton.Click += new EventHandler(this.OnOkButtonClick);
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(344, 100);
            this.cancelButton.Name = DialogHelper.DecodeString(1789268941, 3);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = CollectionTools.DecodeString(2003251128, 5);
            this.cancelButton.Click += new EventHandler(this.OnCancelButtonClick);
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(431, 135);
            this.Controls.AddRange(new Control[8]
            {
                this.cancelButton,
                this.okButton,
                this.linkButton,
                this.statusTextBox,
                this.keyTextBox,
                this.emailTextBox,
                this.keyLabel,
                this.emailLabel
            });
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = AppStrings.DecodeString(1202914007, 8);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private void OnLinkButtonClick(object sender, EventArgs e)
        {
            FormActions.OpenPurchasePage();
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // Both inputs are cleaned first, so every check below runs on the cleaned text.
            string email = SocketWebResponse.CleanText(this.emailTextBox.Text, 648, 711);
            string key = SocketWebResponse.CleanText(this.keyTextBox.Text, 758, 697);
            // If either field equals its fixed comparison string, a message is shown and nothing
            // is sent.
            if (CharValidator.AreEqual(email, DownloadItem.DecodeString(1853195567, 2), 85, 19) || CharValidator.AreEqual(key, DownloadItem.DecodeString(1853195565, 0), 601, 543))
            {
                HttpSegmentDownloader.ShowMessage(AppStrings.DecodeString(1202914003, 1), 126, 123);
                return;
            }
            // This only tests that '@' and '.' each appear somewhere, so "a@b" is rejected while
            // "a.b@c" passes.
            if (email.IndexOf('@') == -1 || email.IndexOf('.') == -1)
            {
                HttpSegmentDownloader.ShowMessage(CollectionTools.DecodeString(2003249616, 6), 429, 424);
                return;
            }
            // The status text is set and the form refreshed before the blocking send, so the
            // message is drawn while it runs.
            this.statusTextBox.Text = CollectionTools.DecodeString(2003249418, 2);
            ControlUpdater.Refresh(this, 691, 761);
            try
            {
                // MainForm.ApplyConfig is handed over as both state-change callbacks.
                RegistrationClient client = new RegistrationClient(ToggleState.On, new RegistrationInfo(ResourceLookup.DecodeString(1731758730, 6), MainForm.PlatformKind.Product.ToString(), Application.ProductVersion, null, email, key, ShellHelpers.ComposeText()), new StateChangedHandler(MainForm.ApplyConfig), null, new StateChangedHandler(MainForm.ApplyConfig));
                client.Send(false);
                // Application.Exit does not end the process at once, so Process.Start still runs
                // and launches a fresh copy of the executable. Any exception in this block is
                // discarded, which leaves the dialog open.
                this.Close();
                Application.Exit();
                Process.Start(Application.ExecutablePath);
            }
            catch { }
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            ControlSetup.CloseForm(this, 565, 551);
        }

        internal static int IndexOfChar(string text, char value, int startIndex, int check1, int check2)
        {
            return text.IndexOf(value, startIndex);
        }

        internal static bool WaitForHandle(WaitHandle handle, int check1, int check2)
        {
            return handle.WaitOne();
        }

        internal static object GetControlTag(Control control, int check1, int check2)
        {
            return control.Tag;
        }

        internal static void AddMenuClick(MenuItem item, EventHandler handler, int check1, int check2)
        {
            item.Click += handler;
        }

        internal static void SetCryptoKey(SymmetricAlgorithm algorithm, byte[] key, int check1, int check2)
        {
            algorithm.Key = key;
        }
    }
}
