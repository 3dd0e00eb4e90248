/*
 * Runs one download item as several worker threads, each fetching one byte range (a part) of the
 * item's file, and then completes or fails the item. Start prepares the item. It finishes the item
 * at once if every part is done, and marks it Waiting when too many downloads are active.
 * Otherwise it launches a background thread that runs RunThread. That thread looks up an unknown
 * size and resumes or creates parts. It then keeps splitting the largest remaining part for a new
 * worker until the per-download limit is reached or a split fails. FinishDownload, given the
 * worker whose part ended, either hands that worker a new split part or, once all parts are
 * finished, cancels the other workers, moves the temp file into place and marks the item
 * Completed. The pausing and finished flags link the worker thread to callers of MarkPausing, and
 * the item's Segments list is locked while parts are split, merged or assigned.
 */
namespace App.Ui
{
  using System;
  using System.Collections;
  using System.IO;
  using System.Threading;
  using System.Windows.Forms;
  /// <summary>
  /// One instance per item: the constructor stores itself as item.Task, which ResetIfNotResumable
  /// and StartNextWaiting rely on.
  /// </summary>
  public class DownloadTask
  {
    public const string OverwriteMessage = "Select 'Yes' to overwrite the existing file.\nSelect 'No' to save the downloaded file with another name.\nSelect 'Cancel' to ignore the downloaded file.\n\nWould you like to replace the existing file?";
    public const string ResumeWarningMessage = "This download does not support resumption; if you pause it, you might need to redownload it.\nAre you sure you want to pause this download?";
    /// <summary>
    /// The downloaders of this item; StartWorkers, CreateWorker and the clear calls change it, and
    /// only NextThreadIndex locks it.
    /// </summary>
    public readonly ArrayList Workers;
    private DownloadItem item;
    private MainForm form;
    /// <summary>
    /// Per-period byte counts, one slot per RefreshScheduler period; GetSpeedText adds them to
    /// ByteCount.
    /// </summary>
    public volatile int[] ChunkCounts = new int[RefreshScheduler.PeriodCount];
    public volatile int ByteCount;
    /// <summary>
    /// Total counted bytes divided by 1024, set by GetSpeedText; GetRemainingTime treats it as
    /// kilobytes per second and GetMinimumSplitSize grows with it.
    /// </summary>
    public double Speed;
    /// <summary>
    /// pausing asks RunWorkers to stop splitting; finished becomes true when RunWorkers ends, and
    /// MarkPausing blocks until it does.
    /// </summary>
    private volatile bool pausing = false;
    private volatile bool finished = false;
    /// <summary>
    /// Static, so it is shared by every task in the process.
    /// </summary>
    private static volatile bool actionRunning = false;
    /// <summary>
    /// Returned by GetRemainingTime whenever no estimate can be made; nothing in this class assigns
    /// it.
    /// </summary>
    public volatile string UnknownTimeText;
    public DownloadTask(DownloadItem item, MainForm form)
    {
      this.item = item;
      this.form = form;
      this.Workers = new ArrayList();
      this.item.Task = this;
    }
    
    public MainForm GetForm()
    {
      return this.form;
    }
    
    public void EnumerateSegments()
    {
      foreach (DownloadProgress segment in this.item.Segments)
      {
      }
    }
    
    /// <summary>
    /// Works only on a finished part. It first walks backwards, and each finished previous part
    /// absorbs the current one and becomes the current part. Then finished next parts are merged
    /// into it. Example: finished A, B (given) and C leave one part, A, covering all three.
    /// </summary>
    public void MergeWithFinishedNeighbours(DownloadProgress segment)
    {
      if (!segment.IsFinished())
      {
        return;
      }
      DownloadProgress other;
      while ((other = this.item.GetPreviousSegment(segment)) != null && other.IsFinished())
      {
        this.MergeSegments(other, segment);
        segment = other;
      }
      while ((other = this.item.GetNextSegment(segment)) != null && other.IsFinished())
      {
        this.MergeSegments(segment, other);
      }
    }
    
    private void MergeSegments(DownloadProgress first, DownloadProgress second)
    {
      if (first == null || second == null)
      {
        return;
      }
      // After the merge the first part covers both ranges. A finished second part makes the
      // whole span received; an unfinished one adds its progress to the span before it.
      first.Received = second.IsFinished() ? second.LastByte - first.FirstByte + 1L : second.FirstByte - first.FirstByte + second.Received;
      first.LastByte = second.LastByte;
      if (first.Worker != null && second.Worker != null)
      {
        // Keeps the surviving worker's written-byte total covering both ranges.
        first.Worker.totalBytesWritten += second.Worker.totalBytesWritten;
      }
      // The absorbed part loses its worker link before it is removed from the item.
      second.Worker = null;
      this.item.RemoveSegment(second);
    }
    
