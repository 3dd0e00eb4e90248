using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// Takes several addresses, one a line; GetUrls() returns them.
	/// </summary>
	public class FileListDialog : Form
	{
		public const string NoUrlMessage = "Please enter at least one address, one a line.";
		private TextBox urlsTextBox;

		public FileListDialog(MainForm mainForm)
		{
			Label label = new Label();
			label.Text = "Addresses to download, one a line:";
			label.Location = new Point(8, 8);
			label.Size = new Size(300, 18);
			urlsTextBox = new TextBox();
			urlsTextBox.Multiline = true;
			urlsTextBox.AcceptsReturn = true;
			urlsTextBox.ScrollBars = ScrollBars.Both;
			urlsTextBox.WordWrap = false;
			urlsTextBox.Location = new Point(8, 28);
			urlsTextBox.Size = new Size(432, 180);
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.Location = new Point(284, 216);
			okButton.Click += new EventHandler(OnOk);
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.Location = new Point(365, 216);
			cancelButton.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { label, urlsTextBox, okButton, cancelButton });
			CancelButton = cancelButton;
			ClientSize = new Size(448, 248);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Add several downloads";
			Icon = MainForm.AppIcon;
		}

		private void OnOk(object sender, EventArgs e)
		{
			if (GetUrls().Length == 0)
			{
				MessageBox.Show(this, NoUrlMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The non-empty lines, trimmed.
		/// </summary>
		public string[] GetUrls()
		{
			ArrayList urls = new ArrayList();
			foreach (string line in urlsTextBox.Lines)
			{
				if (line.Trim().Length > 0)
				{
					urls.Add(line.Trim());
				}
			}
			return (string[])urls.ToArray(typeof(string));
		}
	}
}
