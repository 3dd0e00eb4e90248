using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// The progress window of one download. DownloadPresenter fills it on every tick of
	/// statusUpdater; PathPresenter answers its buttons.
	/// </summary>
	public class ControlSizeHelper : Form
	{
		public Label urlLabel;
		public Label fileNameLabel;
		public Label statusLabel;
		public Label completionLabel;
		public Label detailsLabel;
		public Label queueLabel;
		public ProgressBar progressBar;
		public BarChartControl previewPanel;
		public ListView segmentsListView;
		public TextBox logTextBox;
		public CheckBox openFileCheckBox;
		public CheckBox openFolderCheckBox;
		public CheckBox closeCheckBox;
		public Button actionButton;
		public Button openButton;
		public Button openFolderButton;
		public Button cancelButton;
		public Button exitButton;
		public Timer statusUpdater;
		private DownloadItem item;
		private DownloadPresenter presenter;
		private PathPresenter buttonHandler;

		public ControlSizeHelper(MainForm owner, DownloadItem item)
		{
			this.item = item;
			InitializeComponent();
			this.Icon = MainForm.AppIcon;
			presenter = new DownloadPresenter(this);
			buttonHandler = new PathPresenter(owner, this);
			EventHandler click = new EventHandler(buttonHandler.OnEvent);
			foreach (Button button in new Button[] { actionButton, openButton, openFolderButton, cancelButton, exitButton })
			{
				button.Click += click;
			}
			statusUpdater.Tick += delegate { presenter.RefreshState(); };
			FormClosing += OnClosing;
			FormClosed += delegate
			{
				statusUpdater.Stop();
				if (this.item.View == this)
				{
					this.item.View = null;
				}
			};
			statusUpdater.Start();
			presenter.RefreshState();
		}

		public Button openFileButton { get { return openButton; } }
		public Button closeButton { get { return cancelButton; } }
		public Button PauseButton { get { return actionButton; } }
		public BarChartControl StatusPanel { get { return previewPanel; } }

		public DownloadItem GetItem()
		{
			return item;
		}

		public void SetTitle(string text)
		{
			Text = text;
		}

		/// <summary>
		/// Hides the window; it stays with its item and is shown again by ShowDetails.
		/// </summary>
		public void CloseView()
		{
			statusUpdater.Stop();
			Hide();
		}

		private void OnClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason != CloseReason.UserClosing)
			{
				return;
			}
			buttonHandler.HandleFormClosing(sender, e);
			// A confirmed close has hidden the window already; it is kept for the next ShowDetails.
			e.Cancel = true;
		}

		public static void ShowDetails(DownloadItem item, MainForm form)
		{
			if (item.View == null)
			{
				item.View = new ControlSizeHelper(form, item);
			}
			item.View.statusUpdater.Start();
			item.View.Show();
			item.View.Activate();
		}

		internal static void SetSize(Control control, Size size, int key1, int key2)
		{
			control.Size = size;
		}

		internal static void SetEnabled(Control control, bool value, int key1, int key2)
		{
			control.Enabled = value;
		}

		internal static void SetAutoSize(Control control, bool value, int key1, int key2)
		{
			control.AutoSize = value;
		}

		private Label AddCaption(string text, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.Location = new Point(8, y);
			label.Size = new Size(70, 18);
			Controls.Add(label);
			Label value = new Label();
			value.Location = new Point(80, y);
			value.Size = new Size(372, 18);
			value.AutoEllipsis = true;
			Controls.Add(value);
			return value;
		}

		private CheckBox AddCheckBox(string text, int x, int width)
		{
			CheckBox box = new CheckBox();
			box.Text = text;
			box.Location = new Point(x, 352);
			box.Size = new Size(width, 20);
			Controls.Add(box);
			return box;
		}

		private Button AddButton(string text, int x)
		{
			Button button = new Button();
			button.Text = text;
			button.Location = new Point(x, 380);
			button.Size = new Size(84, 24);
			Controls.Add(button);
			return button;
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			urlLabel = AddCaption("Address:", 8);
			fileNameLabel = AddCaption("File:", 28);
			statusLabel = AddCaption("Status:", 48);
			completionLabel = AddCaption("Progress:", 68);
			completionLabel.Size = new Size(120, 18);
			detailsLabel = new Label();
			detailsLabel.Location = new Point(204, 68);
			detailsLabel.Size = new Size(248, 18);
			Controls.Add(detailsLabel);
			queueLabel = AddCaption("Queue:", 88);
			progressBar = new ProgressBar();
			progressBar.Location = new Point(8, 112);
			progressBar.Size = new Size(444, 18);
			progressBar.Minimum = 0;
			progressBar.Maximum = 100;
			previewPanel = new BarChartControl(item);
			previewPanel.Location = new Point(8, 136);
			segmentsListView = new ListView();
			segmentsListView.View = View.Details;
			segmentsListView.FullRowSelect = true;
			segmentsListView.Location = new Point(8, 158);
			segmentsListView.Size = new Size(444, 110);
			segmentsListView.Columns.Add("Part", 50, HorizontalAlignment.Left);
			segmentsListView.Columns.Add("Bytes", 120, HorizontalAlignment.Right);
			segmentsListView.Columns.Add("State", 250, HorizontalAlignment.Left);
			logTextBox = new TextBox();
			logTextBox.Multiline = true;
			logTextBox.ReadOnly = true;
			logTextBox.ScrollBars = ScrollBars.Vertical;
			logTextBox.Location = new Point(8, 274);
			logTextBox.Size = new Size(444, 70);
			Controls.AddRange(new Control[] { progressBar, previewPanel, segmentsListView, logTextBox });
			openFileCheckBox = AddCheckBox("Open file when done", 8, 145);
			openFolderCheckBox = AddCheckBox("Open folder when done", 155, 165);
			closeCheckBox = AddCheckBox("Close when done", 325, 130);
			actionButton = AddButton("Pause", 8);
			openButton = AddButton("Open", 96);
			openFolderButton = AddButton("Open folder", 184);
			cancelButton = AddButton("Close", 272);
			exitButton = AddButton("Stop", 368);
			statusUpdater = new Timer();
			statusUpdater.Interval = 500;
			ClientSize = new Size(460, 412);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ResumeLayout(false);
		}
	}
}
