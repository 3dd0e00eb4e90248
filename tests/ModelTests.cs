using System;
using System.Collections;
using Microsoft.Win32;
using App.Ui;
using Xunit;

namespace App.Ui.Tests
{
	public class ModelTests
	{
		private static DownloadItem NewItem(string url)
		{
			DownloadItem item = new DownloadItem();
			item.Url = url;
			item.FileName = url.Substring(url.LastIndexOf('/') + 1);
			return item;
		}

		[Fact]
		public void EmptyState_IsNone()
		{
			Assert.Equal(DownloadItem.ItemState.None, default(DownloadItem.ItemState));
			Assert.Equal(DownloadItem.ItemState.None, new DownloadItem().State);
		}

		[Fact]
		public void RunningDownload_IsSampledAndLeavesSamplingWhenPaused()
		{
			WindowManager manager = new WindowManager();
			DownloadItem item = NewItem("http://127.0.0.1/a.bin");
			manager.ChangeState(DownloadItem.ItemState.Stopped, item);
			manager.SetItemState(item, DownloadItem.ItemState.Downloading);
			Assert.True(manager.PendingItems.Contains(item));
			Assert.Equal(1, manager.CountByState(DownloadItem.ItemState.Downloading));
			manager.SetItemState(item, DownloadItem.ItemState.Paused);
			Assert.False(manager.PendingItems.Contains(item));
		}

		[Fact]
		public void CompletionAction_WaitsOnlyForRunningOrWaitingDownloads()
		{
			WindowManager manager = new WindowManager();
			DownloadItem done = NewItem("http://127.0.0.1/d.bin");
			DownloadItem waiting = NewItem("http://127.0.0.1/w.bin");
			manager.ChangeState(DownloadItem.ItemState.Completed, done);
			manager.ChangeState(DownloadItem.ItemState.Waiting, waiting);
			Assert.True(manager.HasItems());
			manager.SetItemState(waiting, DownloadItem.ItemState.Downloading);
			Assert.True(manager.HasItems());
			manager.SetItemState(waiting, DownloadItem.ItemState.Completed);
			Assert.False(manager.HasItems());
		}

		[Fact]
		public void MenuRules_CountTheStatesTheCommandsActOn()
		{
			WindowManager manager = new WindowManager();
			DownloadItem running = NewItem("http://127.0.0.1/r.bin");
			DownloadItem waiting = NewItem("http://127.0.0.1/w.bin");
			DownloadItem stopped = NewItem("http://127.0.0.1/s.bin");
			DownloadItem done = NewItem("http://127.0.0.1/d.bin");
			manager.ChangeState(DownloadItem.ItemState.Downloading, running);
			manager.ChangeState(DownloadItem.ItemState.Waiting, waiting);
			manager.ChangeState(DownloadItem.ItemState.Stopped, stopped);
			manager.ChangeState(DownloadItem.ItemState.Completed, done);
			// "Stop running" is enabled by Queued/Waiting and stops Downloading/Connecting.
			Assert.Equal(manager.CountByState(DownloadItem.ItemState.Queued) + manager.CountByState(DownloadItem.ItemState.Waiting),
				manager.GetItemsByState(DownloadItem.ItemState.Downloading).Count + manager.GetItemsByState(DownloadItem.ItemState.Connecting).Count);
			// "Resume stopped" is enabled by a Marked item not Flagged and resumes Stopped ones not
			// IsLocked: both mean the item the user hid.
			Assert.True(manager.HasMarkedItems());
			stopped.Hidden = true;
			Assert.False(manager.HasMarkedItems());
			// "Remove completed" is enabled by Saved and removes Completed.
			Assert.Equal(1, manager.CountByState(DownloadItem.ItemState.Saved));
			manager.RemoveAllOfState(DownloadItem.ItemState.Completed);
			Assert.Equal(0, manager.CountByState(DownloadItem.ItemState.Saved));
			Assert.Equal(new object[] { stopped }, manager.GetStartableItems().ToArray());
			Assert.Equal(new object[] { waiting, running }, manager.GetStoppableItems().ToArray());
		}

		[Fact]
		public void HiddenState_MovesTheItemToTheHiddenList()
		{
			WindowManager manager = new WindowManager();
			DownloadItem item = NewItem("http://127.0.0.1/h.bin");
			manager.ChangeState(DownloadItem.ItemState.Completed, item);
			manager.SetItemState(item, DownloadItem.ItemState.Hidden);
			Assert.Empty(manager.ShownItems);
			Assert.Equal(new object[] { item }, manager.HiddenItems.ToArray());
			manager.SetItemState(item, DownloadItem.ItemState.Completed);
			Assert.Empty(manager.HiddenItems);
			Assert.Equal(new object[] { item }, manager.ShownItems.ToArray());
		}

