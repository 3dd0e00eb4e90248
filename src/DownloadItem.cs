global using ItemState = App.Ui.DownloadItem.ItemState;

using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace App.Ui
{
	/// <summary>
	/// One download: its address, target, progress and parts (DownloadProgress in file order).
	/// Several names of one thing are properties over one field.
	/// </summary>
	public class DownloadItem
	{
		/// <summary>
		/// The states the program really has; the other names seen in the files are aliases.
		/// Pending = Downloading: WindowManager.PendingItems holds the running downloads that
		/// RefreshScheduler samples. The menu rules (MenuStateController) count Queued/Waiting,
		/// Marked and Saved where DownloadMenuController acts on Downloading/Connecting, Stopped
		/// and Completed, so those pairs share a value. An imported URL comes in Paused when its
		/// server resumes, else Stopped.
		/// </summary>
		public enum ItemState : byte
		{
			None = 0,
			Cancelled = None,
			Stopped = 1,
			Marked = Stopped,
			ႷႷ = Stopped,
			Waiting = 2,
			Connecting = Waiting,
			Scheduled = Waiting,
			Converting = Waiting,
			Downloading = 3,
			Pending = Downloading,
			Queued = Downloading,
			Paused = 4,
			ႤႼ = Paused,
			Completed = 5,
			Saved = Completed,
			Failed = 6,
			Hidden = 7,
			Starting = Hidden,
			Moving = Hidden
		}

		private const string ItemsKey = "Items";

		private static long lastId;

		private ItemState state;

		private string url;

		private string title;

		private string fileName;

		private string filePath;

		private long downloaded;

		private long totalSize = -1L;

		private DateTime addedTime = DateTime.Now;

		private DateTime startTime;

		private DateTime finishedTime;

		private ControlSizeHelper view;

		private DownloadTask task;

		private TaskView taskView;

		private readonly ArrayList segments = new ArrayList();

		private string id;

		public string TempPath;

		public string Referer;

		public string UserAgent;

		public string Cookies;

		public string UserName;

		public string Password;

		public bool UseCredentials;

		public string Message;

		public bool ResumeSupported = true;

		public bool PromptOnFinish;

		public bool Queued;

		/// <summary>Hidden by the user (FileCommands.ToggleHidden); "resume stopped" passes it over.</summary>
		public bool Hidden;

		public bool IsRestored;

		public volatile bool Cancelled;

		public Thread WorkerThread;

		public DownloadItem()
		{
		}

		public ItemState State
		{
			get { return state; }
			set
			{
				if (value == ItemState.Completed && state != ItemState.Completed)
				{
					finishedTime = DateTime.Now;
				}
				state = value;
			}
		}

		/// <summary>The state as the Properties window shows it.</summary>
		public string Status
		{
			get { return GetStateText(); }
		}

		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		/// <summary>The description, or the file name while there is none (menus and prompts name the item by it).</summary>
		public string Title
		{
			get { return string.IsNullOrEmpty(title) ? fileName : title; }
			set { title = value; }
		}

		public string Description
		{
			get { return title; }
			set { title = value; }
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public string Name
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public string FilePath
		{
			get { return filePath; }
			set { filePath = value; }
		}

		public string SavePath
		{
			get { return filePath; }
			set { filePath = value; }
		}

		public string LocalPath
		{
			get { return filePath; }
			set { filePath = value; }
		}

		public long Downloaded
		{
			get { return downloaded; }
			set { downloaded = value; }
		}

		public long BytesReceived
		{
			get { return downloaded; }
			set { downloaded = value; }
		}

		public long DownloadedSize
		{
			get { return downloaded; }
			set { downloaded = value; }
		}

		public long TotalSize
		{
			get { return totalSize; }
			set { totalSize = value; }
		}

		public long TotalBytes
		{
			get { return totalSize; }
			set { totalSize = value; }
		}

		public ArrayList Segments
		{
			get { return segments; }
		}

		public ArrayList Parts
		{
			get { return segments; }
		}

		public DateTime AddedTime
		{
			get { return addedTime; }
			set { addedTime = value; }
		}

		public DateTime AddedDate
		{
			get { return addedTime; }
			set { addedTime = value; }
		}

		public DateTime StartTime
		{
			get { return startTime; }
			set { startTime = value; }
		}

		public DateTime StartTimestamp
		{
			get { return startTime; }
			set { startTime = value; }
		}

		public ControlSizeHelper View
		{
			get { return view; }
			set { view = value; }
		}

		public ControlSizeHelper ProgressWindow
		{
			get { return view; }
			set { view = value; }
		}

		/// <summary>The window the item holds; FileCommands.RemoveItem disposes it on removal.</summary>
		public IDisposable Resource
		{
			get { return view; }
		}

		public DownloadTask Task
		{
			get { return task; }
			set { task = value; }
		}

		/// <summary>The running task's byte counters (Task.ChunkCounts, Task.ByteCount).</summary>
		public TaskView Transfer
		{
			get { return GetTaskView(); }
		}

		/// <summary>The running task's view of its workers.</summary>
		public TaskView Downloader
		{
			get { return GetTaskView(); }
		}

		public TaskView Tracker
		{
			get { return GetTaskView(); }
		}

		/// <summary>The progress window's part bar, refreshed by RefreshScheduler while the window shows.</summary>
		public TaskView Indicator
		{
			get { return view == null ? null : GetTaskView(); }
		}

		public string StatusText
		{
			get { return GetStatusText(); }
		}

		public bool IsCompleted
		{
			get { return state == ItemState.Completed; }
		}

		public bool IsFailed
		{
			get { return state == ItemState.Failed; }
		}

		public bool IsLocked
		{
			get { return Hidden; }
			set { Hidden = value; }
		}

		public bool Flagged
		{
			get { return Hidden; }
			set { Hidden = value; }
		}

		/// <summary>True for the items of WindowManager.HiddenItems; their ids are saved in their own list.</summary>
		public bool InHiddenList
		{
			get { return state == ItemState.Hidden; }
		}

		/// <summary>The item's id, the name of its registry key.</summary>
		public string Id
		{
			get
			{
				lock (typeof(DownloadItem))
				{
					if (id == null)
					{
						lastId = Math.Max(lastId + 1L, DateTime.Now.Ticks);
						id = lastId.ToString(CultureInfo.InvariantCulture);
					}
					return id;
				}
			}
		}

		private TaskView GetTaskView()
		{
			if (task == null)
			{
				return null;
			}
			if (taskView == null || taskView.Task != task)
			{
				taskView = new TaskView(this, task);
			}
			return taskView;
		}

		// ----- parts, kept sorted by FirstByte (the part's first byte) -----

		public DownloadProgress GetPreviousSegment(DownloadProgress segment)
		{
			lock (segments)
			{
				int index = segments.IndexOf(segment);
				return index > 0 ? (DownloadProgress)segments[index - 1] : null;
			}
		}

		public DownloadProgress GetNextSegment(DownloadProgress segment)
		{
			lock (segments)
			{
				int index = segments.IndexOf(segment);
				return index >= 0 && index < segments.Count - 1 ? (DownloadProgress)segments[index + 1] : null;
			}
		}

		public void SaveSegment(DownloadProgress segment)
		{
			lock (segments)
			{
				if (!segments.Contains(segment))
				{
					int index = 0;
					while (index < segments.Count && ((DownloadProgress)segments[index]).FirstByte <= segment.FirstByte)
					{
						index++;
					}
					segments.Insert(index, segment);
				}
			}
			Save();
		}

		public void RemoveSegment(DownloadProgress segment)
		{
			lock (segments)
			{
				segments.Remove(segment);
			}
		}

		public void ActivateSegment(DownloadProgress segment)
		{
			Save();
		}

		public byte NextPriority()
		{
			byte highest = 0;
			lock (segments)
			{
				foreach (DownloadProgress segment in segments)
				{
					if (segment.Priority > highest)
					{
						highest = segment.Priority;
					}
				}
			}
			return (byte)(highest + 1);
		}

		public void OnSegmentsCleared()
		{
			Save();
		}

		// ----- life cycle -----

		public void Prepare()
		{
			Reset();
		}

		public void Reset()
		{
			Cancelled = false;
			Message = null;
		}

		public void ResetProgress()
		{
			lock (segments)
			{
				segments.Clear();
			}
			downloaded = 0L;
			Save();
		}

		public void DetachTask()
		{
			task = null;
		}

		public void Detach()
		{
			WorkerThread = null;
			DetachTask();
		}

		/// <summary>Closes the progress window and drops the saved copy of the item.</summary>
		public void Release()
		{
			ControlSizeHelper window = view;
			view = null;
			if (window != null && !window.IsDisposed)
			{
				window.Dispose();
			}
			try
			{
				MainForm.AppSettingsKey.DeleteSubKeyTree(ItemsKey + "\\" + Id, false);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>Stops the item's task before it leaves the list.</summary>
		public void Close()
		{
			if (task != null && (state == ItemState.Downloading || state == ItemState.Waiting))
			{
				task.CollectAndPause();
			}
			DetachTask();
			Release();
		}

		public void Refresh()
		{
			if (view != null && view.Visible)
			{
				view.StatusPanel.Refresh();
			}
		}

		// ----- texts -----

		public static string FormatSize(long bytes)
		{
			if (bytes < 0L)
			{
				return "unknown";
			}
			if (bytes < 1024L)
			{
				return bytes + " B";
			}
			if (bytes < 1048576L)
			{
				return (bytes / 1024.0).ToString("0.0") + " KB";
			}
			if (bytes < 1073741824L)
			{
				return (bytes / 1048576.0).ToString("0.0") + " MB";
			}
			return (bytes / 1073741824.0).ToString("0.00") + " GB";
		}

		public string GetSizeText()
		{
			return FormatSize(totalSize);
		}

		public string GetDateText()
		{
			return addedTime.ToString("g");
		}

		public string GetStateText()
		{
			switch (state)
			{
			case ItemState.Stopped:
				return "Stopped";
			case ItemState.Waiting:
				return "Waiting";
			case ItemState.Downloading:
				return "Downloading";
			case ItemState.Paused:
				return "Paused";
			case ItemState.Completed:
				return "Completed";
			case ItemState.Failed:
				return "Failed";
			case ItemState.Hidden:
				return "Hidden";
			default:
				return "";
			}
		}

		public string GetProgressText()
		{
			if (totalSize <= 0L)
			{
				return FormatSize(downloaded);
			}
			return (downloaded * 100L / totalSize) + "%";
		}

		public string GetStatusDetail()
		{
			return Message == null ? "" : Message;
		}

		public string GetStatusText()
		{
			return Message == null ? GetStateText() : GetStateText() + ": " + Message;
		}

		public string GetSummary()
		{
			return FormatSize(downloaded) + " of " + GetSizeText() + (totalSize > 0L ? " (" + GetProgressText() + ")" : "");
		}

		public string GetName()
		{
			return fileName == null ? "" : fileName;
		}

		/// <summary>The number of connections the running task holds.</summary>
		public string GetQueueCount()
		{
			DownloadTask current = task;
			return (current == null ? 0 : current.Workers.Count).ToString();
		}

		public string GetStartedText()
		{
			return startTime == DateTime.MinValue ? "" : startTime.ToString("g");
		}

		public string GetFinishedText()
		{
			return finishedTime == DateTime.MinValue ? "" : finishedTime.ToString("g");
		}

		// ----- saving under MainForm.AppSettingsKey\Items\<id> -----

		public void Commit()
		{
			Save();
		}

		public void Save()
		{
			// The parts lock, as DownloadTask holds it while it calls SaveSegment/ActivateSegment.
			lock (segments)
			{
				try
				{
					using (RegistryKey key = MainForm.AppSettingsKey.CreateSubKey(ItemsKey + "\\" + Id))
					{
						WriteTo(key);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		private static void Put(RegistryKey key, string name, string value)
		{
			if (value == null)
			{
				key.DeleteValue(name, false);
			}
			else
			{
				key.SetValue(name, value);
			}
		}

		private static string Num(long value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public void WriteTo(RegistryKey key)
		{
			Put(key, "Url", url);
			Put(key, "Title", title);
			Put(key, "FileName", fileName);
			Put(key, "FilePath", filePath);
			Put(key, "TempPath", TempPath);
			Put(key, "Referer", Referer);
			Put(key, "UserAgent", UserAgent);
			Put(key, "Cookies", Cookies);
			Put(key, "UserName", UserName);
			Put(key, "Password", Password);
			Put(key, "Message", Message);
			Put(key, "State", Num((long)state));
			Put(key, "Downloaded", Num(downloaded));
			Put(key, "TotalSize", Num(totalSize));
			Put(key, "Added", Num(addedTime.Ticks));
			Put(key, "Started", Num(startTime.Ticks));
			Put(key, "Finished", Num(finishedTime.Ticks));
			Put(key, "Flags", string.Concat(UseCredentials ? "1" : "0", ResumeSupported ? "1" : "0", PromptOnFinish ? "1" : "0", Queued ? "1" : "0", Hidden ? "1" : "0"));
			System.Text.StringBuilder parts = new System.Text.StringBuilder();
			lock (segments)
			{
				foreach (DownloadProgress segment in segments)
				{
					parts.Append(Num(segment.FirstByte)).Append(',').Append(Num(segment.LastByte)).Append(',').Append(Num(segment.Received)).Append(',').Append(segment.Priority).Append(',').Append(segment.Flags).Append(';');
				}
			}
			Put(key, "Parts", parts.ToString());
		}

		private static long GetNum(RegistryKey key, string name, long fallback)
		{
			long value;
			return long.TryParse(key.GetValue(name) as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		/// <summary>Reads the item saved under the id, or null when there is none.</summary>
		public static DownloadItem Load(string id)
		{
			using (RegistryKey key = MainForm.AppSettingsKey.OpenSubKey(ItemsKey + "\\" + id))
			{
				if (key == null)
				{
					return null;
				}
				DownloadItem item = new DownloadItem();
				item.id = id;
				item.url = key.GetValue("Url") as string;
				item.title = key.GetValue("Title") as string;
				item.fileName = key.GetValue("FileName") as string;
				item.filePath = key.GetValue("FilePath") as string;
				item.TempPath = key.GetValue("TempPath") as string;
				item.Referer = key.GetValue("Referer") as string;
				item.UserAgent = key.GetValue("UserAgent") as string;
				item.Cookies = key.GetValue("Cookies") as string;
				item.UserName = key.GetValue("UserName") as string;
				item.Password = key.GetValue("Password") as string;
				item.Message = key.GetValue("Message") as string;
				item.state = (ItemState)GetNum(key, "State", (long)ItemState.Stopped);
				item.downloaded = GetNum(key, "Downloaded", 0L);
				item.totalSize = GetNum(key, "TotalSize", -1L);
				item.addedTime = new DateTime(GetNum(key, "Added", DateTime.Now.Ticks));
				item.startTime = new DateTime(GetNum(key, "Started", 0L));
				item.finishedTime = new DateTime(GetNum(key, "Finished", 0L));
				string flags = (key.GetValue("Flags") as string ?? "01").PadRight(5, '0');
				item.UseCredentials = flags[0] == '1';
				item.ResumeSupported = flags[1] == '1';
				item.PromptOnFinish = flags[2] == '1';
				item.Queued = flags[3] == '1';
				item.Hidden = flags[4] == '1';
				foreach (string part in (key.GetValue("Parts") as string ?? "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] fields = part.Split(',');
					DownloadProgress segment = new DownloadProgress();
					segment.FirstByte = long.Parse(fields[0], CultureInfo.InvariantCulture);
					segment.LastByte = long.Parse(fields[1], CultureInfo.InvariantCulture);
					segment.Received = long.Parse(fields[2], CultureInfo.InvariantCulture);
					segment.Priority = byte.Parse(fields[3], CultureInfo.InvariantCulture);
					segment.Flags = short.Parse(fields[4], CultureInfo.InvariantCulture);
					item.segments.Add(segment);
				}
				// No task survives a restart: a download that was running comes back paused.
				if (item.state == ItemState.Downloading)
				{
					item.state = ItemState.Paused;
				}
				item.IsRestored = true;
				return item;
			}
		}

		/// <summary>
		/// Puts the items saved by MainForm3.SaveSettings back into the manager: the shown
		/// list in its order, then the ids of the hidden list into HiddenItems.
		/// </summary>
		public static void LoadAll(WindowManager manager)
		{
			RegistryKey root = MainForm.AppSettingsKey;
			string shown = root.GetValue(CollectionTools.DecodeString(2003248907, 2)) as string;
			string hidden = root.GetValue(ConnectionSettings2.DecodeString(1663501601, 6)) as string;
			foreach (string[] ids in new string[][] { SplitIds(shown), SplitIds(hidden) })
			{
				foreach (string itemId in ids)
				{
					DownloadItem item = Load(itemId);
					if (item != null)
					{
						manager.ChangeState(item.state, item);
					}
				}
			}
		}

		private static string[] SplitIds(string text)
		{
			return (text ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		}

		// ----- hidden strings and keyed wrappers -----

		internal static string Decode(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string DecodeString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string DecodeText(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string GetResourceString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string GetString(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static string GetText(int id, int key)
		{
			return AppStrings.Placeholder(id, key);
		}

		internal static ImageList GetSmallImageList(ListView listView, int key1, int key2)
		{
			return listView.SmallImageList;
		}

		/// <summary>
		/// What the list, the progress window and RefreshScheduler read of the running task: its
		/// per-tick byte counters, its workers, and whether its parts changed.
		/// </summary>
		public class TaskView
		{
			private readonly DownloadItem item;

			public readonly DownloadTask Task;

			private int changes = 2;

			private string signature;

			public long TotalBytes;

			public TaskView(DownloadItem item, DownloadTask task)
			{
				this.item = item;
				this.Task = task;
			}

			public int[] SpeedHistory
			{
				get { return Task.ChunkCounts; }
			}

			public int BytesThisTick
			{
				get { return Task.ByteCount; }
				set { Task.ByteCount = value; }
			}

			/// <summary>The bytes counted over the last PeriodCount ticks plus this tick's.</summary>
			public long GetTotalBytes()
			{
				long total = Task.ByteCount;
				foreach (int count in Task.ChunkCounts)
				{
					total += count;
				}
				return total;
			}

			public ArrayList Workers
			{
				get { return Task.Workers; }
			}

			public string Log
			{
				get { return item.GetStatusDetail(); }
			}

			public bool Visible
			{
				get { return item.view != null && item.view.Visible; }
			}

			public TaskView Painter
			{
				get { return this; }
			}

			/// <summary>All parts are in: the task is finishing the file.</summary>
			public bool IsFinished()
			{
				return Task.AreAllSegmentsFinished();
			}

			public string GetFileName()
			{
				return item.TempPath;
			}

			public void Stop()
			{
				Task.CollectAndPause();
			}

			/// <summary>True when the parts changed since an earlier call; stays true for two calls (the bar and the rows).</summary>
			public bool HasChanged()
			{
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				text.Append(item.state).Append(Task.Workers.Count);
				lock (item.segments)
				{
					foreach (DownloadProgress segment in item.segments)
					{
						text.Append(',').Append(segment.LastByte).Append(':').Append(segment.Received);
					}
				}
				string now = text.ToString();
				if (now != signature)
				{
					signature = now;
					changes = 2;
				}
				return changes-- > 0;
			}

			/// <summary>Moves each part's bar marker to the end of its received data.</summary>
			public void UpdateState()
			{
				BarChartControl.ComputeMarkers(item);
			}

			public void Advance()
			{
				ControlSizeHelper window = item.view;
				if (window != null)
				{
					window.StatusPanel.Invalidate();
				}
			}
		}
	}
}
