/*
 * Edits the log output folder, the FLV logging flag and the input file held in an AppConfig, and
 * writes them back when GetValue is called. The constructor loads the config into the controls,
 * then runs the radio-button handler once so the input box and its browse button start with the
 * right enabled state. GetValue validates before it writes anything. The folder is created if it
 * is missing, and the input file must exist when rdLogOutput is checked. A failure shows a message
 * on the owner form, focuses the bad box and throws, leaving the config unchanged. ReloadSettings
 * and Refresh both reload the controls from the config.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace App.Ui {
    public partial class FolderPathControl : UserControl,IValueHolder{

        public const string InvalidPathMessage="The folder path is invalid.  Please correct it to go on.";

	
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label LabelLogInputURLDescr;
		private System.Windows.Forms.TextBox textBoxInputURL;
		private System.Windows.Forms.Button btnBrowseInputURL;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label LabelLogOutputFolderDescr;
		private System.Windows.Forms.TextBox txtLogOutputFolder;
		private System.Windows.Forms.Button btnBrowseLogFolder;
		private System.Windows.Forms.RadioButton rdScreenshotOutput;
		/// <summary>
		/// Shared config object; GetValue writes into this same instance and returns it.
		/// </summary>
		private AppConfig cfgInfo;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.CheckBox chkLogFlv;
        private System.Windows.Forms.RadioButton rdLogOutput;
        private MainForm2 ownerForm;

        public FolderPathControl(AppConfig cfg, MainForm2 form) {
            cfgInfo = cfg;
            ownerForm = form;
            InitializeComponent();
			InitializeValues(); 
			
			// Setting Checked in InitializeValues raises CheckedChanged only when the value
			// differs from the designer default (checked), so this direct call covers the case
			// where it stays checked and the input box would otherwise remain enabled.
			rdScreenshotOutput_CheckedChanged(null,null);
			ControlStyler.ApplyFlatStyleToAll(this.Controls);
			GC.Collect();
        }
        private void InitializeValues() {
            txtLogOutputFolder.Text = cfgInfo.LogOutputFolder;
            chkLogFlv.Checked = cfgInfo.OptionFLVLog;
            // The input path is loaded only outside screenshot mode; otherwise the text box keeps
            // its earlier text, which is the designer text on first load.
            if (!cfgInfo.LogOutputIsScreenShot()) {
                textBoxInputURL.Text = cfgInfo.GetInputURL(null);
            }
            rdScreenshotOutput.Checked = cfgInfo.LogOutputIsScreenShot();
			rdLogOutput.Checked=!rdScreenshotOutput.Checked; 
		}

		/// <summary>
		/// CreateDirectory does nothing for an existing folder, creates a missing one, and throws
		/// for an invalid or inaccessible path. The message joins the folder and the exception text
		/// with no separator, and the rethrow stops GetValue before the config changes.
		/// </summary>
		protected void ValidatePath(string folder,Control focusControl) {
			try {
				Directory.CreateDirectory(folder);
			}
			catch (Exception ex) {
				this.ActiveControl = focusControl;
				MessageBox.Show(ownerForm,folder + ex.Message,ownerForm.Text,MessageBoxButtons.OK,MessageBoxIcon.Information);
				throw ex;
			}
		}

		public void ReloadSettings() {
			InitializeValues();
		}

		public new void Refresh() {
			ReloadSettings();
		}

		private void btnBrowseLogFolder_Click(object sender, System.EventArgs e) {
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = txtLogOutputFolder.Text;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				txtLogOutputFolder.Text = dialog.SelectedPath;
		}

		private void btnBrowseInputURL_Click(object sender, System.EventArgs e) {
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.FileName = textBoxInputURL.Text;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				textBoxInputURL.Text = dialog.FileName;
		}

		internal static System.Collections.IEnumerator EnumerateItems(System.Collections.IEnumerable items, int key1, int key2) {
			return items.GetEnumerator();
		}

		public object GetValue() {
            ValidatePath(txtLogOutputFolder.Text, txtLogOutputFolder);
            // The input is a file: it must exist, and no folder is made for it.
            if (rdLogOutput.Checked && !File.Exists(textBoxInputURL.Text.Trim())) {
                FileNotFoundException missing = new FileNotFoundException("The input file does not exist: " + textBoxInputURL.Text, textBoxInputURL.Text);
                this.ActiveControl = textBoxInputURL;
                MessageBox.Show(ownerForm,missing.Message,ownerForm.Text,MessageBoxButtons.OK,MessageBoxIcon.Information);
                throw missing;
            }
            // Compares the text before the first colon, so C:\Logs against D:\Logs gives C and D
            // and triggers a restart. This must run before the assignment below overwrites the
            // stored folder.
            if (DriveOf(cfgInfo.LogOutputFolder) != DriveOf(txtLogOutputFolder.Text.Trim())) {
                ownerForm.GetMainForm().Restart();
            }
			cfgInfo.LogOutputFolder = txtLogOutputFolder.Text.Trim();
			cfgInfo.OptionFLVLog=chkLogFlv.Checked;
			// In screenshot mode a fixed marker string is stored instead of the text box content.
			cfgInfo.SetInputURL(rdScreenshotOutput.Checked?"URL_RECORDER_SETUP_R139_18974":textBoxInputURL.Text.Trim());
			return cfgInfo;
		}

		/// <summary>
		/// Returns everything before the first colon, or an empty string for null or a path with no
		/// colon.
		/// </summary>
		private static string DriveOf(string path) {
			int colon = path == null ? -1 : path.IndexOf(':');
			return colon < 0 ? string.Empty : path.Substring(0, colon);
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }

        #region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkLogFlv = new System.Windows.Forms.CheckBox();
            this.btnBrowseLogFolder = new System.Windows.Forms.Button();
            this.txtLogOutputFolder = new System.Windows.Forms.TextBox();
            this.LabelLogOutputFolderDescr = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rdLogOutput = new System.Windows.Forms.RadioButton();
            this.rdScreenshotOutput = new System.Windows.Forms.RadioButton();
            this.btnBrowseInputURL = new System.Windows.Forms.Button();
            this.textBoxInputURL = new System.Windows.Forms.TextBox();
            this.LabelLogInputURLDescr = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkLogFlv);
            this.groupBox1.Controls.Add(this.btnBrowseLogFolder);
            this.groupBox1.Controls.Add(this.txtLogOutputFolder);
            this.groupBox1.Controls.Add(this.LabelLogOutputFolderDescr);
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(375, 95);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Record Options";
            // 
            // chkLogFlv
            // 
            this.chkLogFlv.Location = new System.Drawing.Point(10, 63);
            this.chkLogFlv.Name = "chkLogFlv";
            this.chkLogFlv.Size = new System.Drawing.Size(166, 24);
            this.chkLogFlv.TabIndex = 3;
            this.chkLogFlv.Text = "Log FLV files";
            // 
            // btnBrowseLogFolder
            // 
            this.btnBrowseLogFolder.Location = new System.Drawing.Point(290, 63);
            this.btnBrowseLogFolder.Name = "btnBrowseLogFolder";
            this.btnBrowseLogFolder.Size = new System.Drawing.Size(75, 20);
            this.btnBrowseLogFolder.TabIndex = 2;
            this.btnBrowseLogFolder.Text = "...";
            this.btnBrowseLogFolder.Click += new System.EventHandler(this.btnBrowseLogFolder_Click);
            // 
            // txtLogOutputFolder
            // 
            this.txtLogOutputFolder.Location = new System.Drawing.Point(10, 38);
            this.txtLogOutputFolder.Name = "txtLogOutputFolder";
            this.txtLogOutputFolder.Size = new System.Drawing.Size(355, 20);
            this.txtLogOutputFolder.TabIndex = 1;
            this.txtLogOutputFolder.Text = "textBox2";
            // 
            // LabelLogOutputFolderDescr
            // 
            this.LabelLogOutputFolderDescr.Location = new System.Drawing.Point(10, 20);
            this.LabelLogOutputFolderDescr.Name = "LabelLogOutputFolderDescr";
            this.LabelLogOutputFolderDescr.Size = new System.Drawing.Size(355, 13);
            this.LabelLogOutputFolderDescr.TabIndex = 0;
            this.LabelLogOutputFolderDescr.Text = "Folder for FLV";
            this.LabelLogOutputFolderDescr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rdLogOutput);
            this.groupBox2.Controls.Add(this.rdScreenshotOutput);
            this.groupBox2.Controls.Add(this.btnBrowseInputURL);
            this.groupBox2.Controls.Add(this.textBoxInputURL);
            this.groupBox2.Controls.Add(this.LabelLogInputURLDescr);
            this.groupBox2.Location = new System.Drawing.Point(10, 115);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(375, 118);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Playback Options";
            // 
            // rdLogOutput
            // 
            this.rdLogOutput.Location = new System.Drawing.Point(10, 62);
            this.rdLogOutput.Name = "rdLogOutput";
            this.rdLogOutput.Size = new System.Drawing.Size(355, 24);
            this.rdLogOutput.TabIndex = 2;
            this.rdLogOutput.Text = "Screenshot";
            // 
            // rdScreenshotOutput
            // 
            this.rdScreenshotOutput.Checked = true;
            this.rdScreenshotOutput.Location = new System.Drawing.Point(10, 38);
            this.rdScreenshotOutput.Name = "rdScreenshotOutput";
            this.rdScreenshotOutput.Size = new System.Drawing.Size(355, 24);
            this.rdScreenshotOutput.TabIndex = 1;
            this.rdScreenshotOutput.TabStop = true;
            this.rdScreenshotOutput.Text = "FLV";
            this.rdScreenshotOutput.CheckedChanged += new System.EventHandler(this.rdScreenshotOutput_CheckedChanged);
            // 
            // btnBrowseInputURL
            // 
            this.btnBrowseInputURL.Location = new System.Drawing.Point(288, 86);
            this.btnBrowseInputURL.Name = "btnBrowseInputURL";
            this.btnBrowseInputURL.Size = new System.Drawing.Size(75, 20);
            this.btnBrowseInputURL.TabIndex = 4;
            this.btnBrowseInputURL.Text = "...";
            this.btnBrowseInputURL.Click += new System.EventHandler(this.btnBrowseInputURL_Click);
            // 
            // textBoxInputURL
            // 
            this.textBoxInputURL.Location = new System.Drawing.Point(28, 86);
            this.textBoxInputURL.Name = "textBoxInputURL";
            this.textBoxInputURL.Size = new System.Drawing.Size(255, 20);
            this.textBoxInputURL.TabIndex = 3;
            this.textBoxInputURL.Text = "textBox1";
            // 
            // LabelLogInputURLDescr
            // 
            this.LabelLogInputURLDescr.Location = new System.Drawing.Point(10, 20);
            this.LabelLogInputURLDescr.Name = "LabelLogInputURLDescr";
            this.LabelLogInputURLDescr.Size = new System.Drawing.Size(355, 13);
            this.LabelLogInputURLDescr.TabIndex = 0;
            this.LabelLogInputURLDescr.Text = "Input File";
            this.LabelLogInputURLDescr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FolderPathControl
            // 
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SetupControl";
            this.Size = new System.Drawing.Size(400, 350);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The input file box and its browse button are usable only while rdScreenshotOutput is
		/// unchecked.
		/// </summary>
		private void rdScreenshotOutput_CheckedChanged(object sender, System.EventArgs e) {
			textBoxInputURL.Enabled = !rdScreenshotOutput.Checked; 
			btnBrowseInputURL.Enabled = textBoxInputURL.Enabled;
		}

    }
}