    /// <summary>
    /// Under the Segments lock, walks from the first part. While the current part is finished, it
    /// swallows its next neighbour whether or not that neighbour is finished. Example: [0-99
    /// done][100-199, 50 received][200-299 done]: the first absorbs the second (Received
    /// 100+50=150, LastByte 199), and the walk moves on to the third, which has no next. The count
    /// goes from 3 to 2, so it returns true.
    /// </summary>
    private bool MergeFinishedSegments()
    {
      lock (this.item.Segments)
      {
        if (this.item.Segments.Count < 2)
        {
          return false;
        }
        int count = this.item.Segments.Count;
        this.EnumerateSegments();
        DownloadProgress segment = (DownloadProgress)this.item.Segments[0];
        do
        {
          DownloadProgress next;
          while (segment.IsFinished() && (next = this.item.GetNextSegment(segment)) != null)
          {
            this.MergeSegments(segment, next);
          }
        }
        while ((segment = this.item.GetNextSegment(segment)) != null);
        // The list changed, so the bar markers are recomputed before the lock is released.
        BarChartControl.ComputeMarkers(this.item);
        this.EnumerateSegments();
        return count != this.item.Segments.Count;
      }
    }
    
    /// <summary>
    /// Example: Speed 0 gives 28000 bytes and Speed 100 gives 28200. SplitSegment uses it both as
    /// an offset and as the smallest new part it allows.
    /// </summary>
    public long GetMinimumSplitSize()
    {
      return (long)(28000.0 + this.Speed * 2.0);
    }
    
    /// <summary>
    /// Gives a worker whose part ended a new piece: it splits the largest part other than the
    /// worker's own and points the worker at it. With checkSegments false, the first check fails
    /// only when there are no workers. The lock keeps this split from interleaving with RunWorkers'
    /// splits.
    /// </summary>
    public bool TryTakeOverSegment(HttpSegmentDownloader worker)
    {
      lock (this.item.Segments)
      {
        if (!this.AreWorkersReceivingOrDone(false))
        {
          return false;
        }
        DownloadProgress segment = this.SplitSegment(this.FindSegment(worker));
        if (segment == null)
        {
          return false;
        }
        worker.SetSegment(segment);
        this.item.ActivateSegment(segment);
        return true;
      }
    }
    
    /// <summary>
    /// Picks the part with the most bytes still to fetch, skipping the worker's current part. It
    /// returns null for an unknown size (-1) or when no part has bytes left. Only a strictly larger
    /// count replaces the choice, so with 500, 800 and 800 left the second part wins.
    /// </summary>
    public DownloadProgress FindSegment(HttpSegmentDownloader worker)
    {
      if (this.item.TotalSize == -1L)
      {
        return null;
      }
      long largest = 0L;
      DownloadProgress result = null;
      DownloadProgress current = worker != null ? worker.GetSegment() : null;
      foreach (DownloadProgress segment in this.item.Segments)
      {
        // Bytes still free in this part: LastByte is inclusive, hence the +1. The bytes already
        // received are taken off.
        long remaining = segment.LastByte - segment.FirstByte + 1L - segment.Received;
        if (segment == current || remaining <= 0L || remaining <= largest)
        {
          continue;
        }
        largest = remaining;
        result = segment;
      }
      return result;
    }
    
    /// <summary>
    /// No part is excluded here, since there is no current worker.
    /// </summary>
    public DownloadProgress FindLargestSegment()
    {
      return this.FindSegment(null);
    }
    
    /// <summary>
    /// Joins the temp folder, fixed text, the title of the file name and a suffix. While that path
    /// exists, it tries numbered variants counting up from 1 until one is free.
    /// </summary>
    public static string BuildUniqueFilePath(DownloadItem item, ConnectionContext session)
    {
      string name = LabelText.GetTitle(item.FileName);
      string folder = session.Paths.GetTempFolder(item);
      string path = string.Concat(folder, AppStrings.GetText(1202914396, 8), name, DialogHelper.GetText(1789269554, 4));
      int number = 1;
      while (File.Exists(path))
      {
        path = string.Concat(new object[]
        {
          folder,
          AppStrings.GetText(1202914389, 1),
          name,
          DialogHelper.GetText(1789269915, 6),
          number++,
          DialogHelper.GetText(1789269556, 2)
        });
      }
      return path;
    }
    