		[Fact]
		public void Parts_StayInFileOrder()
		{
			DownloadItem item = NewItem("http://127.0.0.1/p.bin");
			DownloadProgress second = new DownloadProgress { FirstByte = 500, LastByte = 999 };
			DownloadProgress first = new DownloadProgress { FirstByte = 0, LastByte = 499 };
			item.SaveSegment(second);
			item.SaveSegment(first);
			Assert.Same(first, item.Segments[0]);
			Assert.Same(second, item.GetNextSegment(first));
			Assert.Same(first, item.GetPreviousSegment(second));
			Assert.Null(item.GetNextSegment(second));
			Assert.Equal((byte)2, item.NextPriority());
			item.Release();
		}

		[Fact]
		public void SavedItem_ComesBackFromTheRegistry()
		{
			DownloadItem item = NewItem("http://127.0.0.1/big.iso");
			item.SavePath = "/tmp/big.iso";
			item.TempPath = "/tmp/big.iso.part";
			item.Description = "disc";
			item.TotalSize = 3000;
			item.Downloaded = 1200;
			item.ResumeSupported = false;
			item.UseCredentials = true;
			item.UserName = "u";
			item.Password = "p";
			item.Hidden = true;
			item.SaveSegment(new DownloadProgress { FirstByte = 0, LastByte = 1499, Received = 700, Priority = 1 });
			item.SaveSegment(new DownloadProgress { FirstByte = 1500, LastByte = 2999, Received = 500, Priority = 2 });
			item.State = DownloadItem.ItemState.Downloading;
			item.Save();
			try
			{
				DownloadItem back = DownloadItem.Load(item.Id);
				Assert.Equal(item.Url, back.Url);
				Assert.Equal("big.iso", back.Name);
				Assert.Equal("/tmp/big.iso", back.LocalPath);
				Assert.Equal(item.TempPath, back.TempPath);
				Assert.Equal("disc", back.Title);
				Assert.Equal(3000L, back.TotalBytes);
				Assert.Equal(1200L, back.DownloadedSize);
				Assert.False(back.ResumeSupported);
				Assert.True(back.UseCredentials);
				Assert.Equal("u", back.UserName);
				Assert.Equal("p", back.Password);
				Assert.True(back.IsLocked);
				Assert.Equal(item.AddedTime, back.AddedDate);
				// No task survives a restart, so a running download comes back paused.
				Assert.Equal(DownloadItem.ItemState.Paused, back.State);
				Assert.True(back.IsRestored);
				Assert.Equal(2, back.Parts.Count);
				DownloadProgress last = (DownloadProgress)back.Parts[1];
				Assert.Equal(new long[] { 1500, 2999, 500, 2 }, new long[] { last.FirstByte, last.LastByte, last.Received, last.Priority });
			}
			finally
			{
				item.Release();
			}
			Assert.Null(DownloadItem.Load(item.Id));
		}

		[Fact]
		public void LoadAll_RestoresTheSavedListsInOrder()
		{
			RegistryKey root = MainForm.AppSettingsKey;
			// The names MainForm3.SaveSettings writes the two id lists under.
			string shownName = AppStrings.Placeholder(2003248907, 2);
			string hiddenName = AppStrings.Placeholder(1663501601, 6);
			object shownBefore = root.GetValue(shownName);
			object hiddenBefore = root.GetValue(hiddenName);
			DownloadItem a = NewItem("http://127.0.0.1/a.zip");
			DownloadItem b = NewItem("http://127.0.0.1/b.zip");
			DownloadItem h = NewItem("http://127.0.0.1/h.zip");
			a.State = DownloadItem.ItemState.Completed;
			b.State = DownloadItem.ItemState.Stopped;
			h.State = DownloadItem.ItemState.Hidden;
			try
			{
				foreach (DownloadItem item in new DownloadItem[] { a, b, h })
				{
					item.Save();
				}
				root.SetValue(shownName, b.Id + " " + a.Id);
				root.SetValue(hiddenName, h.Id);
				WindowManager manager = new WindowManager();
				DownloadItem.LoadAll(manager);
				Assert.Equal(new string[] { b.Url, a.Url }, new string[] { ((DownloadItem)manager.ShownItems[0]).Url, ((DownloadItem)manager.ShownItems[1]).Url });
				Assert.Equal(DownloadItem.ItemState.Completed, ((DownloadItem)manager.ShownItems[1]).State);
				Assert.Equal(h.Url, ((DownloadItem)manager.HiddenItems[0]).Url);
			}
			finally
			{
				a.Release();
				b.Release();
				h.Release();
				Restore(root, shownName, shownBefore);
				Restore(root, hiddenName, hiddenBefore);
			}
		}

		private static void Restore(RegistryKey root, string name, object value)
		{
			if (value == null)
			{
				root.DeleteValue(name, false);
			}
			else
			{
				root.SetValue(name, value);
			}
		}
	}
}
