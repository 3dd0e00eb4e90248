namespace App.Ui
{
    public sealed class AboutForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.PictureBox logoPicture;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.LinkLabel homepageLink;
        private System.Windows.Forms.GroupBox licenseGroup;
        private System.Windows.Forms.Label editionLabel;
        private System.Windows.Forms.Button registerButton;
        private System.Windows.Forms.GroupBox versionGroup;
        private System.Windows.Forms.Label runtimeLabel;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.TextBox machineIdTextBox;
        private System.Windows.Forms.Label machineIdLabel;
        private System.Windows.Forms.Label titleLabel;
        private System.ComponentModel.Container components = null;
        public AboutForm(MainForm mainForm)
        {
            this.InitializeComponent();
            // A missing or unreadable logo file is ignored, so the dialog still opens, just
            // without the logo.
            try
            {
                EntryList.SetPictureImage(logoPicture, ImageHelper.LoadImage(EntryList.Entry.JoinStrings(SavePathForm.GetDefaultFolder(783, 886), DownloadItem.DecodeText(1853195534, 5), 668, 760), 571, 577), 634, 586);
            }
            catch
            {
            }
            // An Unspecified state gets a fixed text here instead of going through DescribeKind.
            RegexFilter.SetControlLabel(editionLabel, EntryList.Entry.JoinStrings(ConnectionSettings2.DecodeString(1663503870, 7), mainForm.CurrentState == MainForm.PlatformKind.Unspecified ? DownloadItem.DecodeText(1853194585, 4) : MainForm.DescribeKind(mainForm.CurrentState), 782, 874), 33, 24);
            RegexFilter.SetControlLabel(versionLabel, EntryList.Entry.JoinStrings(DialogHelper.DecodeText(1789269838, 5), PageRecord.GetAppIdentity(753, 650), 707, 679), 396, 437);
            runtimeLabel.Text = TextFormatter.DecodeText(612961542, 6) + System.Environment.Version;
            // Only the Registered state hides the button; every other state, including
            // Unspecified, keeps it.
            if (mainForm.CurrentState == MainForm.PlatformKind.Registered)
            {
                ((System.Windows.Forms.Control)registerButton).Visible = false;
            }
            // Close takes the initial focus and is also the accept and cancel button, so both
            // Enter and Esc close the dialog.
            base.ActiveControl = this.closeButton;
            // The machine identifier is built on a separate thread so the dialog can show before
            // it is ready; until then the box keeps the text set in InitializeComponent.
            System.Threading.Thread worker = new System.Threading.Thread(LoadMachineId);
            worker.Start();
            System.GC.Collect();
        }
        private void LoadMachineId()
        {
            RegexFilter.SetControlLabel(machineIdTextBox, ShellHelpers.ComposeText(), 300, 277);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    ToolbarCommandRouter.DisposeContainer(this.components, 247, 183);
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            homepageLink = new System.Windows.Forms.LinkLabel();
            versionLabel = new System.Windows.Forms.Label();
            logoPicture = new System.Windows.Forms.PictureBox();
            licenseGroup = new System.Windows.Forms.GroupBox();
            machineIdTextBox = new System.Windows.Forms.TextBox();
            registerButton = new System.Windows.Forms.Button();
            machineIdLabel = new System.Windows.Forms.Label();
            editionLabel = new System.Windows.Forms.Label();
            versionGroup = new System.Windows.Forms.GroupBox();
            runtimeLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            titleLabel = new System.Windows.Forms.Label();
            EntryList.SuspendControlLayout(licenseGroup, 1006, 990);
            EntryList.SuspendControlLayout(versionGroup, 638, 590);
            EntryList.SuspendControlLayout(this, 645, 692);
            ShellIcons.SetControlLocation(homepageLink, new System.Drawing.Point(0, 288), 855, 847);
            RegexFilter.SetControlLabel(homepageLink, DialogHelper.DecodeText(1789268170, 6), 836, 894);
            ControlSizeHelper.SetSize(homepageLink, new System.Drawing.Size(344, 18), 753, 713);
            TabOrderHelper.SetTabIndex(homepageLink, 4, 54, 71);
            PageRecord.SetTabStop(homepageLink, true, 390, 404);
            RegexFilter.SetControlLabel(homepageLink, StringTable.DecodeText(1456256463, 0), 175, 150);
            MainForm3.SetLabelAlignment(homepageLink, System.Drawing.ContentAlignment.TopCenter, 230, 222);
            SocketWebResponse.SetVisitedLinkColor(homepageLink, FileListPanel.ToColor(206, 207, 206, 97, 29), 977, 954);
            LinkHelper.AddLinkClickedHandler(homepageLink, new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnHomepageLinkClicked), 315, 285);
            ShellIcons.SetControlLocation(versionLabel, new System.Drawing.Point(10, 20), 531, 523);
            RegexFilter.SetControlLabel(versionLabel, TextFormatter.DecodeText(612961564, 4), 57, 3);
            ControlSizeHelper.SetSize(versionLabel, new System.Drawing.Size(324, 23), 166, 158);
            TabOrderHelper.SetTabIndex(versionLabel, 2, 97, 16);
            ShellIcons.SetControlLocation(logoPicture, new System.Drawing.Point(88, 37), 77, 85);
            RegexFilter.SetControlLabel(logoPicture, ConnectionSettings2.DecodeString(1663504314, 8), 281, 291);
            ControlSizeHelper.SetSize(logoPicture, new System.Drawing.Size(150, 57), 837, 893);
            ListViewSizing.SetTabIndex(logoPicture, 0, 163, 148);
            ButtonIndexer.SetTabStop(logoPicture, false, 384, 511);
            PageCache.Entry.GetControls(licenseGroup, 890, 768).AddRange(new System.Windows.Forms.Control[]
            {
                machineIdTextBox, registerButton, machineIdLabel, editionLabel
            });
            ShellIcons.SetControlLocation(licenseGroup, new System.Drawing.Point(0, 88), 154, 130);
            RegexFilter.SetControlLabel(licenseGroup, StringTable.DecodeText(1456256502, 6), 129, 187);
            ControlSizeHelper.SetSize(licenseGroup, new System.Drawing.Size(344, 104), 795, 803);
            TabOrderHelper.SetTabIndex(licenseGroup, 5, 807, 854);
            ShellHelpers.UiHelpers.SetTabStop(licenseGroup, false, 302, 374);
            RegexFilter.SetControlLabel(licenseGroup, StringTable.DecodeText(1456256399, 4), 48, 9);
            UiHelpers.SetBackColor(machineIdTextBox, MessageBoxHelper.PickBackColor(169, 216), 806, 820);
            ToolbarCommandRouter.SetBorderStyle(machineIdTextBox, System.Windows.Forms.BorderStyle.None, 340, 359);
            ShellIcons.SetControlLocation(machineIdTextBox, new System.Drawing.Point(48, 78), 1013, 1005);
            RegexFilter.SetControlLabel(machineIdTextBox, DownloadItem.DecodeText(1853194600, 6), 1004, 982);
            ControlSizeHelper.SetSize(machineIdTextBox, new System.Drawing.Size(288, 13), 60, 4);
            TabOrderHelper.SetTabIndex(machineIdTextBox, 5, 656, 737);
            RegexFilter.SetControlLabel(machineIdTextBox, DownloadItem.DecodeText(1853195562, 7), 299, 274);
            SocketWebResponse.AddKeyPressHandler(machineIdTextBox, new System.Windows.Forms.KeyPressEventHandler(this.OnMachineIdKeyPress), 146, 182);
            UiHelpers.SetBackColor(registerButton, FileListPanel.ToColor(255, 204, 0, 1012, 904), 336, 322);
            ShellIcons.SetControlLocation(registerButton, new System.Drawing.Point(228, 20), 539, 515);
            RegexFilter.SetControlLabel(registerButton, CollectionTools.DecodeText(2003250334, 2), 305, 267);
            ControlSizeHelper.SetSize(registerButton, new System.Drawing.Size(108, 23), 695, 655);
            TabOrderHelper.SetTabIndex(registerButton, 4, 911, 1022);
            RegexFilter.SetControlLabel(registerButton, StringTable.DecodeText(1456256410, 0), 877, 852);
            WindowControls.AttachHandler(registerButton, new System.EventHandler(this.OnRegisterClick), 600, 525);
            ShellIcons.SetControlLocation(machineIdLabel, new System.Drawing.Point(10, 78), 889, 865);
            RegexFilter.SetControlLabel(machineIdLabel, LabelText.DecodeText(966355348, 6), 577, 635);
            ControlSizeHelper.SetSize(machineIdLabel, new System.Drawing.Size(38, 13), 11, 51);
            TabOrderHelper.SetTabIndex(machineIdLabel, 1, 870, 791);
            RegexFilter.SetControlLabel(machineIdLabel, AppStrings.DecodeText(1202915228, 8), 779, 818);
            ShellHelpers.PowerNative.SetFont(editionLabel, new System.Drawing.Font(DownloadItem.DecodeText(1853195286, 1), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)0), 646, 740);
            ShellIcons.SetControlLocation(editionLabel, new System.Drawing.Point(10, 20), 868, 892);
            RegexFilter.SetControlLabel(editionLabel, DownloadItem.DecodeText(1853194612, 7), 325, 383);
            ControlSizeHelper.SetSize(editionLabel, new System.Drawing.Size(214, 23), 625, 585);
            TabOrderHelper.SetTabIndex(editionLabel, 0, 158, 239);
            PageCache.Entry.GetControls(versionGroup, 813, 855).AddRange(new System.Windows.Forms.Control[]
            {
                runtimeLabel, versionLabel
            });
            ShellIcons.SetControlLocation(versionGroup, new System.Drawing.Point(0, 198), 144, 136);
            RegexFilter.SetControlLabel(versionGroup, CollectionTools.DecodeText(2003251164, 8), 868, 862);
            ControlSizeHelper.SetSize(versionGroup, new System.Drawing.Size(344, 74), 762, 706);
            TabOrderHelper.SetTabIndex(versionGroup, 6, 139, 250);
            ShellHelpers.UiHelpers.SetTabStop(versionGroup, false, 532, 588);
            RegexFilter.SetControlLabel(versionGroup, AppStrings.DecodeText(1202915219, 1), 190, 135);
            runtimeLabel.Location = new System.Drawing.Point(10, 48);
            runtimeLabel.Name = AppStrings.DecodeText(1202915237, 4);
            runtimeLabel.Size = new System.Drawing.Size(324, 23);
            runtimeLabel.TabIndex = 3;
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(138, 315);
            this.closeButton.Name = StringTable.DecodeText(1456255477, 5);
            this.closeButton.TabIndex = 7;
            this.closeButton.Text = ConnectionSettings2.DecodeString(1663503572, 7);
            this.closeButton.Click += new System.EventHandler(this.OnCloseClick);
            titleLabel.Font = new System.Drawing.Font(ConnectionSettings2.DecodeString(1663502428, 6), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            titleLabel.Location = new System.Drawing.Point(8, 8);
            titleLabel.Name = ResourceLookup.DecodeText(1731759888, 6);
            titleLabel.Size = new System.Drawing.Size(328, 24);
            titleLabel.TabIndex = 8;
            titleLabel.Text = DownloadItem.DecodeText(1853194629, 5);
            titleLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            base.AcceptButton = this.closeButton;
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            base.CancelButton = this.closeButton;
            base.ClientSize = new System.Drawing.Size(344, 339);
            base.Controls.AddRange(new System.Windows.Forms.Control[]
            {
                titleLabel, this.closeButton, versionGroup, licenseGroup, logoPicture, homepageLink
            });
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = AppStrings.DecodeText(1202915278, 5);
            base.ShowInTaskbar = false;
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = CollectionTools.DecodeText(2003250414, 0);
            licenseGroup.ResumeLayout(false);
            versionGroup.ResumeLayout(false);
            base.ResumeLayout(false);
        }
        private void OnHomepageLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // A failure to launch the homepage is swallowed, so clicking the link never raises an
            // error.
            try
            {
                ListInserter.StartProcess(ConnectionSettings2.DecodeString(1663502420, 0), 68, 75);
            }
            catch (System.Exception)
            {
            }
        }
        private void OnRegisterClick(object sender, System.EventArgs e)
        {
            FormActions.OpenPurchasePage();
        }
        private void OnCloseClick(object sender, System.EventArgs e)
        {
            ControlSetup.CloseForm(this, 185, 171);
        }
        /// <summary>
        /// Marking every key press as handled stops typing in the box, while its text can still be
        /// selected.
        /// </summary>
        private void OnMachineIdKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            ControlHelpers.SetKeyHandled(e, true, 901, 1016);
        }
    }
}