    /// <summary>
    /// Builds a numbered path in LocalPath's folder: title, fixed text, a number from 1, then the
    /// extension. Unlike BuildUniqueFilePath, even the first try carries a number. A suffix that
    /// passes the CharValidator check is replaced by fixed text; any other suffix gets fixed text
    /// put in front of it.
    /// </summary>
    public static string BuildUniqueFileName(DownloadItem item)
    {
      string title = LabelText.GetTitle(item.FileName);
      string extension = LabelText.GetSuffix(item.FileName, '/');
      string folder = LabelText.GetTextBeforeLast(item.LocalPath, Path.DirectorySeparatorChar);
      if (CharValidator.Matches(extension, DownloadItem.GetText(1853195563, 6), 175, 233))
      {
        extension = DownloadItem.GetText(1853195566, 3);
      }
      else
      {
        extension = string.Concat(DownloadItem.GetText(1853194562, 5), extension);
      }
      int number = 1;
      string path;
      do
      {
        path = string.Concat(new object[]
        {
          folder,
          Path.DirectorySeparatorChar,
          title,
          DialogHelper.GetText(1789269909, 8),
          number++,
          extension
        });
      }
      while (File.Exists(path));
      return path;
    }
    
    /// <summary>
    /// Makes the single part that spans the whole file, at priority 1. The item gets a fresh unique
    /// temp path, saved before the part is stored, when it has none or its current one passes the
    /// check.
    /// </summary>
    public static DownloadProgress CreateSegment(DownloadItem item, ConnectionContext session)
    {
      DownloadProgress segment = new DownloadProgress();
      segment.FirstByte = 0L;
      // LastByte is the index of the last byte, so a 1000-byte file gives 999. An unknown size (-1) is
      // kept.
      segment.LastByte = item.TotalSize != -1L ? item.TotalSize - 1L : item.TotalSize;
      segment.Priority = 1;
      if (item.TempPath == null || CharValidator.Matches(SocketWebResponse.CleanText(item.TempPath, 566, 633), DownloadItem.GetText(1853195557, 8), 579, 517))
      {
        item.TempPath = DownloadTask.BuildUniqueFilePath(item, session);
        item.Save();
      }
      item.SaveSegment(segment);
      return segment;
    }
    
    /// <summary>
    /// Returns null for no part, a finished part, or a new piece of at most the minimum size.
    /// </summary>
    protected DownloadProgress SplitSegment(DownloadProgress segment)
    {
      if (segment == null)
      {
        return null;
      }
      if (segment.IsFinished())
      {
        return null;
      }
      long minimum = this.GetMinimumSplitSize();
      DownloadProgress split = new DownloadProgress();
      // Start of the new part: half of what is left (plus Received) past FirstByte, pushed on by
      // the minimum. With FirstByte 0, LastByte 999999, Received 0 and Speed 0, the minimum is 28000,
      // so the split starts at 28000 + 499999 = 527999.
      split.FirstByte = segment.FirstByte + minimum + (segment.LastByte - segment.FirstByte + segment.Received) / 2L;
      split.LastByte = segment.LastByte;
      // (LastByte - FirstByte + Received)/2 past FirstByte is the middle of the unreceived range,
      // so the old part keeps the minimum beyond half of what is left. Rejection example: 0-59999,
      // Received 0, Speed 0 gives a start of 57999 and a length of 2001, which is at most 28000,
      // so the result is null and the part is unchanged.
      if (split.LastByte - split.FirstByte + 1L <= minimum)
      {
        return null;
      }
      // The old part now ends just before the new one (527998 in the example). LastByte is an
      // inclusive last-byte index, so the two parts do not overlap.
      segment.LastByte = split.FirstByte - 1L;
      // Both parts are saved so the stored layout matches the new boundary.
      split.Priority = this.item.NextPriority();
      this.item.SaveSegment(segment);
      this.item.SaveSegment(split);
      return split;
    }
    
    /// <summary>
    /// The worker is registered but not started; callers start its thread.
    /// </summary>
    protected HttpSegmentDownloader CreateWorker(DownloadProgress segment)
    {
      HttpSegmentDownloader worker = new HttpSegmentDownloader(this.form, this.item, this, segment);
      this.AddWorker(worker);
      return worker;
    }
    
    /// <summary>
    /// The part is activated before the thread starts, and a null part is ignored so a failed split
    /// can be passed straight in.
    /// </summary>
    protected void StartNewWorker(DownloadProgress segment)
    {
      if (segment == null)
      {
        return;
      }
      this.item.ActivateSegment(segment);
      this.CreateWorker(segment).StartThread();
    }
    
