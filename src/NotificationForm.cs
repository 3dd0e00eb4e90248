using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// A small window in the corner of the screen telling of a finished or failed download, or
	/// asking whether the power action may run once all downloads are done.
	/// </summary>
	public class NotificationForm : Form
	{
		private static readonly ArrayList openForms = new ArrayList();
		private NotificationKind kind;
		private DownloadItem item;
		private MainForm mainForm;
		private Label messageLabel;
		private Timer countdown;
		private int secondsLeft = 30;

		public NotificationForm(NotificationKind kind, DownloadItem item, MainForm form)
		{
			this.kind = kind;
			this.item = item;
			this.mainForm = form;
			this.Text = kind == NotificationKind.ShutdownPrompt ? "Downloads finished" : "Download";
			this.Icon = MainForm.AppIcon;
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.ClientSize = new Size(320, 96);
			this.messageLabel = new Label();
			this.messageLabel.Location = new Point(8, 8);
			this.messageLabel.Size = new Size(304, 52);
			this.Controls.Add(this.messageLabel);
			if (kind == NotificationKind.ShutdownPrompt)
			{
				this.StartPosition = FormStartPosition.CenterScreen;
				this.AcceptButton = this.AddButton("OK", 152, DialogResult.OK, null);
				this.CancelButton = this.AddButton("Cancel", 236, DialogResult.Cancel, null);
				this.countdown = new Timer();
				this.countdown.Interval = 1000;
				this.countdown.Tick += new EventHandler(this.OnTick);
				this.countdown.Start();
				this.ShowCountdown();
			}
			else
			{
				this.StartPosition = FormStartPosition.Manual;
				Rectangle area = Screen.PrimaryScreen.WorkingArea;
				// Each open notification pushes the new one up, so none hides another.
				this.Location = new Point(area.Right - this.Width - 8, area.Bottom - (this.Height + 8) * (openForms.Count + 1));
				string name = item.FileName + "\n" + item.LocalPath;
				if (kind == NotificationKind.Completed)
				{
					this.messageLabel.Text = "Download complete:\n" + name;
					this.AddButton("Open", 68, DialogResult.None, new EventHandler(this.OnOpen));
					this.AddButton("Open folder", 152, DialogResult.None, new EventHandler(this.OnOpenFolder));
				}
				else
				{
					this.messageLabel.Text = "Download failed:\n" + item.FileName + (item.Message != null ? "\n" + item.Message : "");
				}
				this.CancelButton = this.AddButton("Close", 236, DialogResult.None, new EventHandler(this.OnClose));
			}
			this.Load += new EventHandler(this.OnLoadForm);
			this.Closed += new EventHandler(this.OnClosedForm);
		}

		private Button AddButton(string text, int left, DialogResult result, EventHandler handler)
		{
			Button button = new Button();
			button.Text = text;
			button.Location = new Point(left, 66);
			button.Size = new Size(76, 23);
			button.DialogResult = result;
			if (handler != null)
			{
				button.Click += handler;
			}
			this.Controls.Add(button);
			return button;
		}

		private void ShowCountdown()
		{
			this.messageLabel.Text = string.Format("All downloads are finished.\n{0} runs in {1} s. Press Cancel to stop it.", this.mainForm.GetSessionState().Completion.Action, this.secondsLeft);
		}

		private void OnTick(object sender, EventArgs e)
		{
			if (--this.secondsLeft <= 0)
			{
				this.countdown.Stop();
				this.DialogResult = DialogResult.OK;
				return;
			}
			this.ShowCountdown();
		}

		private void OnOpen(object sender, EventArgs e)
		{
			FileCommands.OpenFile(this, this.item.LocalPath);
			this.Close();
		}

		private void OnOpenFolder(object sender, EventArgs e)
		{
			FileCommands.OpenContainingFolder(this, this.item.LocalPath);
			this.Close();
		}

		private void OnClose(object sender, EventArgs e)
		{
			this.Close();
		}

		private void OnLoadForm(object sender, EventArgs e)
		{
			lock (openForms)
			{
				openForms.Add(this);
			}
		}

		private void OnClosedForm(object sender, EventArgs e)
		{
			if (this.countdown != null)
			{
				this.countdown.Stop();
			}
			lock (openForms)
			{
				openForms.Remove(this);
			}
		}

		/// <summary>
		/// Shows the window on the main window's thread, whatever thread asks.
		/// </summary>
		internal void Popup()
		{
			this.mainForm.BeginInvoke(new MethodInvoker(this.Show));
		}

		/// <summary>
		/// Called through MainForm.ItemVisitor on the main window's thread.
		/// </summary>
		public static void Display(object kind, DownloadItem item, MainForm form)
		{
			new NotificationForm((NotificationKind)kind, item, form).Show();
		}

		public static void CloseAll()
		{
			lock (openForms)
			{
				foreach (Form form in (ArrayList)openForms.Clone())
				{
					form.BeginInvoke(new MethodInvoker(form.Close));
				}
			}
		}

		public enum NotificationKind
		{
			Completed = 0,
			Failed = 1,
			ShutdownPrompt = 2,
		}
	}
}
