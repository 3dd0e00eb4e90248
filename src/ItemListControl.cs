/*
 * Shows download items as rows of a details list view, with a context menu of item commands and
 * sortable columns. Each row keeps its DownloadItem in Tag, and FindRow locates a row by scanning
 * for that exact reference; ResetList, RemoveItem, SelectItem and UpdateItem all depend on it.
 * Rows are filled by FillItemRow, which writes the eight cells in the same order as the eight
 * columns. Every new row appends one icon to the small image list and points at it by position.
 * The nested comparer orders rows by size, state rank, whole-percent progress, speed, added date
 * or cell text, and reverses the order when descending.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
	public class ItemListControl : UserControl
	{
		private ListView listView;

		public MenuItem MenuResume;

		public MenuItem MenuPause;

		public MenuItem MenuOpenFile;

		public MenuItem MenuOpenFolder;

		public MenuItem MenuRemove;

		public MenuItem MenuRestart;

		public MenuItem MenuExternalTool;

		public MenuItem MenuHide;

		public MenuItem MenuProperties;

		/// <summary>
		/// Read by the context menu handler and by the event lambdas set up in InitializeComponent.
		/// </summary>
		internal MainForm mainForm;

		private RefreshScheduler refreshScheduler;
		
		private ListItemSorter sorter;

		public MenuItem MenuMoveToBottom;

		public MenuItem MenuMoveToTop;

		/// <summary>
		/// Owns the small image list created in InitializeComponent and is disposed with the
		/// control.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		private ArrayList entries = new ArrayList();
		
		public ItemListControl(MainForm owner)
		{
			// Assigned before InitializeComponent, because that method builds the
			// ContextMenuHandler with mainForm and its lambdas read it.
			mainForm = owner;
			refreshScheduler = new RefreshScheduler(this, owner.GetDownloads());
			refreshScheduler.StartTimer();
			InitializeComponent();
			ControlSetup.DoEvents(255, 227);
		}
		
		public void SetSorterEnabled(bool enabled)
		{
			// Passes either the control's comparer or null; SortBySlot passes true before every
			// sort.
			MainForm2.SetListViewSorter(listView, enabled ? sorter : null, 979, 967);
		}
		
		public RefreshScheduler GetRefreshScheduler()
		{
			return refreshScheduler;
		}
		
		public void LoadItems(ArrayList items)
		{
			ClearItems();
			// Suspends repainting so the whole batch of rows is drawn once, when EndUpdate runs.
			listView.BeginUpdate();
			foreach (DownloadItem item in items)
			{
				AddItem(item);
			}
			listView.EndUpdate();
		}
		
		public void AddItem(DownloadItem item)
		{
			// Eight empty cells give the row one subitem per column, so FillItemRow can index
			// cells 0 to 7.
			ListViewItem row = new ListViewItem(new string[8]);
			row.Tag = item;
			FillItemRow(row, item);
			// Runs after Tag is set, because the icon lookup reads the file name through row.Tag.
			OnItemCreated(row);
			listView.Items.Add(row);
		}

		public void ClearItems()
		{
			EntryList.Entry.GetListViewItems(listView, 233, 141).Clear();
			DownloadItem.GetSmallImageList(listView, 698, 659).Images.Clear();
		}
		
		public void ApplyColumnWidths(short[] widths)
		{
			// Null means no saved widths, and the current widths stay as they are.
			if (widths == null)
			{
				return;
			}
			for (int i = 0; i < widths.Length; i++)
			{
				ListViewSizing.SetColumnWidth(PageRecord.GetColumns(listView, 302, 316)[i], widths[i], 114, 114);
			}
		}
		
		public short[] GetColumnWidths()
		{
			// One entry per column, in display order, which is the order ApplyColumnWidths expects
			// back.
			short[] widths = new short[PageRecord.GetColumns(listView, 627, 609).Count];
			for (int i = 0; i < widths.Length; i++)
			{
				widths[i] = (short)CookieEditForm.ColumnWidth(PageRecord.GetColumns(listView, 726, 708)[i], 700, 717);
			}
			return widths;
		}

		/// <summary>
		/// Returns -1 both when the indices collection is null and when nothing is selected.
		/// </summary>
		public short GetFirstSelectedIndex()
		{
			if (PageCache.GetSelectedIndices(listView, 480, 484) == null)
			{
				return -1;
			}
			if (PageCache.GetSelectedIndices(listView, 51, 55).Count > 0)
			{
				return (short)PageCache.GetSelectedIndices(listView, 69, 65)[0];
			}
			return -1;
		}

		public void SortBySlot(MainForm.MenuSlot mode)
		{
			SetSorterEnabled(true);
			// The slot's byte value is used as the column index. Picking the slot that is already
			// active flips the direction. The initial column is 0, so choosing slot 0 first sorts
			// it descending.
			sorter.ToggleSortColumn((byte)mode);
			ListViewColumns.Sort(listView, 188, 237);
		}
		
		public MainForm.MenuSlot ToMenuSlot(int value)
		{
			// Narrowing through byte wraps large values, so 256 becomes slot 0 and 257 becomes
			// slot 1.
			return (MainForm.MenuSlot)(byte)value;
		}
		
		public DownloadItem GetSelectedItem()
		{
			// With several rows selected, only the first selected row's item is returned.
			if (ListCountHelper.GetSelectedItems(listView, 454, 387).Count == 0)
			{
				return null;
			}
			return (DownloadItem)ListCountHelper.GetSelectedItems(listView, 741, 672)[0].Tag;
		}

		public DownloadItem[] GetSelectedItems()
		{
			// Returns null rather than an empty array when nothing is selected, and ResetList
			// tests for that null.
			if (ListCountHelper.GetSelectedItems(listView, 547, 614).Count == 0)
			{
				return null;
			}
			DownloadItem[] items = new DownloadItem[ListCountHelper.GetSelectedItems(listView, 762, 703).Count];
			for (int i = 0; i < listView.SelectedItems.Count; i++)
			{
				items[i] = (DownloadItem)ToolbarStateUpdater.GetItemTag(ListCountHelper.GetSelectedItems(listView, 720, 661)[i], 858, 871);
			}
			return items;
		}
		
		public ListView.SelectedIndexCollection GetSelectedIndices()
		{
			return PageCache.GetSelectedIndices(listView, 851, 855);
		}
		
		public ListView GetListView()
		{
			return listView;
		}
		
		public void RefreshList()
		{
			RefreshRows(true);
		}
		
		/// <summary>
		/// Rewrites the rows; without force only the rows of running downloads.
		/// </summary>
		protected void RefreshRows(bool force)
		{
			foreach (ListViewItem row in listView.Items)
			{
				DownloadItem item = (DownloadItem)row.Tag;
				if (force || (item != null && item.State == DownloadItem.ItemState.Downloading))
				{
					FillItemRow(row, item);
				}
			}
		}
		
		/// <summary>
		/// Shows what the owner's list filter selects: the rows are rebuilt when the set (or, while
		/// unsorted, the order) changed, otherwise only rewritten. The selection is kept.
		/// </summary>
		public void ResetList()
		{
			ArrayList items = mainForm.GetFilter().GetItems();
			bool same = items.Count == listView.Items.Count;
			for (int i = 0; same && i < items.Count; i++)
			{
				// While a sorter is active, row order need not match the filter's order, so only
				// membership is checked by a FindRow scan. Unsorted rows must match position by
				// position. For example, a filter result [A, B] against rows [B, A] counts as the
				// same when sorted but forces a rebuild when unsorted.
				same = listView.ListViewItemSorter != null ? FindRow((DownloadItem)items[i]) != null : listView.Items[i].Tag == items[i];
			}
			if (same)
			{
				RefreshRows(true);
				return;
			}
			// The selection is captured before LoadItems clears the rows and is reapplied by
			// matching Tags. Items the filter no longer returns stay unselected.
			DownloadItem[] selected = GetSelectedItems();
			LoadItems(items);
			if (selected != null)
			{
				foreach (DownloadItem item in selected)
				{
					ListViewItem row = FindRow(item);
					if (row != null)
					{
						row.Selected = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Gives the new row the file type's small icon, or a blank one.
		/// </summary>
		protected void OnItemCreated(ListViewItem row)
		{
			Image icon;
			try
			{
				icon = ShellIcons.GetFileIconBitmap(((DownloadItem)row.Tag).FileName, true);
			}
			catch (Exception)
			{
				// Any failure getting the icon yields a blank 16x16 bitmap, so each row still
				// appends exactly one image.
				icon = new Bitmap(16, 16);
			}
			listView.SmallImageList.Images.Add(icon);
			// The index is the image just appended. It stays right only while images are added in
			// the same order as rows.
			row.ImageIndex = listView.SmallImageList.Images.Count - 1;
		}
		
		private ListViewItem FindRow(DownloadItem item)
		{
			// Linear scan comparing Tag by reference. It returns the first match, or null when the
			// item has no row.
			foreach (ListViewItem row in listView.Items)
			{
				if (row.Tag == item)
				{
					return row;
				}
			}
			return null;
		}
		
		public void RemoveItem(DownloadItem item)
		{
			ListViewItem row = FindRow(item);
			if (row != null)
			{
				row.Remove();
			}
		}
		
		public void SelectItem(DownloadItem item)
		{
			ListViewItem row = FindRow(item);
			if (row != null)
			{
				// Clears the old selection so that only this item ends up selected, then scrolls
				// it into view.
				listView.SelectedItems.Clear();
				row.Selected = true;
				row.EnsureVisible();
			}
		}
		
		public void UpdateItem(DownloadItem item)
		{
			if (InvokeRequired)
			{
				// Off the UI thread, the update is queued on the UI thread and the call returns
				// without waiting for it.
				BeginInvoke(new MethodInvoker(delegate { UpdateItem(item); }));
				return;
			}
			// An item with no row gives a null row, which FillItemRow ignores.
			FillItemRow(FindRow(item), item);
		}

		/// <summary>
		/// The list view with its eight columns, row icons, sorter and the context menu of the item
		/// commands, routed by ContextMenuHandler.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			listView = new ListView();
			sorter = new ListItemSorter();
			listView.Dock = DockStyle.Fill;
			listView.View = View.Details;
			listView.FullRowSelect = true;
			listView.HideSelection = false;
			foreach (string name in new string[] { "Name", "Size", "State", "Progress", "Time left", "Speed", "Added", "Address" })
			{
				listView.Columns.Add(name, 100, HorizontalAlignment.Left);
			}
			listView.SmallImageList = new ImageList(components);
			listView.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
			listView.SmallImageList.ImageSize = new Size(16, 16);
			ContextMenuHandler handler = new ContextMenuHandler(mainForm, this);
			MenuResume = new MenuItem("&Resume", handler.OnEvent);
			MenuPause = new MenuItem("&Pause", handler.OnEvent);
			MenuOpenFile = new MenuItem("&Open file", handler.OnEvent);
			MenuOpenFolder = new MenuItem("Open &folder", handler.OnEvent);
			MenuMoveToTop = new MenuItem("Move to &top", handler.OnEvent);
			MenuMoveToBottom = new MenuItem("Move to &bottom", handler.OnEvent);
			MenuRemove = new MenuItem("Re&move...", handler.OnEvent);
			MenuRestart = new MenuItem("Re&start from zero", handler.OnEvent);
			MenuExternalTool = new MenuItem("Run e&xternal tool", handler.OnEvent);
			MenuHide = new MenuItem("&Hide", handler.OnEvent);
			MenuProperties = new MenuItem("Propert&ies...", handler.OnEvent);
			listView.ContextMenu = new ContextMenu(new MenuItem[] { MenuResume, MenuPause, MenuOpenFile, MenuOpenFolder, MenuMoveToTop, MenuMoveToBottom, MenuRemove, MenuRestart, MenuExternalTool, MenuHide, MenuProperties });
			listView.ContextMenu.Popup += handler.OnEvent;
			listView.DoubleClick += handler.OnEvent;
			listView.SelectedIndexChanged += delegate { mainForm.RefreshMenus(); };
			// A column click sorts by that column through the sort menu, so the menu's check follows.
			listView.ColumnClick += delegate(object sender, ColumnClickEventArgs e) { mainForm.SortMenuItem.MenuItems[e.Column].PerformClick(); };
			Controls.Add(listView);
		}
		
		protected void FillItemRow(ListViewItem row, DownloadItem item)
		{
			if (row == null)
			{
				return;
			}
			// An item whose State has its default enum value gets its row reset, not filled.
			if (item == null || item.State == default(DownloadItem.ItemState))
			{
				ToolBarBehavior.ResetListViewItem(row, 99, 69);
				return;
			}
			UiHelpers.GetSubItems(row, 940, 923)[0].Text = item.Name;
			UiHelpers.GetSubItems(row, 620, 603)[1].Text = item.GetSizeText();
			UiHelpers.GetSubItems(row, 248, 207)[6].Text = item.GetDateText();
			UiHelpers.GetSubItems(row, 387, 436)[7].Text = item.Url;
			UiHelpers.GetSubItems(row, 2, 53)[2].Text = item.GetStateText();
			// Progress text is shown only once some bytes have arrived. Otherwise a fixed string
			// is shown.
			UiHelpers.GetSubItems(row, 458, 509)[3].Text = ((item.DownloadedSize > 0L) ? item.GetProgressText() : DownloadItem.GetString(1853195563, 6));
			// Time left and speed come from the task only while it is downloading. Other states
			// show fixed strings.
			if (item.Task != null && item.State == DownloadItem.ItemState.Downloading)
			{
				UiHelpers.GetSubItems(row, 139, 188)[4].Text = item.Task.GetRemainingTime();
				UiHelpers.GetSubItems(row, 259, 308)[5].Text = item.Task.GetSpeedText();
			}
			else
			{
				row.SubItems[4].Text = DownloadItem.GetString(1853195564, 1);
				row.SubItems[5].Text = DownloadItem.GetString(1853195562, 7);
			}
			row.Tag = item;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					ToolbarCommandRouter.DisposeContainer(components, 137, 201);
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// These static accessors each return one property of their first argument.
		/// </summary>
		internal static Point GetControlLocation(Control control, int key1, int key2)
		{
			return control.Location;
		}
		
		internal static int GetMessageCode(ref Message message, int key1, int key2)
		{
			return message.Msg;
		}
		
		internal static Rectangle GetButtonRectangle(ToolBarButton button, int key1, int key2)
		{
			return button.Rectangle;
		}
		
		internal static ToolBarButton GetClickedButton(ToolBarButtonClickEventArgs args, int key1, int key2)
		{
			return args.Button;
		}
		
		/// <summary>
		/// Compares rows through their DownloadItem Tags. The case labels are MenuSlot values, so
		/// each slot value must equal the position of the column it sorts.
		/// </summary>
		protected class ListItemSorter : IComparer
		{
			protected enum SortColumn2 : byte
			{
				Default,
				Text,
				Number,
				Date,
				Size,
				Kind,
				Path,
				Modified
			}

			protected System.Windows.Forms.SortOrder SortOrder = System.Windows.Forms.SortOrder.Ascending;

			protected int SortColumn = 0;

			/// <summary>
			/// Maps a state to a rank compared by byte value, so ascending order is: downloading,
			/// paused, stopped, failed, waiting, then completed and any other state. Default is
			/// never returned.
			/// </summary>
			private SortColumn2 GetRank(DownloadItem item)
			{
				switch (item.State)
				{
				default:
					return SortColumn2.Modified;
				case DownloadItem.ItemState.Paused:
					return SortColumn2.Number;
				case DownloadItem.ItemState.Completed:
					return SortColumn2.Modified;
				case DownloadItem.ItemState.Downloading:
					return SortColumn2.Text;
				case DownloadItem.ItemState.Stopped:
					if (!item.IsFailed)
					{
						return SortColumn2.Date;
					}
					return SortColumn2.Size;
				case DownloadItem.ItemState.Waiting:
					return SortColumn2.Kind;
				}
			}
			
			/// <summary>
			/// A different column keeps the current direction. For example, going from Size
			/// descending to Speed gives Speed descending.
			/// </summary>
			public void ToggleSortColumn(int column)
			{
				if (SortColumn == column)
				{
					SortOrder = ((SortOrder == System.Windows.Forms.SortOrder.Ascending) ? System.Windows.Forms.SortOrder.Descending : System.Windows.Forms.SortOrder.Ascending);
				}
				SortColumn = column;
			}
			
			public int Compare(object x, object y)
			{
				ListViewItem rowX = (ListViewItem)x;
				ListViewItem rowY = (ListViewItem)y;
				// A row without a Tag compares equal to any other row.
				if (ToolbarStateUpdater.GetItemTag(rowX, 569, 516) == null)
				{
					return 0;
				}
				if (ToolbarStateUpdater.GetItemTag(rowY, 748, 721) == null)
				{
					return 0;
				}
				int result = 0;
				switch (SortColumn)
				{
				case (int)MainForm.MenuSlot.Size:
					// Equal values leave result at 0.
					if (((DownloadItem)ToolbarStateUpdater.GetItemTag(rowX, 724, 745)).TotalSize > ((DownloadItem)ToolbarStateUpdater.GetItemTag(rowY, 4, 57)).TotalSize)
					{
						result = 1;
					}
					else if (((DownloadItem)rowX.Tag).TotalSize < ((DownloadItem)rowY.Tag).TotalSize)
					{
						result = -1;
					}
					break;
				case (int)MainForm.MenuSlot.State:
					if (GetRank((DownloadItem)ToolbarStateUpdater.GetItemTag(rowX, 492, 465)) > GetRank((DownloadItem)ToolbarStateUpdater.GetItemTag(rowY, 965, 1016)))
					{
						result = 1;
					}
					else if (GetRank((DownloadItem)rowX.Tag) < GetRank((DownloadItem)rowY.Tag))
					{
						result = -1;
					}
					break;
				case (int)MainForm.MenuSlot.Progress:
					{
						long doneX = ((DownloadItem)ToolbarStateUpdater.GetItemTag(rowX, 736, 733)).DownloadedSize;
						long totalX = ((DownloadItem)ToolbarStateUpdater.GetItemTag(rowX, 504, 453)).TotalSize;
						long doneY = ((DownloadItem)ToolbarStateUpdater.GetItemTag(rowY, 682, 663)).DownloadedSize;
						long totalY = ((DownloadItem)ToolbarStateUpdater.GetItemTag(rowY, 869, 856)).TotalSize;
						// A zero total is treated as 1 so the division cannot fail. For example,
						// 500 bytes done of an unknown total gives 50000 and sorts above every
						// real percentage.
						if (totalX == 0L)
						{
							totalX = 1L;
						}
						if (totalY == 0L)
						{
							totalY = 1L;
						}
						// Percentages are whole numbers. For example, 1 of 300 and 2 of 700 both
						// give 0 and compare equal, while 50 of 200 gives 25.
						if (doneX * 100 / totalX > doneY * 100 / totalY)
						{
							result = 1;
						}
						else if (doneX * 100 / totalX < doneY * 100 / totalY)
						{
							result = -1;
						}
						break;
					}
				case (int)MainForm.MenuSlot.Speed:
					{
						DownloadTask taskX = ((DownloadItem)ToolbarStateUpdater.GetItemTag(rowX, 273, 300)).Task;
						DownloadTask taskY = ((DownloadItem)ToolbarStateUpdater.GetItemTag(rowY, 79, 114)).Task;
						double speedX;
						// An item with no task counts as speed 0.
						if (taskX == null)
						{
							speedX = 0.0;
						}
						else
						{
							speedX = taskX.Speed;
						}
						double speedY;
						if (taskY == null)
						{
							speedY = 0.0;
						}
						else
						{
							speedY = taskY.Speed;
						}
						if (speedX > speedY)
						{
							result = 1;
						}
						else if (speedX < speedY)
						{
							result = -1;
						}
						break;
					}
				case (int)MainForm.MenuSlot.Added:
					result = ((DownloadItem)rowX.Tag).AddedDate.CompareTo(((DownloadItem)rowY.Tag).AddedDate);
					break;
				default:
					// Other columns compare the displayed cell text with string.Compare, which is
					// culture-sensitive and not numeric.
					result = string.Compare(rowX.SubItems[SortColumn].Text, rowY.SubItems[SortColumn].Text);
					break;
				}
				// Negation turns ascending into descending, and equal rows stay at 0.
				if (SortOrder != System.Windows.Forms.SortOrder.Ascending)
				{
					result *= -1;
				}
				return result;
			}
		}
		
		public enum DisplayMode : byte
		{
			Small,
			Large,
			Details,
			List,
			Tile,
			Icon,
			Thumbnail,
			Custom
		}
	}
}
