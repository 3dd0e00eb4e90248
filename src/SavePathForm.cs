using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
    public class SavePathForm : Form
    {
        private Label titleLabel;
        private PictureBox iconPictureBox;
        private Label fileNameLabel;
        private Label locationCaptionLabel;
        private Button openButton;
        private Button acceptButton;
        private Button saveAsButton;
        private Label locationLabel;

        private System.ComponentModel.Container components = null;
        private DownloadItem item;
        private MainForm mainForm;

        public SavePathForm(MainForm mainForm, DownloadItem item, bool showOpenButton)
        {
            this.mainForm = mainForm;
            this.item = item;
            WindowManager.SetTopMost(this, true, 174, 224);
            // The controls are created here, so every call below that touches them must stay after
            // this one.
            this.InitializeComponent();
            ButtonIndexer.SetIcon(this, MainForm.AppIcon, 164, 228);
            RegexFilter.SetControlLabel(this, ResourceLookup.DecodeString(1731759279, 4), 407, 430);
            // InitializeComponent hides the open button, so this caller flag must be applied after
            // it to take effect.
            this.openButton.Visible = showOpenButton;
            this.ShowItemDetails();
            this.BringToFront();
            this.Activate();
            return;
        }
        private void ShowItemDetails()
        {
            try
            {
                // A failed icon lookup is ignored so the dialog still shows the file name and path
                // without an icon.
                EntryList.SetPictureImage(this.iconPictureBox, ShellIcons.GetFileIconBitmap(this.item.FilePath, true), 588, 636);
            }
            catch (System.Exception)
            {
            }

            RegexFilter.SetControlLabel(this.fileNameLabel, this.item.FileName, 909, 948);
            this.locationLabel.Text = this.item.FilePath;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    ToolbarCommandRouter.DisposeContainer(this.components, 85, 21);
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.titleLabel = new System.Windows.Forms.Label();
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.locationCaptionLabel = new System.Windows.Forms.Label();
            this.openButton = new System.Windows.Forms.Button();
            this.acceptButton = new System.Windows.Forms.Button();
            this.saveAsButton = new System.Windows.Forms.Button();
            this.locationLabel = new System.Windows.Forms.Label();
            EntryList.SuspendControlLayout(this, 536, 553);
            ShellIcons.SetControlLocation(this.titleLabel, new System.Drawing.Point(20, 10), 120, 96);
            RegexFilter.SetControlLabel(this.titleLabel, ResourceLookup.DecodeString(1731759888, 6), 986, 992);
            ControlSizeHelper.SetSize(this.titleLabel, new System.Drawing.Size(385, 23), 352, 344);
            TabOrderHelper.SetTabIndex(this.titleLabel, 0, 215, 166);
            RegexFilter.SetControlLabel(this.titleLabel, DownloadItem.DecodeString(1853195016, 4), 762, 707);
            ShellIcons.SetControlLocation(this.iconPictureBox, new System.Drawing.Point(20, 43), 663, 655);
            RegexFilter.SetControlLabel(this.iconPictureBox, DialogHelper.DecodeString(1789268223, 1), 743, 733);
            ControlSizeHelper.SetSize(this.iconPictureBox, new System.Drawing.Size(16, 16), 301, 277);
            ListViewSizing.SetPictureStyle(this.iconPictureBox, (int)PictureBoxSizeMode.StretchImage, 1000, 991);
            ButtonIndexer.SetTabStop(this.iconPictureBox, false, 45, 82);
            ShellIcons.SetControlLocation(this.fileNameLabel, new System.Drawing.Point(46, 43), 531, 523);
            RegexFilter.SetControlLabel(this.fileNameLabel, StringTable.DecodeString(1456256914, 2), 89, 99);
            ControlSizeHelper.SetSize(this.fileNameLabel, new System.Drawing.Size(354, 23), 166, 158);
            TabOrderHelper.SetTabIndex(this.fileNameLabel, 2, 946, 963);
            ShellIcons.SetControlLocation(this.locationCaptionLabel, new System.Drawing.Point(20, 71), 973, 981);
            RegexFilter.SetControlLabel(this.locationCaptionLabel, DownloadItem.DecodeString(1853195553, 3), 472, 482);
            ControlSizeHelper.SetSize(this.locationCaptionLabel, new System.Drawing.Size(385, 23), 29, 37);
            TabOrderHelper.SetTabIndex(this.locationCaptionLabel, 3, 12, 125);
            RegexFilter.SetControlLabel(this.locationCaptionLabel, LabelText.DecodeString(966355468, 2), 751, 726);
            ShellIcons.SetControlLocation(this.openButton, new System.Drawing.Point(10, 119), 972, 980);
            RegexFilter.SetControlLabel(this.openButton, LabelText.DecodeString(966355557, 1), 981, 1007);
            ControlSizeHelper.SetSize(this.openButton, new System.Drawing.Size(130, 23), 314, 258);
            TabOrderHelper.SetTabIndex(this.openButton, 5, 764, 653);
            RegexFilter.SetControlLabel(this.openButton, ConnectionSettings2.DecodeString(1663502706, 7), 928, 921);
            CookieBundle.SetVisible(this.openButton, false, 389, 430);
            WindowControls.AttachHandler(this.openButton, new System.EventHandler(this.OnOpenClick), 253, 168);
            ShellIcons.SetControlLocation(this.acceptButton, new System.Drawing.Point(145, 119), 971, 979);
            RegexFilter.SetControlLabel(this.acceptButton, DialogHelper.DecodeString(1789269089, 4), 87, 109);
            ControlSizeHelper.SetSize(this.acceptButton, new System.Drawing.Size(130, 23), 665, 673);
            TabOrderHelper.SetTabIndex(this.acceptButton, 6, 11, 122);
            RegexFilter.SetControlLabel(this.acceptButton, DownloadItem.DecodeString(1853195042, 3), 993, 984);
            WindowControls.AttachHandler(this.acceptButton, new System.EventHandler(this.OnAcceptClick), 878, 827);
            ShellIcons.SetControlLocation(this.saveAsButton, new System.Drawing.Point(280, 119), 446, 422);
            RegexFilter.SetControlLabel(this.saveAsButton, StringTable.DecodeString(1456256931, 3), 607, 613);
            ControlSizeHelper.SetSize(this.saveAsButton, new System.Drawing.Size(130, 23), 152, 160);
            TabOrderHelper.SetTabIndex(this.saveAsButton, 7, 437, 452);
            RegexFilter.SetControlLabel(this.saveAsButton, CollectionTools.DecodeString(2003249705, 2), 1003, 978);
            this.saveAsButton.Click += new System.EventHandler(this.OnSaveAsClick);
            this.locationLabel.Location = new System.Drawing.Point(20, 90);
            this.locationLabel.Name = ConnectionSettings2.DecodeString(1663502617, 7);
            this.locationLabel.Size = new System.Drawing.Size(380, 23);
            this.locationLabel.TabIndex = 4;
            this.AcceptButton = this.acceptButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(417, 150);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                          this.locationLabel,
                                                          this.saveAsButton,
                                                          this.acceptButton,
                                                          this.openButton,
                                                          this.locationCaptionLabel,
                                                          this.fileNameLabel,
                                                          this.iconPictureBox,
                                                          this.titleLabel});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.DecodeString(1456256945, 2);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Closed += new System.EventHandler(this.OnClosed);
            this.ResumeLayout(false);
        }
        private void OnOpenClick(System.Object sender, System.EventArgs e)
        {
            FileCommands.OpenFile(this.item.FilePath);
            // Opening the file closes the dialog with Cancel rather than OK, so it does not count
            // as accepting the location.
            WindowControls.SetDialogResult(this, System.Windows.Forms.DialogResult.Cancel, 2, 106);
        }

        private void OnAcceptClick(System.Object sender, System.EventArgs e)
        {
            // The current path is recorded before the OK result closes the form.
            ListViewColumns.DeleteFile(this.item.FilePath, 46, 59);
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void OnSaveAsClick(System.Object sender, System.EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog;
            dialog = ConnectionForm.CreateSaveDialog(this.item);
            DownloadPresenter.SetDialogPath(dialog, this.item.FilePath, 712, 731);
            DownloadPresenter.SetDialogPath(dialog, this.item.FileName, 85, 71);

            // The item's path and name change only when the save dialog returns OK.
            if (System.Windows.Forms.DialogResult.OK == CookieBundle.ShowDialogFor(dialog, this, 259, 323))
            {
                this.item.FilePath = MainForm3.GetFileName(dialog, 759, 719);
                // The name is the part after the last separator, so "C:\dl\a.mp4" gives "a.mp4".
                this.item.FileName = LabelText.GetLastSegment(dialog.FileName, System.IO.Path.DirectorySeparatorChar);
            }
            else
            {
                // None keeps this form open after the save dialog is cancelled, so the user can
                // still choose another button.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void OnClosed(System.Object sender, System.EventArgs e)
        {
            // Any close without OK, including the title bar button, reports Cancel to the caller.
            if (System.Windows.Forms.DialogResult.OK != MainForm2.GetDialogResult(this, 704, 718))
            {
                WindowControls.SetDialogResult(this, System.Windows.Forms.DialogResult.Cancel, 225, 137);
            }
            // The form disposes itself once closed, so it must not be reused afterwards.
            this.Dispose();
        }

        internal static string GetDefaultFolder(int key, int check)
        {
            // The folder is chosen by key XOR check: 121 gives the startup folder and 122 the
            // system directory.
            switch (check ^ key)
            {
                case 121:
                    {
                        return Application.StartupPath;
                    }

                case 122:
                    {
                        return System.Environment.SystemDirectory;
                    }
            }

            for (; ; )
                ;
        }

        internal static Microsoft.Win32.RegistryKey OpenRegistrySubKey(Microsoft.Win32.RegistryKey parentKey, string name, bool writable, int key, int check)
        {
            // The subkey is opened only when key XOR check equals 88.
            switch (check ^ key)
            {
                case 88:
                    {
                        return parentKey.OpenSubKey(name, writable);
                    }
            }

            for (; ; )
                ;
        }
    }
}
