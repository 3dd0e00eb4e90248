using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace App.Ui
{
	/// <summary>
	/// The main window: builds the menus and hooks them to the listeners that route them, the
	/// toolbar, the category tree, the download list, the status bar, the tray icon and the drop
	/// window, and holds the session, downloads, categories and window settings.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Sort slots, one per list column in FillItemRow's order.
		/// </summary>
		public enum MenuSlot : byte
		{
			Name,
			Size,
			State,
			Progress,
			TimeLeft,
			Speed,
			Added,
			Address
		}

		public enum PlatformKind
		{
			Unspecified = 0,
			Registered,
			Restricted,
			Website,
			Product
		}

		public delegate void ItemVisitor(object kind, DownloadItem item, MainForm form);

		private const string SettingsPath = "Software\\AppUi";

		private const string EditionValue = "Edition";

		public static readonly Icon AppIcon = CreateBlankIcon(Color.SteelBlue);

		private static readonly Icon HighlightIcon = CreateBlankIcon(Color.Orange);

		public static CookieBundle CookieJar = new CookieBundle();

		private static RegistryKey settingsKey;

		private static PlatformKind platformKind;

		private static MainForm instance;

		// File menu (MainForm3)
		public MenuItem AddUrlMenuItem;
		public MenuItem AddListMenuItem;
		public MenuItem ImportMenuItem;
		public MenuItem ExportMenuItem;
		public MenuItem DropWindowMenuItem;
		public MenuItem ExitMenuItem;
		// Download menu: the eleven item commands (FileCommands)
		public MenuItem ResumeMenuItem;
		public MenuItem PauseMenuItem;
		public MenuItem OpenFileMenuItem;
		public MenuItem OpenFolderMenuItem;
		public MenuItem MoveToTopMenuItem;
		public MenuItem MoveToBottomMenuItem;
		public MenuItem RemoveMenuItem;
		public MenuItem RestartMenuItem;
		public MenuItem ExternalToolMenuItem;
		public MenuItem HideMenuItem;
		public MenuItem PropertiesMenuItem;
		// Queue menu: the seven all-downloads commands (DownloadMenuController)
		public MenuItem StopRunningMenuItem;
		public MenuItem ResumeStoppedMenuItem;
		public MenuItem RemoveCompletedMenuItem;
		public MenuItem StartAllMenuItem;
		public MenuItem StopAllMenuItem;
		public MenuItem OptionsPageMenuItem;
		public MenuItem FolderOptionsMenuItem;
		// View menu (MenuController)
		public MenuItem CategoriesMenuItem;
		public MenuItem StatusBarMenuItem;
		public MenuItem SortMenuItem;
		// Help menu (FormActions)
		public MenuItem HelpMenuItem;
		public MenuItem HomePageMenuItem;
		public MenuItem VersionPageMenuItem;
		public MenuItem UpdateMenuItem;
		public MenuItem PurchaseMenuItem;
		public MenuItem RegisterMenuItem;
		public MenuItem AboutMenuItem;

		public ContextMenu TrayMenu;
		public NotifyIcon TrayIcon;
		public ImageList StatusImages;
		public TreeView CategoryTree;
		public DropIconForm DropWindow;
		public FileCommands DownloadCommands;
		public ProgressMonitor ProgressTracker;
		public SessionShutdown ShutdownService;

		private MainMenu mainMenu;
		private MainForm3 fileMenu;
		private DownloadMenuController queueMenu;
		private MenuController viewMenu;
		private FormActions helpMenu;
		private MenuStateController menuState;
		private ModeToolBar toolBar;
		private MenuItem[] toolBarItems;
		private StatusBar statusBar;
		private ItemListControl itemList;
		private MenuItem trayDropItem;
		private Timer refreshTimer;
		private ConnectionContext session;
		private WindowManager downloads;
		private ItemList categories;
		private ImageListSetup windowSettings;
		private ListFilter filter;

		public MainForm()
		{
			instance = this;
			platformKind = (PlatformKind)(int)AppSettingsKey.GetValue(EditionValue, 0);
			session = ConnectionContext.Load();
			categories = ItemList.Load();
			downloads = new WindowManager();
			DownloadItem.LoadAll(downloads);
			windowSettings = ImageListSetup.Load();
			filter = new ListFilter(this);
			Text = AppVersion;
			Icon = AppIcon;
			BuildMenus();
			BuildWindow();
			ProgressTracker = new ProgressMonitor(this);
			ShutdownService = new SessionShutdown(this, fileMenu);
			ApplyWindowSettings();
			refreshTimer = new Timer();
			refreshTimer.Interval = 1000;
			refreshTimer.Tick += new EventHandler(OnRefreshTick);
			refreshTimer.Start();
		}

		public string AppVersion
		{
			get { return "App.Ui " + Application.ProductVersion; }
		}

		public PlatformKind CurrentState
		{
			get { return platformKind; }
		}

		public static RegistryKey AppSettingsKey
		{
			get
			{
				lock (typeof(MainForm))
				{
					if (settingsKey == null)
					{
						settingsKey = Registry.CurrentUser.CreateSubKey(SettingsPath);
					}
					return settingsKey;
				}
			}
		}

		public static void CloseRegistry()
		{
			lock (typeof(MainForm))
			{
				if (settingsKey != null)
				{
					settingsKey.Close();
					settingsKey = null;
				}
			}
		}

		/// <summary>
		/// Registration answer: keeps the edition it reports and stores it for the next start.
		/// </summary>
		public static void ApplyConfig(RegistrationAnswer result)
		{
			platformKind = result.State;
			AppSettingsKey.SetValue(EditionValue, (int)platformKind);
		}

		public static string DescribeKind(PlatformKind kind)
		{
			return kind.ToString();
		}

		/// <summary>
		/// The program to start with the system.
		/// </summary>
		public static string GetExecutablePath()
		{
			return Application.ExecutablePath;
		}

		/// <summary>
		/// The folder the program runs from, with a trailing separator.
		/// </summary>
		public static string GetProgramFolder()
		{
			return AppDomain.CurrentDomain.BaseDirectory;
		}

		public static void RunProcess(string directory, string fileName, string arguments, bool waitForExit, out int exitCode)
		{
			exitCode = 0;
			ProcessStartInfo info = new ProcessStartInfo(directory.Length > 0 ? Path.Combine(directory, fileName) : fileName, arguments);
			info.WorkingDirectory = directory;
			Process process = Process.Start(info);
			if (waitForExit && process != null)
			{
				process.WaitForExit();
				exitCode = process.ExitCode;
			}
		}

		public static void OnItemUpdated(DownloadItem item)
		{
			if (instance != null)
			{
				instance.itemList.UpdateItem(item);
			}
		}

		public ConnectionContext GetSessionState() { return session; }

		public WindowManager GetDownloads() { return downloads; }

		public ItemListControl GetItemManager() { return itemList; }

		public ItemList GetCategories() { return categories; }

		public ImageListSetup GetWindowSettings() { return windowSettings; }

		public ListFilter GetFilter() { return filter; }

		public Menu GetMainMenu() { return mainMenu; }

		public Control GetStatusBar() { return statusBar; }

		public DownloadItem GetCurrentItem() { return itemList.GetSelectedItem(); }

		public DownloadItem[] GetSelectedItems() { return itemList.GetSelectedItems(); }

		public bool IsTreeVisible() { return CategoriesMenuItem.Checked; }

		public bool IsStatusBarVisible() { return StatusBarMenuItem.Checked; }

		/// <summary>
		/// True on a first start, when no window settings were saved yet.
		/// </summary>
		public bool IsFirstStart() { return !windowSettings.Loaded; }

		public MenuSlot GetSelectedSlot()
		{
			foreach (MenuItem item in SortMenuItem.MenuItems)
			{
				if (item.Checked)
				{
					return (MenuSlot)item.Index;
				}
			}
			return MenuSlot.Name;
		}

		/// <summary>
		/// Opens the add-download window for the item; it shows itself once the address is probed.
		/// </summary>
		public void StartItem(DownloadItem item)
		{
			new ConnectionForm(this, item, new ConnectionForm.ProxySettings());
		}

		/// <summary>
		/// One item changed state: the list and counters follow.
		/// </summary>
		public void OnItemChanged(DownloadItem item)
		{
			RefreshCounters();
		}

		public void OnItemCompleted(DownloadItem item)
		{
			RefreshCounters();
		}

		/// <summary>
		/// Pauses and starts again the running downloads (the options window asks for it when the
		/// download folder moves to another drive).
		/// </summary>
		public void Restart()
		{
			foreach (DownloadItem item in downloads.GetItemsByState(ItemState.Downloading))
			{
				FileCommands.PauseItem(item, this);
				FileCommands.StartItemDownload(item, this);
			}
			RefreshCounters();
		}

		/// <summary>
		/// Shows the filtered downloads, updates the tree counts and the status bar and the enabled
		/// menu items. Safe to call from any thread.
		/// </summary>
		public void RefreshCounters()
		{
			if (InvokeRequired)
			{
				if (IsHandleCreated)
				{
					BeginInvoke(new MethodInvoker(RefreshCounters));
				}
				return;
			}
			itemList.ResetList();
			UpdateStatus();
			RefreshMenus();
		}

		private void UpdateStatus()
		{
			int hidden = downloads.HiddenItems.Count;
			foreach (DownloadItem item in downloads.ShownItems)
			{
				hidden += item.Hidden ? 1 : 0;
			}
			statusBar.Text = string.Format("{0} downloads, {1} running, {2} waiting, {3} completed, {4} hidden",
				downloads.ShownItems.Count + downloads.HiddenItems.Count, downloads.CountByState(ItemState.Downloading), downloads.CountByState(ItemState.Waiting),
				downloads.CountByState(ItemState.Completed), hidden);
		}

		internal void RefreshMenus()
		{
			menuState.RefreshState();
			DownloadItem current = GetCurrentItem();
			HideMenuItem.Checked = current != null && current.Hidden;
			for (int i = 0; i < toolBarItems.Length; i++)
			{
				if (toolBarItems[i] != null && toolBar.Buttons[i].Enabled != toolBarItems[i].Enabled)
				{
					toolBar.Buttons[i].Enabled = toolBarItems[i].Enabled;
					toolBar.Invalidate();
				}
			}
		}

		private void OnRefreshTick(object sender, EventArgs e)
		{
			// Download threads change the queue lists while they run; a tick that meets such a change
			// is skipped and the next one shows it.
			try
			{
				itemList.GetRefreshScheduler().RefreshState();
				UpdateStatus();
				RefreshMenus();
			}
			catch (InvalidOperationException)
			{
			}
		}

		private MenuItem AddItem(Menu menu, string text, IEventListener listener)
		{
			MenuItem item = new MenuItem(text, new EventHandler(listener.OnEvent));
			menu.MenuItems.Add(item);
			return item;
		}

		private static MenuItem Relay(string text, MenuItem target)
		{
			return new MenuItem(text, delegate { target.PerformClick(); });
		}

		private void BuildMenus()
		{
			fileMenu = new MainForm3(this);
			queueMenu = new DownloadMenuController(this);
			DownloadCommands = new FileCommands(this);
			viewMenu = new MenuController(this);
			helpMenu = new FormActions(this);
			menuState = new MenuStateController(this);
			mainMenu = new MainMenu();

			MenuItem file = mainMenu.MenuItems.Add("&File");
			AddUrlMenuItem = AddItem(file, "&Add URL...", fileMenu);
			AddListMenuItem = AddItem(file, "Add &several URLs...", fileMenu);
			ImportMenuItem = AddItem(file, "&Import URL list...", fileMenu);
			ExportMenuItem = AddItem(file, "&Export URL list...", fileMenu);
			file.MenuItems.Add("-");
			DropWindowMenuItem = AddItem(file, "&Drop window", fileMenu);
			file.MenuItems.Add("-");
			ExitMenuItem = AddItem(file, "E&xit", fileMenu);

			MenuItem download = mainMenu.MenuItems.Add("&Download");
			ResumeMenuItem = AddItem(download, "&Resume", DownloadCommands);
			PauseMenuItem = AddItem(download, "&Pause", DownloadCommands);
			OpenFileMenuItem = AddItem(download, "&Open file", DownloadCommands);
			OpenFolderMenuItem = AddItem(download, "Open &folder", DownloadCommands);
			MoveToTopMenuItem = AddItem(download, "Move to &top", DownloadCommands);
			MoveToBottomMenuItem = AddItem(download, "Move to &bottom", DownloadCommands);
			RemoveMenuItem = AddItem(download, "Re&move...", DownloadCommands);
			RestartMenuItem = AddItem(download, "Re&start from zero", DownloadCommands);
			ExternalToolMenuItem = AddItem(download, "Run e&xternal tool", DownloadCommands);
			HideMenuItem = AddItem(download, "&Hide", DownloadCommands);
			PropertiesMenuItem = AddItem(download, "Propert&ies...", DownloadCommands);

			MenuItem queue = mainMenu.MenuItems.Add("&Queue");
			StopRunningMenuItem = AddItem(queue, "Stop &running", queueMenu);
			ResumeStoppedMenuItem = AddItem(queue, "&Resume stopped", queueMenu);
			RemoveCompletedMenuItem = AddItem(queue, "Remove &completed...", queueMenu);
			StartAllMenuItem = AddItem(queue, "&Start all", queueMenu);
			StopAllMenuItem = AddItem(queue, "S&top all", queueMenu);
			OptionsPageMenuItem = AddItem(queue, "&Options...", queueMenu);
			FolderOptionsMenuItem = AddItem(queue, "&Folder options...", queueMenu);

			MenuItem view = mainMenu.MenuItems.Add("&View");
			CategoriesMenuItem = AddItem(view, "&Categories", viewMenu);
			StatusBarMenuItem = AddItem(view, "&Status bar", viewMenu);
			SortMenuItem = view.MenuItems.Add("Sort &by");
			foreach (string name in new string[] { "&Name", "&Size", "S&tate", "&Progress", "Time &left", "S&peed", "&Added", "Add&ress" })
			{
				AddItem(SortMenuItem, name, viewMenu).RadioCheck = true;
			}

			MenuItem help = mainMenu.MenuItems.Add("&Help");
			HelpMenuItem = AddItem(help, "&Help", helpMenu);
			HomePageMenuItem = AddItem(help, "Home &page", helpMenu);
			VersionPageMenuItem = AddItem(help, "&Version page", helpMenu);
			UpdateMenuItem = AddItem(help, "Check for &updates...", helpMenu);
			help.MenuItems.Add("-");
			PurchaseMenuItem = AddItem(help, "P&urchase", helpMenu);
			RegisterMenuItem = AddItem(help, "&Register...", helpMenu);
			help.MenuItems.Add("-");
			AboutMenuItem = AddItem(help, "&About...", helpMenu);
			Menu = mainMenu;

			TrayMenu = new ContextMenu();
			TrayMenu.MenuItems.Add("&Show window", new EventHandler(OnShowFromTray));
			TrayMenu.MenuItems.Add(Relay("&Add URL...", AddUrlMenuItem));
			TrayMenu.MenuItems.Add(trayDropItem = Relay("&Drop window", DropWindowMenuItem));
			TrayMenu.MenuItems.Add(Relay("&Start all", StartAllMenuItem));
			TrayMenu.MenuItems.Add(Relay("S&top all", StopAllMenuItem));
			TrayMenu.MenuItems.Add("-");
			TrayMenu.MenuItems.Add(Relay("E&xit", ExitMenuItem));
			TrayMenu.Popup += delegate { trayDropItem.Checked = DropWindowMenuItem.Checked; };
		}

		private void BuildWindow()
		{
			StatusImages = new ImageList();
			StatusImages.ColorDepth = ColorDepth.Depth32Bit;
			StatusImages.ImageSize = new Size(32, 32);
			for (int i = 0; i < 26; i++)
			{
				StatusImages.Images.Add(CreateBlankBitmap(32, i < 13 ? Color.LightSteelBlue : Color.SteelBlue));
			}
			toolBar = new ModeToolBar(this);
			toolBar.Dock = DockStyle.Top;
			toolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnToolBarClick);
			// The menu item each button index runs (and takes its enabled state from); null for the
			// buttons handled in OnToolBarClick.
			toolBarItems = new MenuItem[] { AddUrlMenuItem, AddListMenuItem, null, null, OptionsPageMenuItem, ResumeMenuItem, PauseMenuItem, DropWindowMenuItem, ImportMenuItem, ExportMenuItem, UpdateMenuItem, null, AboutMenuItem };

			statusBar = new StatusBar();
			statusBar.Dock = DockStyle.Bottom;

			CategoryTree = new TreeView();
			CategoryTree.Dock = DockStyle.Left;
			CategoryTree.Width = 170;
			CategoryTree.HideSelection = false;
			CategoryTree.AfterSelect += new TreeViewEventHandler(OnTreeSelect);
			CategoryTree.DoubleClick += delegate { EditCategory(); };
			CategoryTree.ContextMenu = new ContextMenu(new MenuItem[]
			{
				new MenuItem("&Add category...", delegate { AddCategory(); }),
				new MenuItem("&Edit category...", delegate { EditCategory(); })
			});
			Splitter splitter = new Splitter();
			splitter.Dock = DockStyle.Left;

			itemList = new ItemListControl(this);
			itemList.Dock = DockStyle.Fill;

			Controls.Add(itemList);
			Controls.Add(splitter);
			Controls.Add(CategoryTree);
			Controls.Add(toolBar);
			Controls.Add(statusBar);

			TrayIcon = new NotifyIcon();
			TrayIcon.Icon = AppIcon;
			TrayIcon.Text = "App.Ui";
			TrayIcon.ContextMenu = TrayMenu;
			TrayIcon.DoubleClick += new EventHandler(OnShowFromTray);
			TrayIcon.Visible = true;
		}

		/// <summary>
		/// Puts back what MainForm3 saved at the last exit and fills the tree and the list.
		/// </summary>
		private void ApplyWindowSettings()
		{
			ImageListSetup settings = windowSettings;
			if (settings.Loaded)
			{
				StartPosition = FormStartPosition.Manual;
				Location = settings.Location;
			}
			Size = settings.Size;
			WindowState = settings.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : settings.WindowState;
			CategoriesMenuItem.Checked = settings.TreeVisible;
			StatusBarMenuItem.Checked = settings.StatusBarVisible;
			CategoryTree.Visible = settings.TreeVisible;
			statusBar.Visible = settings.StatusBarVisible;
			itemList.ApplyColumnWidths(settings.ColumnWidths);
			SortMenuItem.MenuItems[(int)settings.SortSlot].Checked = true;
			// A saved column other than Name sorts the list from the start; Name leaves the queue order.
			if (settings.Loaded && settings.SortSlot != MenuSlot.Name)
				itemList.SortBySlot(settings.SortSlot);
			toolBar.SetLabelsVisible(session.Options.ShowLabels);
			BuildTree();
			filter.Select(settings.Filter, settings.Category < categories.Items.Count ? settings.Category : -1);
			if (settings.DropVisible)
			{
				DropWindowMenuItem.Checked = true;
				fileMenu.SetDropWindowVisible(false);
			}
		}

		private void BuildTree()
		{
			ItemList.BeginTreeUpdate(CategoryTree, 0, 99);
			CategoryTree.SelectedNode = null;
			CategoryTree.Nodes.Clear();
			TreeNode queue = CategoryTree.Nodes.Add("Downloads");
			queue.Tag = ToolBarBehavior.FilterMode.Visible;
			foreach (Category category in categories.Items)
			{
				queue.Nodes.Add(category.Name).Tag = ToolBarBehavior.FilterMode.Visible;
			}
			CategoryTree.Nodes.Add("Hidden").Tag = ToolBarBehavior.FilterMode.Hidden;
			CategoryTree.Nodes.Add("All").Tag = ToolBarBehavior.FilterMode.All;
			queue.Expand();
			CategoryTree.EndUpdate();
		}

		/// <summary>
		/// Marks the tree node that shows the current filter.
		/// </summary>
		internal void SelectFilterNode()
		{
			foreach (TreeNode node in CategoryTree.Nodes)
			{
				if ((ToolBarBehavior.FilterMode)node.Tag != filter.GetMode())
				{
					continue;
				}
				TreeNode target = filter.GetCategory() >= 0 && filter.GetCategory() < node.Nodes.Count ? node.Nodes[filter.GetCategory()] : node;
				if (CategoryTree.SelectedNode != target)
				{
					CategoryTree.SelectedNode = target;
				}
				return;
			}
		}

		private void OnTreeSelect(object sender, TreeViewEventArgs e)
		{
			int index = -1;
			if (e.Node.Parent != null)
			{
				string name = Category.GetNodeText(e.Node, 0, 0);
				for (int i = 0; i < categories.Items.Count && index < 0; i++)
				{
					if (((Category)categories.Items[i]).Name == name)
					{
						index = i;
					}
				}
			}
			ToolBarBehavior.FilterMode mode = (ToolBarBehavior.FilterMode)e.Node.Tag;
			// The queue node shows the downloads in queue order again, unsorted, and Sort by goes back to Name.
			if (e.Node.Parent == null && mode == ToolBarBehavior.FilterMode.Visible && e.Action != TreeViewAction.Unknown)
			{
				itemList.SetSorterEnabled(false);
				SortMenuItem.MenuItems[(int)GetSelectedSlot()].Checked = false;
				SortMenuItem.MenuItems[(int)MenuSlot.Name].Checked = true;
				filter.Select(mode, index);
			}
			else if (mode != filter.GetMode() || index != filter.GetCategory())
			{
				filter.Select(mode, index);
			}
		}

		private void AddCategory()
		{
			CategoryForm form = new CategoryForm(this);
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				categories.AddEntry(form.ReadCategory());
				categories.Save();
				BuildTree();
				SelectFilterNode();
			}
			form.Dispose();
		}

		private void EditCategory()
		{
			TreeNode node = CategoryTree.SelectedNode;
			if (node == null || node.Parent == null || filter.GetCategory() < 0)
			{
				return;
			}
			Category category = (Category)categories.Items[filter.GetCategory()];
			CategoryForm form = new CategoryForm(category, this);
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				Category edited = form.ReadCategory();
				category.Name = edited.Name;
				category.Extensions = edited.Extensions;
				category.Folder = edited.Folder;
				categories.Save();
				node.Text = category.Name;
				RefreshCounters();
			}
			form.Dispose();
		}

		private void OnToolBarClick(object sender, ToolBarButtonClickEventArgs e)
		{
			int index = toolBar.Buttons.IndexOf(e.Button);
			if (index == 2)
			{
				queueMenu.OnStartAllClick(sender, e);
			}
			else if (index == 3)
			{
				queueMenu.OnStopAllClick(sender, e);
			}
			else if (e.Button == toolBar.TwelfthButton)
			{
				toolBar.SetLabelsVisible(e.Button.Pushed);
			}
			else if (toolBarItems[index].Enabled)
			{
				toolBarItems[index].PerformClick();
			}
		}

		private void OnShowFromTray(object sender, EventArgs e)
		{
			Show();
			if (WindowState == FormWindowState.Minimized)
			{
				WindowState = FormWindowState.Normal;
			}
			Activate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Minimized, the window leaves the taskbar and lives on in the tray icon.
			if (WindowState == FormWindowState.Minimized && TrayIcon != null)
			{
				Hide();
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (ProgressTracker != null)
			{
				ProgressTracker.Highlight(false);
			}
		}

		/// <summary>
		/// Closing the window runs the same exit sequence as the Exit item; it is refused while a
		/// download runs.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.CloseReason == CloseReason.UserClosing && !e.Cancel)
			{
				e.Cancel = !fileMenu.ConfirmExit();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				refreshTimer.Dispose();
				TrayIcon.Dispose();
				if (DropWindow != null)
				{
					DropWindow.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private static Bitmap CreateBlankBitmap(int size, Color color)
		{
			Bitmap bitmap = new Bitmap(size, size);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(color);
			}
			return bitmap;
		}

		private static Icon CreateBlankIcon(Color color)
		{
			return Icon.FromHandle(CreateBlankBitmap(16, color).GetHicon());
		}

		/// <summary>
		/// The list filter (GetFilter): which downloads the list shows, chosen in the tree.
		/// </summary>
		public class ListFilter
		{
			private MainForm form;

			private ToolBarBehavior.FilterMode mode = ToolBarBehavior.FilterMode.Visible;

			private int category = -1;

			public ListFilter(MainForm form)
			{
				this.form = form;
			}

			public void Select(ToolBarBehavior.FilterMode mode, int category)
			{
				this.mode = mode;
				this.category = category;
				form.SelectFilterNode();
				form.RefreshCounters();
			}

			public ToolBarBehavior.FilterMode GetMode() { return mode; }

			public int GetCategory() { return category; }

			/// <summary>
			/// Moving items to the top or bottom needs the list to show the plain queue, row for row.
			/// </summary>
			public bool CanMoveItems()
			{
				ListView list = form.itemList.GetListView();
				return mode == ToolBarBehavior.FilterMode.Visible && category < 0 && list.ListViewItemSorter == null && list.Items.Count == form.downloads.ShownItems.Count;
			}

			/// <summary>
			/// The downloads to list. Items with the Hidden flag (FileCommands.ToggleHidden) leave
			/// the queue view and show under the hidden one.
			/// </summary>
			public ArrayList GetItems()
			{
				Category selected = category >= 0 ? (Category)form.categories.Items[category] : null;
				ArrayList items = form.downloads.FilterItems(mode == ToolBarBehavior.FilterMode.Hidden ? ToolBarBehavior.FilterMode.All : mode, selected);
				if (mode == ToolBarBehavior.FilterMode.All)
				{
					return items;
				}
				ArrayList result = new ArrayList();
				foreach (DownloadItem item in items)
				{
					if ((mode == ToolBarBehavior.FilterMode.Hidden) == (item.Hidden || item.State == ItemState.Hidden))
					{
						result.Add(item);
					}
				}
				return result;
			}

			/// <summary>
			/// Stores the view toggles and the filter with the window settings.
			/// </summary>
			public void Save()
			{
				ImageListSetup settings = form.windowSettings;
				settings.TreeVisible = form.IsTreeVisible();
				settings.StatusBarVisible = form.IsStatusBarVisible();
				settings.Filter = mode;
				settings.Category = category;
				settings.Save();
			}
		}

		/// <summary>
		/// Tells whether a download still runs and highlights the tray icon when one ends.
		/// </summary>
		public class ProgressMonitor
		{
			private MainForm form;

			public ProgressMonitor(MainForm form)
			{
				this.form = form;
			}

			/// <summary>
			/// True when no download runs, so the program may exit.
			/// </summary>
			public bool IsIdle()
			{
				return form.downloads.CountByState(ItemState.Downloading) == 0;
			}

			public void Highlight(bool on)
			{
				if (form.InvokeRequired)
				{
					form.BeginInvoke(new MethodInvoker(delegate { Highlight(on); }));
					return;
				}
				form.TrayIcon.Icon = on && !form.ContainsFocus ? HighlightIcon : AppIcon;
			}
		}

		/// <summary>
		/// Used by the completion power actions: Stop saves everything before the machine goes
		/// down, Close runs the normal exit.
		/// </summary>
		public class SessionShutdown
		{
			private MainForm form;

			private MainForm3 actions;

			public SessionShutdown(MainForm form, MainForm3 actions)
			{
				this.form = form;
				this.actions = actions;
			}

			public void Stop()
			{
				if (form.InvokeRequired)
				{
					form.Invoke(new MethodInvoker(Stop));
					return;
				}
				actions.CaptureWindowSettings();
				actions.SaveSettings();
				actions.SaveAutoStart();
				form.TrayIcon.Visible = false;
				CloseRegistry();
			}

			public void Close()
			{
				form.BeginInvoke(new MethodInvoker(actions.ExitIfConfirmed));
			}
		}
	}
}
