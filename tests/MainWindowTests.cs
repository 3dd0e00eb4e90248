using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

// Many tests read and write the same registry key (MainForm.AppSettingsKey): run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Ui.Tests
{
	/// <summary>
	/// Drives the menu listeners through a real main window, on downloads added to its queue.
	/// </summary>
	public class MainWindowTests : IDisposable
	{
		private readonly MainForm form;

		public MainWindowTests()
		{
			form = new MainForm();
			// Downloads saved by earlier runs are left out; each test adds its own.
			form.GetDownloads().ShownItems.Clear();
			form.GetDownloads().HiddenItems.Clear();
			form.Show();
			form.GetFilter().Select(ToolBarBehavior.FilterMode.Visible, -1);
		}

		public void Dispose()
		{
			form.Dispose();
		}

		private DownloadItem Add(string name, DownloadItem.ItemState state, long size)
		{
			DownloadItem item = new DownloadItem();
			item.Url = "http://127.0.0.1:9/" + name;
			item.FileName = name;
			item.TotalSize = size;
			form.GetDownloads().ChangeState(state, item);
			form.RefreshCounters();
			return item;
		}

		private void Select(DownloadItem item)
		{
			form.GetItemManager().GetListView().SelectedItems.Clear();
			form.GetItemManager().SelectItem(item);
			form.RefreshCounters();
		}

		private bool Listed(DownloadItem item)
		{
			foreach (ListViewItem row in form.GetItemManager().GetListView().Items)
			{
				if (row.Tag == item)
				{
					return true;
				}
			}
			return false;
		}

		[Fact]
		public void DownloadMenu_HideMovesItemToHiddenView()
		{
			DownloadItem item = Add("h1.zip", DownloadItem.ItemState.Completed, 10);
			Select(item);
			form.HideMenuItem.PerformClick();
			Assert.True(item.Hidden);
			Assert.False(Listed(item));
			form.GetFilter().Select(ToolBarBehavior.FilterMode.Hidden, -1);
			Assert.True(Listed(item));
		}

		[Fact]
		public void DownloadMenu_MoveToBottomMovesTheSelectedRows()
		{
			DownloadItem first = Add("m1.zip", DownloadItem.ItemState.Stopped, 10);
			DownloadItem second = Add("m2.zip", DownloadItem.ItemState.Stopped, 10);
			DownloadItem third = Add("m3.zip", DownloadItem.ItemState.Stopped, 10);
			DownloadItem fourth = Add("m4.zip", DownloadItem.ItemState.Stopped, 10);
			Select(first);
			foreach (ListViewItem row in form.GetItemManager().GetListView().Items)
			{
				if (row.Tag == third)
					row.Selected = true;
			}
			form.RefreshCounters();
			Assert.True(form.MoveToBottomMenuItem.Enabled);
			form.MoveToBottomMenuItem.PerformClick();
			Assert.Equal(new object[] { second, fourth, third, first }, form.GetDownloads().ShownItems.ToArray());
			Assert.Equal(new object[] { third, first }, form.GetItemManager().GetSelectedItems());
		}

		/// <summary>Runs the command while a timer answers each modal window it opens.</summary>
		private static void Answering(Action<Form> answer, Action command)
		{
			using (Timer timer = new Timer())
			{
				timer.Interval = 300;
				timer.Tick += delegate
				{
					foreach (Form box in new System.Collections.ArrayList(Application.OpenForms))
					{
						if (box.Modal)
							answer(box);
					}
				};
				timer.Start();
				command();
			}
		}

		[Fact]
		public void FileMenu_ExportWithNoDownloadsWritesAnEmptyList()
		{
			string path = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N") + ".txt");
			Answering(box =>
			{
				foreach (Control control in box.Controls)
				{
					// The save dialog's file name box is its only editable combo.
					if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
						control.Text = path;
				}
				((Button)box.AcceptButton).PerformClick();
			}, () => form.ExportMenuItem.PerformClick());
			Assert.Equal("", File.ReadAllText(path));
			File.Delete(path);
		}

		[Fact]
		public void AddUrl_ClosedFileExistsPromptLetsTheAddGoOn()
		{
			string path = Path.GetTempFileName();
			DownloadItem item = new DownloadItem();
			item.Url = "http://127.0.0.1:9/" + Path.GetFileName(path);
			item.FileName = Path.GetFileName(path);
			item.SavePath = path;
			bool isNew = false;
			bool goesOn = false;
			Answering(box => box.Close(), () => goesOn = ConnectionForm.CheckExistingItem(form, ref item, ref isNew));
			Assert.True(goesOn);
			File.Delete(path);
		}

		[Fact]
		public void FileExistsAtTheEnd_NoThenNoNewName_KeepsTheExistingFile()
		{
			DownloadItem item = Add("o1.bin", DownloadItem.ItemState.Downloading, 3);
			// In the temp folder itself: the save dialog opens next time in the folder it last showed.
			item.LocalPath = Path.Combine(Path.GetTempPath(), "exists-" + Guid.NewGuid().ToString("N") + ".bin");
			item.TempPath = item.LocalPath + ".part";
			File.WriteAllText(item.LocalPath, "old");
			File.WriteAllText(item.TempPath, "new");
			bool committed = false;
			// No to overwriting, then Cancel in the save dialog that asks for another name.
			Answering(box =>
			{
				foreach (Control control in box.Controls)
				{
					if (control is Button && control.Text.Replace("&", "") == "No")
					{
						((Button)control).PerformClick();
						return;
					}
				}
				((Button)box.CancelButton).PerformClick();
			}, () => new DownloadTask(item, form).FinishDownload(null, ref committed));
			Assert.Equal("old", File.ReadAllText(item.LocalPath));
			FileCommands.RemoveItem(item, form);
			File.Delete(item.LocalPath);
			File.Delete(item.TempPath);
		}

		[Fact]
		public void EnableRules_FollowSelectedItemState()
		{
			DownloadItem done = Add("e1.zip", DownloadItem.ItemState.Completed, 10);
			DownloadItem paused = Add("e2.zip", DownloadItem.ItemState.Paused, 10);
			DownloadItem running = Add("e3.zip", DownloadItem.ItemState.Downloading, 10);
			form.GetItemManager().GetListView().SelectedItems.Clear();
			form.RefreshCounters();
			Assert.False(form.PropertiesMenuItem.Enabled);
			Select(done);
			Assert.True(form.OpenFileMenuItem.Enabled);
			Assert.True(form.HideMenuItem.Enabled);
			Assert.False(form.ResumeMenuItem.Enabled);
			Select(paused);
			Assert.True(form.ResumeMenuItem.Enabled);
			Assert.False(form.PauseMenuItem.Enabled);
			Select(running);
			Assert.True(form.PauseMenuItem.Enabled);
			Assert.False(form.ResumeMenuItem.Enabled);
			Assert.False(form.HideMenuItem.Enabled);
		}

		[Fact]
		public void ContextMenu_MirrorsMainMenuAndRoutes()
		{
			ItemListControl list = form.GetItemManager();
			DownloadItem item = Add("c1.zip", DownloadItem.ItemState.Stopped, 10);
			Select(item);
			list.GetListView().ContextMenu.GetType().GetMethod("OnPopup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(list.GetListView().ContextMenu, new object[] { EventArgs.Empty });
			Assert.Equal(form.ResumeMenuItem.Enabled, list.MenuResume.Enabled);
			Assert.False(list.MenuOpenFile.Enabled);
			list.MenuHide.PerformClick();
			Assert.True(item.Hidden);
		}

		[Fact]
		public void QueueMenu_RemoveCompletedLeavesOthers()
		{
			form.GetSessionState().Prompts.ConfirmRemoveAll = false;
			DownloadItem done = Add("q1.zip", DownloadItem.ItemState.Completed, 10);
			DownloadItem stopped = Add("q2.zip", DownloadItem.ItemState.Stopped, 10);
			Assert.True(form.RemoveCompletedMenuItem.Enabled);
			form.RemoveCompletedMenuItem.PerformClick();
			Assert.False(form.GetDownloads().ShownItems.Contains(done));
			Assert.False(Listed(done));
			Assert.True(Listed(stopped));
		}

		[Fact]
		public void ViewMenu_SortsByChosenColumnAndTogglesTree()
		{
			Add("s1.zip", DownloadItem.ItemState.Stopped, 300);
			Add("s2.zip", DownloadItem.ItemState.Stopped, 100);
			Add("s3.zip", DownloadItem.ItemState.Stopped, 200);
			form.SortMenuItem.MenuItems[(int)MainForm.MenuSlot.Size].PerformClick();
			Assert.Equal(MainForm.MenuSlot.Size, form.GetSelectedSlot());
			ListView list = form.GetItemManager().GetListView();
			for (int i = 1; i < list.Items.Count; i++)
			{
				Assert.True(((DownloadItem)list.Items[i - 1].Tag).TotalSize <= ((DownloadItem)list.Items[i].Tag).TotalSize);
			}
			Assert.False(form.GetFilter().CanMoveItems());
			bool shown = form.CategoryTree.Visible;
			form.CategoriesMenuItem.PerformClick();
			Assert.Equal(!shown, form.CategoryTree.Visible);
		}

		[Fact]
		public void Start_KeepsQueueOrderUnlessAnotherColumnWasSaved()
		{
			ImageListSetup saved = ImageListSetup.Load();
			try
			{
				foreach (MainForm.MenuSlot slot in new[] { MainForm.MenuSlot.Name, MainForm.MenuSlot.Size })
				{
					saved.SortSlot = slot;
					saved.Save();
					using (MainForm next = new MainForm())
					{
						Assert.Equal(slot != MainForm.MenuSlot.Name, next.GetItemManager().GetListView().ListViewItemSorter != null);
					}
				}
			}
			finally
			{
				saved.SortSlot = MainForm.MenuSlot.Name;
				saved.Save();
			}
		}

		[Fact]
		public void FileMenu_DropWindowToggles()
		{
			bool before = form.DropWindowMenuItem.Checked;
			form.DropWindowMenuItem.PerformClick();
			Assert.Equal(!before, form.DropWindow.Visible);
			form.DropWindowMenuItem.PerformClick();
			Assert.Equal(before, form.DropWindow.Visible);
		}

		[Fact]
		public void Exit_RefusedWhileDownloadRuns()
		{
			DownloadItem item = Add("x1.zip", DownloadItem.ItemState.Downloading, 10);
			Assert.False(form.ProgressTracker.IsIdle());
			form.GetDownloads().SetItemState(item, DownloadItem.ItemState.Paused);
			Assert.True(form.ProgressTracker.IsIdle());
		}

		[Fact]
		public void Exit_SavesWindowForNextStart()
		{
			form.StatusBarMenuItem.Checked = false;
			Assert.True(new MainForm3(form).ConfirmExit());
			ImageListSetup loaded = ImageListSetup.Load();
			Assert.True(loaded.Loaded);
			Assert.False(loaded.StatusBarVisible);
			Assert.Equal(form.GetItemManager().GetColumnWidths(), loaded.ColumnWidths);
			Assert.Equal(ToolBarBehavior.FilterMode.Visible, loaded.Filter);
		}
	}
}