    /// <summary>
    /// Parts with LastByte -1 (unknown size) get a worker even if IsFinished reports them done.
    /// Each new worker is also stored as its part's Worker.
    /// </summary>
    private void StartWorkers(bool restart)
    {
      // Unless a restart is asked for, the existing workers are started again as they are.
      // Otherwise one new worker is made for each unfinished part, and for a part of unknown size.
      if (!restart && this.Workers.Count != 0)
      {
        foreach (HttpSegmentDownloader worker in this.Workers)
        {
          worker.StartThread();
        }
        return;
      }
      this.Workers.Clear();
      lock (this.item.Segments)
      {
        for (int i = 0; i < this.item.Segments.Count; i++)
        {
          DownloadProgress segment = (DownloadProgress)this.item.Segments[i];
          if (segment.IsFinished() && segment.LastByte != -1L)
          {
            continue;
          }
          segment.Worker = this.CreateWorker(segment);
          segment.Worker.StartThread();
        }
      }
      GC.Collect();
    }
    
    /// <summary>
    /// A download that cannot resume and has data on disk starts over: its progress and parts are
    /// cleared and the partial (temp) file is deleted.
    /// </summary>
    private static void ResetIfNotResumable(DownloadItem item)
    {
      if (item.ResumeSupported)
      {
        return;
      }
      if (item.Downloaded <= 0L)
      {
        return;
      }
      // Relies on item.Task, which the constructor sets.
      item.Task.Workers.Clear();
      item.Downloaded = 0L;
      item.ResetProgress();
      item.Segments.Clear();
      if (File.Exists(item.TempPath))
      {
        File.Delete(item.TempPath);
      }
      item.Save();
    }
    
    /// <summary>
    /// Body of the background thread. An exception puts its message on the item and sets finished
    /// first, so MarkPausing inside HandleFailure does not wait on this same thread.
    /// </summary>
    protected void RunThread()
    {
      try
      {
        this.RunWorkers();
      }
      catch (Exception ex)
      {
        this.item.Message = ex.Message;
        this.finished = true;
        this.HandleFailure();
      }
    }
    
    /// <summary>
    /// Runs once per Start on the background thread: it sizes the item, starts workers, then splits
    /// parts while allowed.
    /// </summary>
    private void RunWorkers()
    {
      if (this.item.TotalSize == -1L)
      {
        bool cancelled = false;
        // When this lookup finds a size, earlier progress is reset and saved.
        HttpSegmentDownloader.QueryFileInfo(this.item, this.form, false, ref cancelled);
        if (this.item.TotalSize != -1L)
        {
          this.item.ResetProgress();
          this.item.Downloaded = 0L;
          this.item.Save();
          if (this.item.ProgressWindow != null)
          {
            this.item.ProgressWindow.StatusPanel.Refresh();
          }
          this.form.GetItemManager().UpdateItem(this.item);
        }
      }
      // A pause made while the size was looked up is kept: nothing is downloaded.
      if (this.pausing)
      {
        this.finished = true;
        return;
      }
      // Also when the size is still unknown: such a download cannot resume and starts over.
      if (!this.item.ResumeSupported)
      {
        ResetIfNotResumable(this.item);
      }
      this.item.StartTime = DateTime.Now;
      // From here on a pausing caller waits until the splitting loop below ends.
      this.finished = false;
      if (this.item.Segments.Count != 0)
      {
        // A changed part count asks StartWorkers for a restart, since existing workers may hold
        // parts that were merged away.
        this.StartWorkers(this.MergeFinishedSegments());
      }
      else
      {
        this.StartNewWorker(CreateSegment(this.item, this.form.GetSessionState()));
      }
      bool split = true;
      // Each pass adds at most one worker. The loop stops on a pause, a download that cannot
      // resume, a failed split, or reaching MaxPerDownload (for example 8 workers).
      while (!this.pausing && this.item.ResumeSupported && split && this.Workers.Count < this.form.GetSessionState().Connections.MaxPerDownload)
      {
        // Waits in 250 ms steps until every worker is receiving or has its part done before
        // trying the next split.
        if (!this.AreWorkersReceivingOrDone(true))
        {
          Thread.Sleep(250);
          continue;
        }
        lock (this.item.Segments)
        {
          split = false;
          DownloadProgress next = this.SplitSegment(this.FindLargestSegment());
          if (next != null)
          {
            this.StartNewWorker(next);
            split = true;
          }
        }
      }
      // Releases any MarkPausing caller.
      this.finished = true;
    }
    
    
    /// <summary>
    /// Returns false while fewer other items are downloading than the configured maximum.
    /// Otherwise it marks the item Waiting (unless Scheduled) and returns true.
    /// </summary>
    public static bool MustWait(DownloadItem item, MainForm form)
    {
      // The item itself is not counted if it is already Downloading. Example: with MaxDownloads 3
      // and three downloading including this one, 2 < 3 gives false.
      if (form.GetDownloads().CountByState(ItemState.Downloading) - (item.State == ItemState.Downloading ? 1 : 0) < form.GetSessionState().Connections.MaxDownloads)
      {
        return false;
      }
      if (item.State != ItemState.Scheduled)
      {
        form.GetDownloads().SetItemState(item, ItemState.Waiting);
      }
      return true;
    }
    
