using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// Asks for the address of a new download; GetItem() returns the item built from it.
	/// </summary>
	public class SettingsDialog : Form
	{
		public const string EmptyUrlMessage = "Please enter the address of the file to download.";
		public const string BadUrlMessage = "This is not a valid web address. It must start with http:// or https://.";
		private TextBox urlTextBox;
		private DownloadItem item;

		public SettingsDialog(MainForm mainForm)
		{
			Label label = new Label();
			label.Text = "Address:";
			label.Location = new Point(8, 12);
			label.Size = new Size(60, 18);
			urlTextBox = new TextBox();
			urlTextBox.Location = new Point(70, 10);
			urlTextBox.Size = new Size(370, 20);
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.Location = new Point(284, 42);
			okButton.Click += new EventHandler(OnOk);
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.Location = new Point(365, 42);
			cancelButton.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { label, urlTextBox, okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(448, 74);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Add download";
			Icon = MainForm.AppIcon;
		}

		/// <summary>
		/// Returns the message for an address that cannot be downloaded, or null for a good one.
		/// </summary>
		public static string CheckUrl(string text)
		{
			Uri uri;
			if (text == null || text.Trim().Length == 0)
			{
				return EmptyUrlMessage;
			}
			if (!Uri.TryCreate(text.Trim(), UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) || uri.Host.Length == 0)
			{
				return BadUrlMessage;
			}
			return null;
		}

		private void OnOk(object sender, EventArgs e)
		{
			string error = CheckUrl(urlTextBox.Text);
			if (error != null)
			{
				MessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				urlTextBox.Focus();
				return;
			}
			item = new DownloadItem();
			item.Url = urlTextBox.Text.Trim();
			DialogResult = DialogResult.OK;
		}

		public DownloadItem GetItem()
		{
			return item;
		}
	}
}
