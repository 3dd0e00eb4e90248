/*
 * A dialog that edits a category. ShowCategory fills three text boxes from a Category and
 * remembers it. The OK handler checks the name and the extensions, then makes sure the folder
 * exists, before it closes the dialog with OK. ReadCategory then builds a new Category from the
 * trimmed text and carries over the remembered Kind and Index. Extensions are shown joined by a
 * separator from DownloadItem.DecodeString and read back by splitting on single spaces. The static
 * helpers at the end each set or read one control or networking property.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.IO;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace App.Ui
{
	public partial class CategoryForm : System.Windows.Forms.Form 
	{
		public const string NameRequiredMessage = "Please enter a category name.";
		public const string ExtensionsRequiredMessage = "Please enter at least one associated file extension for this category.";
		public const string FolderMissingMessage = "The folder does not exist. Do you want to create it?";

		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label labelFileExtensions;
		private System.Windows.Forms.TextBox textBoxFileExtensions;
		private System.Windows.Forms.Label labelExample;
		private System.Windows.Forms.Label extensionExampleLabel;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TextBox textBoxFolder;

		/// <summary>
		/// Owner window for the validation messages and the folder prompt; its AppVersion becomes
		/// their caption.
		/// </summary>
		private MainForm parent;
		/// <summary>
		/// The category last passed to ShowCategory, which ReadCategory uses to keep Kind and Index
		/// across an edit. It stays null when the one-argument constructor is used.
		/// </summary>
		private Category shown;
		private System.ComponentModel.Container components = null;

		public CategoryForm(MainForm parent)
		{
			this.parent = parent;
			InitializeComponent();
		}

		public CategoryForm(Category category, MainForm parent)
		{
			this.parent = parent;
			InitializeComponent();
			// Fills the boxes before flat styling is applied; the one-argument constructor skips
			// both steps and leaves the designer defaults.
			ShowCategory(category);
			ControlStyler.ApplyFlatStyleToAll(this.Controls);
			System.GC.Collect();
		}

		#region UI Helper Methods

		/// <summary>
		/// Builds a new Category from the trimmed text boxes; Kind and Index are the shown category's.
		/// </summary>
		public Category ReadCategory()
		{
			Category category = new Category();
			category.Name = this.textBoxName.Text.Trim();
			// Splitting on single spaces turns each extra space into an empty entry, so "zip  rar"
			// yields "zip", "", "rar". An empty box yields one empty string.
			category.Extensions = this.textBoxFileExtensions.Text.Trim().Split(new char[] { ' ' });
			category.Folder = this.textBoxFolder.Text.Trim();
			// Without a shown category, Kind stays Default and Index stays Unassigned (255).
			if (shown != null) { category.Kind = shown.Kind; category.Index = shown.Index; }
			return category;
		}
		
		public void ShowCategory(Category category)
		{
			shown = category;
			// A null category only clears shown; the text boxes keep whatever text they held.
			if (category != null)
			{
				this.textBoxName.Text = category.Name;
				this.textBoxFileExtensions.Text = String.Join(DownloadItem.DecodeString(1853195733, 8), category.Extensions);
				this.textBoxFolder.Text = category.Folder;
			}
		}

		#endregion
		
		protected override void Dispose(bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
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
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelFileExtensions = new System.Windows.Forms.Label();
			this.textBoxFileExtensions = new System.Windows.Forms.TextBox();
			this.labelExample = new System.Windows.Forms.Label();
			this.extensionExampleLabel = new System.Windows.Forms.Label();
			this.textBoxFolder = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelName.Location = new System.Drawing.Point(10, 10);
			this.labelName.Name = ResourceLookup.DecodeString(1731759890, 4);
			this.labelName.Size = new System.Drawing.Size(100, 14);
			this.labelName.TabIndex = 0;
			this.labelName.Text = DialogHelper.DecodeString(1789269718, 1);
			this.textBoxName.Location = new System.Drawing.Point(10, 26);
			this.textBoxName.Name = DialogHelper.DecodeString(1789269665, 6);
			this.textBoxName.Size = new System.Drawing.Size(350, 20);
			this.textBoxName.TabIndex = 1;
			this.textBoxName.Text = DownloadItem.DecodeString(1853195567, 2);
			this.labelFileExtensions.Location = new System.Drawing.Point(10, 56);
			this.labelFileExtensions.Name = StringTable.DecodeString(1456255469, 6);
			this.labelFileExtensions.Size = new System.Drawing.Size(100, 14);
			this.labelFileExtensions.TabIndex = 2;
			this.labelFileExtensions.Text = DialogHelper.DecodeString(1789269638, 5);
			this.textBoxFileExtensions.Location = new System.Drawing.Point(10, 72);
			this.textBoxFileExtensions.Name = DialogHelper.DecodeString(1789269654, 3);
			this.textBoxFileExtensions.Size = new System.Drawing.Size(350, 20);
			this.textBoxFileExtensions.TabIndex = 3;
			this.textBoxFileExtensions.Text = DownloadItem.DecodeString(1853195557, 8);
			this.labelExample.Location = new System.Drawing.Point(10, 94);
			this.labelExample.Name = DownloadItem.DecodeString(1853195562, 8);
			this.labelExample.Size = new System.Drawing.Size(208, 14);
			this.labelExample.TabIndex = 4;
			this.labelExample.Text = ResourceLookup.DecodeString(1731759165, 8);
			this.extensionExampleLabel.Location = new System.Drawing.Point(10, 118);
			this.extensionExampleLabel.Name = DialogHelper.DecodeString(1789268975, 6);
			this.extensionExampleLabel.Size = new System.Drawing.Size(100, 14);
			this.extensionExampleLabel.TabIndex = 5;
			this.extensionExampleLabel.Text = DownloadItem.DecodeString(1853195893, 7);
			this.textBoxFolder.Location = new System.Drawing.Point(10, 134);
			this.textBoxFolder.Name = DialogHelper.DecodeString(1789269624, 5);
			this.textBoxFolder.Size = new System.Drawing.Size(326, 20);
			this.textBoxFolder.TabIndex = 6;
			this.textBoxFolder.Text = DownloadItem.DecodeString(1853195563, 6);
			this.buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonBrowse.Location = new System.Drawing.Point(340, 134);
			this.buttonBrowse.Name = DownloadItem.DecodeString(1853195929, 6);
			this.buttonBrowse.Size = new System.Drawing.Size(20, 20);
			this.buttonBrowse.TabIndex = 7;
			this.buttonBrowse.Text = LabelText.DecodeString(966356198, 4);
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(200, 174);
			this.okButton.Name = StringTable.DecodeString(1456255474, 2);
			this.okButton.TabIndex = 8;
			this.okButton.Text = ConnectionSettings2.DecodeString(1663503579, 8);
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(285, 174);
			this.cancelButton.Name = DialogHelper.DecodeString(1789268939, 5);
			this.cancelButton.TabIndex = 9;
			this.cancelButton.Text = CollectionTools.DecodeString(2003251125, 8);
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(372, 209);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.cancelButton,
                                                                          this.okButton,
                                                                          this.buttonBrowse,
                                                                          this.textBoxFolder,
                                                                          this.extensionExampleLabel,
                                                                          this.labelExample,
                                                                          this.textBoxFileExtensions,
                                                                          this.labelFileExtensions,
                                                                          this.textBoxName,
                                                                          this.labelName});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = ConnectionSettings2.DecodeString(1663504326, 5);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StringTable.DecodeString(1456255688, 1);
			this.ResumeLayout(false);
		}
		#endregion

		#region UI Event Methods
		
		/// <summary>
		/// Asks whether a missing folder should be created and creates it.
		/// </summary>
		/// <param name="owner">The window that owns the message boxes.</param>
		/// <param name="folder">The specified folder (may be a drive letter).</param>
		/// <returns>true when folder exists or was created successful; otherwise false</returns>
		public static bool EnsureFolderExists(Form owner, string folder)
		{
			string caption = null;
			
			if (Directory.Exists(folder))
				return true;
				
			// The caption is MainForm.AppVersion when the owner is a MainForm, otherwise a string
			// from ConnectionSettings2.DecodeString.
			if (owner is MainForm)
				caption = ((MainForm)owner).AppVersion;
			else
				caption = ConnectionSettings2.DecodeString(1663504364, 6);
			
			// Cancel returns false and creates nothing. OK tries to create the folder, and if that
			// throws, shows the exception message and returns false.
			if (MessageBox.Show(owner, LabelText.DecodeString(966356977, 5), caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				try 
				{
					SystemHelpers.EnsureDirectory(folder, 667, 703);
				} 
				catch (Exception e)
				{
					MessageBox.Show(owner, e.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
			}
			else
				return false;

			return true;
		}
		
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// Starts the browser at the typed path, trimmed. The box changes only when the user
			// confirms with OK.
			dialog.SelectedPath = this.textBoxFolder.Text.Trim();
			if (dialog.ShowDialog(this) == DialogResult.OK)
				this.textBoxFolder.Text = dialog.SelectedPath;
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it.
			DialogResult = DialogResult.Cancel;
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// The checks run in order: name, extensions, folder. Each failure shows a message and
			// returns without setting DialogResult, so the dialog stays open for correction.
			if (this.textBoxName.Text.Trim() == DownloadItem.DecodeString(1853195564, 1))
			{
				// Uses parent for owner and caption; both constructors set it.
				System.Windows.Forms.MessageBox.Show(this.parent, DialogHelper.DecodeString(1789269590, 0), this.parent.AppVersion, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			if (this.textBoxFileExtensions.Text.Trim() == DownloadItem.DecodeString(1853195562, 7))
			{
				System.Windows.Forms.MessageBox.Show(this.parent, DownloadItem.DecodeString(1853195959, 1), this.parent.AppVersion, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			// Passing parent as owner gives the folder prompt its AppVersion caption. A declined
			// or failed creation keeps the dialog open.
			if (!EnsureFolderExists(this.parent, this.textBoxFolder.Text.Trim()))
				return;

			// The dialog closes with OK only after all three checks pass, so ReadCategory then
			// sees validated text.
			DialogResult = DialogResult.OK;
		}

		#endregion

		#region Control Helper Methods

		internal static void LockObject(object value, int key1, int key2)
		{
			// Enters the monitor on value and never exits it. The same thread must later call
			// Monitor.Exit on value.
			Monitor.Enter(value);
		}

		internal static string NormalizeText(string text, int key1, int key2)
		{
			// Only this XOR selects URL decoding. For example, key1 10 and key2 4 give 10 ^ 4 =
			// 14, so the text is URL-decoded; any other pair lowercases it.
			if ((key1 ^ key2) == 14)
				return HttpUtility.UrlDecode(text);
			return text.ToLower();
		}

		internal static IEnumerator GetNodes(TreeNodeCollection nodes, int key1, int key2)
		{
			return nodes.GetEnumerator();
		}

		internal static void SetCheckState(CheckBox checkBox, CheckState state, int key1, int key2)
		{
			checkBox.CheckState = state;
		}

		internal static int FindItemIndex(ArrayList list, object item, int key1, int key2)
		{
			return list.IndexOf(item);
		}

		internal static bool StartsWithText(string text, string prefix, int key1, int key2)
		{
			return text.StartsWith(prefix);
		}

		internal static void SetImageStream(ImageList imageList, ImageListStreamer stream, int key1, int key2)
		{
			imageList.ImageStream = stream;
		}

		internal static void SetConnectionLimit(int limit, int key1, int key2)
		{
			// This sets a process-wide default that applies to service points created afterwards,
			// not to a single request.
			ServicePointManager.DefaultConnectionLimit = limit;
		}

		internal static void SetProtocolVersion(HttpWebRequest request, Version version, int key1, int key2)
		{
			request.ProtocolVersion = version;
		}

		internal static void SetListView(ListView listView, View view, int key1, int key2)
		{
			listView.View = view;
		}

		#endregion
	}
}