    /// <summary>
    /// Starts the first Waiting item, creating its task when missing. Start can mark it Waiting
    /// again through MustWait.
    /// </summary>
    protected static void StartNextWaiting(MainForm form)
    {
      DownloadItem next = form.GetDownloads().FindFirstByState(ItemState.Waiting);
      if (next == null)
      {
        return;
      }
      if (next.Task == null)
      {
        next.Task = new DownloadTask(next, form);
      }
      next.Task.Start();
      form.OnItemChanged(next);
    }
    
    public static void StartNextWaitingOnUiThread(MainForm form)
    {
      // Routes StartNextWaiting onto the form through WindowManager.InvokeOn.
      WindowManager.InvokeOn(form, new ControlAction(DownloadTask.StartNextWaiting), new object[] { form }, 111, 10);
    }
    
    
    public void Start()
    {
      try
      {
        this.item.Prepare();
        // finished is set before any thread exists, so a pause or failure now does not block;
        // clearing pausing undoes an earlier pause.
        this.finished = true;
        this.pausing = false;
        // A sized item whose parts are all finished completes without a worker, which skips
        // FinishDownload's worker checks.
        if (this.item.TotalSize > 0L && this.AreAllSegmentsFinished())
        {
          bool committed = false;
          this.FinishDownload(null, ref committed);
          return;
        }
        if (MustWait(this.item, this.form))
        {
          return;
        }
        BarChartControl.ComputeMarkers(this.item);
        if (this.item.State != ItemState.None)
        {
          this.form.GetDownloads().SetItemState(this.item, ItemState.Downloading);
        }
        this.item.WorkerThread = new Thread(new ThreadStart(this.RunThread));
        // A background thread does not keep the process alive when the application exits.
        this.item.WorkerThread.IsBackground = true;
        this.item.WorkerThread.SetApartmentState(ApartmentState.STA);
        if (this.item.ProgressWindow != null)
        {
          ControlSizeHelper.SetEnabled(this.item.ProgressWindow.PauseButton, true, 240, 200);
        }
        this.item.WorkerThread.Start();
      }
      catch (Exception)
      {
        // As in RunThread: no worker thread runs, so MarkPausing in HandleFailure must not wait.
        this.finished = true;
        this.HandleFailure();
      }
    }
    
    
    /// <summary>
    /// Sets pausing and blocks the caller, polling every 150 ms, until finished is true. Setting
    /// the flag again in each round keeps it set even if it is cleared while waiting.
    /// </summary>
    protected void MarkPausing()
    {
      this.pausing = true;
      while (!this.finished)
      {
        this.pausing = true;
        Thread.Sleep(150);
      }
    }
    
