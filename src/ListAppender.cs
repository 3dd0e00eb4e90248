using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// The notice shown when the edition does not allow what was asked for.
	/// </summary>
	public class ListAppender : Form
	{
		public enum Kind
		{
			/// <summary>More than 3 connections per download asked for in the Restricted edition.</summary>
			Ⴓ
		}

		public ListAppender(Kind kind)
		{
			Label text = new Label();
			text.Text = "This edition allows at most 3 connections per download. Register to use more.";
			text.Location = new Point(12, 12);
			text.Size = new Size(296, 40);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(233, 60);
			Controls.Add(text);
			Controls.Add(ok);
			AcceptButton = ok;
			ClientSize = new Size(320, 95);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Restricted edition";
		}

		internal static void SetFilterIndex(FileDialog dialog, int index, int key1, int key2)
		{
			dialog.FilterIndex = index;
		}
	}
}