    /// <summary>
    /// Items that cannot resume, or whose size is unknown, ask for confirmation while Connecting or
    /// Scheduled; answering No returns false. The call then waits for the worker thread, waits in
    /// 1.5 s steps while the item is Starting, and cancels every worker.
    /// </summary>
    public bool PauseDownload()
    {
      if (!this.item.ResumeSupported || this.item.TotalSize == -1L)
      {
        if ((this.item.State == ItemState.Connecting || this.item.State == ItemState.Scheduled)
          && DialogResult.No == MessageBox.Show(this.form, this.item.Title + CollectionTools.GetText(2003250443, 8), ResourceLookup.GetText(1731759277, 6), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
        {
          return false;
        }
      }
      this.MarkPausing();
      while (this.item.State == ItemState.Starting)
      {
        Thread.Sleep(1500);
      }
      bool paused = true;
      foreach (HttpSegmentDownloader worker in this.Workers)
      {
        if (!worker.Cancel())
        {
          paused = false;
        }
      }
      // The item becomes Paused only when every Cancel returned true, and never from None or
      // Completed; it is saved and announced either way.
      if (paused)
      {
        if (this.item.State != ItemState.None && this.item.State != ItemState.Completed)
        {
          this.form.GetDownloads().SetItemState(this.item, ItemState.Paused);
        }
        if (this.item.ProgressWindow != null)
        {
          this.item.ProgressWindow.StatusPanel.Refresh();
        }
      }
      MainForm.OnItemUpdated(this.item);
      this.item.Save();
      return paused;
    }
    
    /// <summary>
    /// One more than the highest threadIndex, or 1 when there are no workers; indexes 1, 2 and 5
    /// give 6.
    /// </summary>
    public byte NextThreadIndex()
    {
      lock (this.Workers)
      {
        if (this.Workers.Count == 0)
        {
          return 1;
        }
        byte highest = 0;
        foreach (HttpSegmentDownloader worker in this.Workers)
        {
          if (worker.threadIndex > highest)
          {
            highest = worker.threadIndex;
          }
        }
        return (byte)(highest + 1);
      }
    }
    
    protected void AddWorker(HttpSegmentDownloader worker)
    {
      this.Workers.Add(worker);
    }
    
    /// <summary>
    /// Workers are cleared whether or not the pause succeeded, so the next StartWorkers builds
    /// fresh workers.
    /// </summary>
    public bool CollectAndPause()
    {
      bool result = this.PauseDownload();
      this.Workers.Clear();
      GC.Collect();
      return result;
    }
    
    /// <summary>
    /// A file of non-zero or unknown size with nothing downloaded counts as unfinished. An empty
    /// part list with Downloaded above 0 counts as finished.
    /// </summary>
    public bool AreAllSegmentsFinished()
    {
      if (this.item.TotalSize != 0L && this.item.Downloaded == 0L)
      {
        return false;
      }
      for (int i = 0; i < this.item.Segments.Count; i++)
      {
        DownloadProgress segment = (DownloadProgress)this.item.Segments[i];
        if (!segment.IsFinished())
        {
          return false;
        }
      }
      return true;
    }
    
    /// <summary>
    /// Does nothing when the target already exists. Move errors are shown in a message box, not
    /// thrown, so FinishDownload still marks the item Completed.
    /// </summary>
    protected void MoveTempFile()
    {
      try
      {
        if (File.Exists(this.item.LocalPath))
        {
          return;
        }
        ListViewSizing.MoveFile(new FileInfo(this.item.TempPath), this.item.LocalPath, 784, 807);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }
    }
    
    /// <summary>
    /// Waits for the worker thread, marks the item Failed and saves it, then notifies and starts
    /// the next waiting item.
    /// </summary>
    public void HandleFailure()
    {
      this.MarkPausing();
      this.form.GetDownloads().SetItemState(this.item, ItemState.Failed);
      this.item.Save();
      this.form.OnItemCompleted(this.item);
      DownloadTask.NotifyFailure(this.item, this.form);
      if (this.item.ProgressWindow != null)
      {
        this.item.ProgressWindow.StatusPanel.Refresh();
      }
      StartNextWaitingOnUiThread(this.form);
    }
    
    /// <summary>
    /// Sets committed to true only when the worker was handed a new part and should keep running.
    /// It returns early while pausing or for a Stopped item.
    /// </summary>
    public void FinishDownload(HttpSegmentDownloader worker, ref bool committed)
    {
      committed = false;
      if (worker != null)
      {
        if (this.pausing)
        {
          return;
        }
        if (this.item.State == ItemState.Stopped)
        {
          return;
        }
        if (this.item.TotalSize != -1L)
        {
          if (this.AreAllSegmentsFinished())
          {
            // This worker ended the last part: splitting is stopped first, then the other workers
            // are cancelled.
            this.MarkPausing();
            for (int i = 0; i < this.Workers.Count; i++)
            {
              HttpSegmentDownloader other = (HttpSegmentDownloader)this.Workers[i];
              if (other != worker)
              {
                other.Cancel();
              }
            }
          }
          else if (!this.AreAllSegmentsFinished())
          {
            // Another part could still be split; the worker goes on with the new piece.
            if (this.TryTakeOverSegment(worker))
            {
              committed = true;
              return;
            }
            // Nothing was handed out, so the worker idles; the item completes only if everything
            // finished meanwhile.
            worker.Idle = true;
            if (!this.AreAllSegmentsFinished())
            {
              return;
            }
          }
        }
        // Reached for an unknown size or once all parts are done; splitting must stop before the
        // file is moved.
        if (!this.pausing)
        {
          this.MarkPausing();
        }
        if (this.item.State == ItemState.None)
        {
          return;
        }
      }
      bool moveFile = true;
      bool notified = false;
      // Both the temp file and the target exist. Yes deletes the target, No asks for a new path
      // (cancelling that skips the move), and Cancel throws away the temp file and skips the move.
      if (File.Exists(this.item.TempPath) && File.Exists(this.item.LocalPath))
      {
        // The next waiting item starts before the dialog so the queue does not wait on the user;
        // notified prevents a second start below.
        StartNextWaitingOnUiThread(this.form);
        // The dialog is owned by the progress window only while that window is visible.
        IWin32Window owner = this.item.ProgressWindow != null && this.item.ProgressWindow.Visible ? this.item.ProgressWindow : null;
        DialogResult answer = MessageBox.Show(owner, this.item.LocalPath + StringTable.GetText(1456255729, 7), this.form.AppVersion, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
        if (answer == DialogResult.Cancel)
        {
          moveFile = false;
          File.Delete(this.item.TempPath);
        }
        else if (answer == DialogResult.No)
        {
          SaveFileDialog dialog = ConnectionForm.CreateSaveDialog(this.item);
          if (dialog.ShowDialog(this.form) == DialogResult.OK)
          {
            this.item.LocalPath = dialog.FileName;
            this.item.FileName = LabelText.GetLastPart(dialog.FileName, Path.DirectorySeparatorChar);
          }
          else
          {
            // No new name: the existing file is kept, and the download stays in its temp file.
            moveFile = false;
          }
        }
        else
        {
          File.Delete(this.item.LocalPath);
        }
        notified = true;
      }
      if (moveFile)
      {
        HttpSegmentDownloader.EnsureDirectory(this.item.LocalPath);
        if (File.Exists(this.item.TempPath))
        {
          // Covers a target that exists at this point, such as a path chosen in the save dialog.
          if (File.Exists(this.item.LocalPath))
          {
            File.Delete(this.item.LocalPath);
          }
          this.MoveTempFile();
        }
      }
      // Parts and workers are dropped, and Downloaded becomes TotalSize when the size is known.
      this.item.Segments.Clear();
      this.item.OnSegmentsCleared();
      this.Workers.Clear();
      this.form.GetDownloads().SetItemState(this.item, ItemState.Completed);
      if (this.item.TotalSize != -1L)
      {
        this.item.Downloaded = this.item.TotalSize;
      }
      this.item.Save();
      this.form.OnItemCompleted(this.item);
      this.NotifyCompletion();
      if (this.item.ProgressWindow != null)
      {
        this.item.ProgressWindow.StatusPanel.Refresh();
        // Only with a progress window and PromptOnFinish set, and only on Yes.
        if (this.item.PromptOnFinish && DialogResult.Yes == MessageBox.Show(this.item.ProgressWindow, LabelText.GetText(966356825, 5), ResourceLookup.GetText(1731759277, 6), MessageBoxButtons.YesNo))
        {
          FormActions.OpenWebsite();
        }
      }
      if (!notified)
      {
        StartNextWaitingOnUiThread(this.form);
      }
      GC.Collect();
    }
    
    
    /// <summary>
    /// Runs only after the user confirms the shutdown prompt. Shutdown, LogOff and Restart stop the
    /// shutdown service and exit the application without reaching ExitAfterAction. Standby,
    /// Hibernate and Lock fall through to it.
    /// </summary>
    private static void RunCompletionAction(MainForm form)
    {
      ConnectionContext session = form.GetSessionState();
      if (session.Completion.CloseNotifications)
      {
        NotificationForm.CloseAll();
      }
      if (session.Completion.PowerActionEnabled && DialogResult.OK == new NotificationForm(NotificationForm.NotificationKind.ShutdownPrompt, null, form).ShowDialog())
      {
        bool force = session.Completion.ForceAction;
        switch (form.GetSessionState().Completion.Action)
        {
        case CompletionOptions.PowerAction.Shutdown:
          form.ShutdownService.Stop();
          ShellHelpers.PowerNative.Shutdown(force);
          Application.Exit();
          return;
        case CompletionOptions.PowerAction.Standby:
          ShellHelpers.PowerNative.Suspend(false, force);
          break;
        case CompletionOptions.PowerAction.Hibernate:
          ShellHelpers.PowerNative.Suspend(true, force);
          break;
        case CompletionOptions.PowerAction.Lock:
          ShellHelpers.PowerNative.LockWorkStation();
          break;
        case CompletionOptions.PowerAction.LogOff:
          form.ShutdownService.Stop();
          ShellHelpers.PowerNative.LogOff(force);
          Application.Exit();
          return;
        case CompletionOptions.PowerAction.Restart:
          form.ShutdownService.Stop();
          ShellHelpers.PowerNative.Reboot(force);
          Application.Exit();
          return;
        }
      }
      if (session.Completion.ExitAfterAction)
      {
        form.ShutdownService.Close();
      }
    }
    
    
    /// <summary>
    /// Plays the sound and shows the notification, either as a form directly when a power action is
    /// enabled or through ShowCompletedNotification. It then runs the configured program with the
    /// local path as an argument, highlights the tray and may run the completion action.
    /// </summary>
    protected void NotifyCompletion()
    {
      ConnectionContext session = this.form.GetSessionState();
      if (session.Sounds.RootEntry != null && session.Sounds.RootEntry.Enabled)
      {
        UiHelpers.PlayFile(session.Sounds.RootEntry.FilePath);
      }
      if (session.Notifications.OnSuccess)
      {
        if (session.Completion.PowerActionEnabled)
        {
          WindowDisplay.Show(new NotificationForm(NotificationForm.NotificationKind.Completed, this.item, this.form), 530, 516);
        }
        else
        {
          this.ShowCompletedNotification();
        }
      }
      if (session.Completion.RunProgram)
      {
        FileCommands.RunCommand(session.Completion.ProgramPath, session.Completion.ProgramArguments, this.item.LocalPath);
      }
      if (session.Completion.HighlightTray)
      {
        this.form.ProgressTracker.Highlight(true);
      }
      // The static flag makes sure only one completion action runs at a time. The action runs only
      // once no download is left running or waiting.
      if (!actionRunning && !this.form.GetDownloads().HasItems())
      {
        actionRunning = true;
        RunCompletionAction(this.form);
        actionRunning = false;
      }
      GC.Collect();
    }
    
    
    /// <summary>
    /// Plays the failure sound and shows the failure notification when those options are enabled.
    /// </summary>
    public static void NotifyFailure(DownloadItem item, MainForm form)
    {
      ConnectionContext session = form.GetSessionState();
      if (session.Sounds.LeafEntry != null && session.Sounds.LeafEntry.Enabled)
      {
        UiHelpers.PlayFile(session.Sounds.LeafEntry.FilePath);
      }
      if (session.Notifications.OnFailure)
      {
        DownloadTask.ShowFailedNotification(item, form);
      }
    }
    
    /// <summary>
    /// Errors from the UI call are swallowed so a notification problem does not interrupt
    /// completion.
    /// </summary>
    protected void ShowCompletedNotification()
    {
      try
      {
        WindowManager.InvokeOn(this.form, new MainForm.ItemVisitor(NotificationForm.Display), new object[]
        {
          NotificationForm.NotificationKind.Completed,
          this.item,
          this.form
        }, 703, 730);
      }
      catch (Exception)
      {
      }
    }
    
    public static void ShowFailedNotification(DownloadItem item, MainForm form)
    {
      try
      {
        WindowManager.InvokeOn(form, new MainForm.ItemVisitor(NotificationForm.Display), new object[]
        {
          NotificationForm.NotificationKind.Failed,
          item,
          form
        }, 671, 762);
      }
      catch (Exception)
      {
      }
    }
    
    /// <summary>
    /// False when there are no workers. Workers with an open stream (receiving) are skipped.
    /// With checkSegments false, any worker list gives true.
    /// </summary>
    public bool AreWorkersReceivingOrDone(bool checkSegments)
    {
      if (this.Workers.Count == 0)
      {
        return false;
      }
      foreach (HttpSegmentDownloader worker in this.Workers)
      {
        if (worker.HasStream())
        {
          continue;
        }
        if (!checkSegments)
        {
          continue;
        }
        // A worker without an open stream and with an unfinished part makes RunWorkers wait before
        // it splits again.
        if (!worker.GetSegment().IsFinished())
        {
          return false;
        }
      }
      return true;
    }
    
    /// <summary>
    /// True as soon as one worker has an open stream; an empty list gives false.
    /// </summary>
    public bool IsAnyWorkerReceiving()
    {
      foreach (HttpSegmentDownloader worker in this.Workers)
      {
        if (worker.HasStream())
        {
          return true;
        }
      }
      return false;
    }
    
    public string GetRemainingTime()
    {
      if (this.item.TotalSize != -1L)
      {
        if (this.Speed != 0.0)
        {
          // Example: 10,485,760 bytes total, 5,242,880 downloaded and Speed 512 give 5,242,880 /
          // 524,288 = 10 seconds. A negative result falls back to UnknownTimeText.
          int seconds = (int)((this.item.TotalSize - this.item.Downloaded) / (this.Speed * 1024.0));
          if (seconds >= 0)
          {
            return CharValidator.ToTimeSpan(seconds, 676, 738).ToString();
          }
        }
      }
      return this.UnknownTimeText;
    }
    
    public string GetSpeedText()
    {
      int total = this.ByteCount;
      for (int i = 0; i < this.ChunkCounts.Length; i++)
      {
        total += this.ChunkCounts[i];
      }
      // 0.0009765625 is 1/1024; for example ByteCount 1024 plus period counts of 9216 give 10240
      // bytes, so Speed is 10. This also updates Speed for splitting and time estimates.
      this.Speed = Math.Round(0.0009765625 * total, 3);
      return this.Speed.ToString() + AppStrings.GetText(1202915204, 6);
    }
  }
}
