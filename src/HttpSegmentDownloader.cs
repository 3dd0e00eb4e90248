namespace App.Ui
{
  using System;
  using System.Collections;
  using System.IO;
  using System.Net;
  using System.Threading;
  using System.Windows.Forms;

  /// <summary>
  /// Downloads one part (DownloadProgress) of an item over HTTP into the item's temp file, at the
  /// part's offset. When its part is done it asks the task to finish or to give it a new part.
  /// </summary>
  public class HttpSegmentDownloader
  {
    /// <summary>True once the part is done and no other part could be taken over.</summary>
    public volatile bool Idle = false;
    public byte threadIndex;
    public long totalBytesWritten;
    private MainForm form;
    private DownloadItem item;
    private DownloadTask task;
    private DownloadProgress segment;
    private Thread thread;
    private volatile bool cancelled = false;
    private volatile HttpWebRequest request;
    private volatile Stream stream;

    static HttpSegmentDownloader()
    {
      // The framework allows two connections per server by default; the settings'
      // MaxDownloads and MaxPerDownload are the real limit.
      CategoryForm.SetConnectionLimit(1000, 0, 0);
    }

    public HttpSegmentDownloader(MainForm form, DownloadItem item, DownloadTask task, DownloadProgress segment)
    {
      this.form = form;
      this.item = item;
      this.task = task;
      this.threadIndex = task.NextThreadIndex();
      this.SetSegment(segment);
    }

    public DownloadProgress GetSegment()
    {
      return this.segment;
    }

    public void SetSegment(DownloadProgress segment)
    {
      this.segment = segment;
      segment.Worker = this;
      this.Idle = false;
    }

    /// <summary>
    /// Despite the name, true while the response stream is open (the worker is receiving): the
    /// task splits again only once every worker with an unfinished part is receiving, and the
    /// progress window shows it as a state of its own.
    /// </summary>
    public bool HasStream()
    {
      return this.stream != null;
    }

    /// <summary>
    /// Starts a new thread for this worker; an old one that is still ending is waited for.
    /// </summary>
    public void StartThread()
    {
      Thread old = this.thread;
      if (old != null && old != Thread.CurrentThread)
      {
        old.Join(5000);
      }
      this.cancelled = false;
      this.thread = new Thread(new ThreadStart(this.Run));
      HashUtilities.SetThreadBackground(this.thread, true, 40, 43);
      this.thread.Start();
    }

    /// <summary>
    /// Stops the transfer. True when the thread has ended (it is not waited for while the caller
    /// holds the task, which the worker may be waiting for).
    /// </summary>
    public bool Cancel()
    {
      this.cancelled = true;
      HttpWebRequest request = this.request;
      if (request != null)
      {
        request.Abort();
      }
      Thread thread = this.thread;
      if (thread == null || thread == Thread.CurrentThread)
      {
        return true;
      }
      return thread.Join(Monitor.IsEntered(this.task) ? 0 : 10000);
    }

    private void Run()
    {
      int failures = 0;
      while (!this.cancelled)
      {
        long before = this.totalBytesWritten;
        bool done;
        try
        {
          done = this.Download();
        }
        catch (Exception ex)
        {
          if (this.cancelled)
          {
            return;
          }
          // A connection that broke after delivering data is tried again a few times.
          if (this.totalBytesWritten > before && ++failures < 3)
          {
            Thread.Sleep(1000);
            continue;
          }
          this.item.Message = ex.Message;
          lock (task)
          {
            if (this.cancelled)
            {
              return;
            }
            foreach (HttpSegmentDownloader other in (ArrayList)task.Workers.Clone())
            {
              if (other != this)
              {
                other.Cancel();
              }
            }
            task.HandleFailure();
          }
          return;
        }
        if (!done)
        {
          return;
        }
        bool committed = false;
        lock (task)
        {
          if (this.cancelled)
          {
            return;
          }
          lock (this.item.Segments)
          {
            task.MergeWithFinishedNeighbours(this.segment);
          }
          task.FinishDownload(this, ref committed);
        }
        if (!committed)
        {
          return;
        }
      }
    }

    /// <summary>
    /// Fetches what is left of the part. True when the part is complete, false when cancelled.
    /// </summary>
    private bool Download()
    {
      bool known = this.item.TotalSize != -1L;
      if (!known)
      {
        // Without a size there is no Range request, so the data always starts at byte 0.
        lock (this.item.Segments)
        {
          this.item.Downloaded -= this.segment.Received;
          this.segment.Received = 0L;
        }
      }
      long position = this.segment.FirstByte + this.segment.Received;
      if (known && this.segment.IsFinished())
      {
        return true;
      }
      HttpWebRequest request = CreateRequest(this.item, this.form);
      if (known)
      {
        request.AddRange(position, this.segment.LastByte);
      }
      this.request = request;
      if (this.cancelled)
      {
        return false;
      }
      try
      {
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
          long skip = 0L;
          if (known && response.StatusCode != HttpStatusCode.PartialContent)
          {
            // The server ignored the Range header and sends the file from its first byte.
            this.item.ResumeSupported = false;
            skip = position;
          }
          using (Stream stream = DownloadPresenter.GetResponseStream(response, 1, 19))
          using (FileStream file = new FileStream(this.item.TempPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
          {
            this.stream = stream;
            byte[] buffer = new byte[16384];
            int read;
            while ((read = HashUtilities.ReadStream(stream, buffer, 0, buffer.Length, 3, 62)) > 0)
            {
              if (this.cancelled)
              {
                return false;
              }
              int offset = (int)Math.Min(skip, read);
              skip -= offset;
              int count = read - offset;
              // The part's end is read again on every chunk: a split may have moved it.
              lock (this.item.Segments)
              {
                position = this.segment.FirstByte + this.segment.Received;
                if (known)
                {
                  count = (int)Math.Min(count, this.segment.LastByte - position + 1L);
                }
              }
              if (count > 0)
              {
                file.Seek(position, SeekOrigin.Begin);
                file.Write(buffer, offset, count);
                file.Flush();
                lock (this.item.Segments)
                {
                  this.segment.Received += count;
                  this.item.Downloaded += count;
                  this.totalBytesWritten += count;
                  BarChartControl.ComputeMarker(this.segment, this.item);
                }
                // The bytes of this tick; RefreshScheduler moves them into ChunkCounts.
                lock (this.task.ChunkCounts)
                {
                  this.task.ByteCount += count;
                }
              }
              if (known && this.segment.IsFinished())
              {
                return true;
              }
            }
          }
        }
      }
      finally
      {
        this.stream = null;
        this.request = null;
      }
      if (this.cancelled)
      {
        return false;
      }
      if (known && !this.segment.IsFinished())
      {
        throw new IOException("The server closed the connection before the end of the part.");
      }
      return true;
    }

    private static HttpWebRequest CreateRequest(DownloadItem item, MainForm form)
    {
      HttpWebRequest request = (HttpWebRequest)SystemHelpers.CreateWebRequest(item.Url, 0, 0);
      CategoryForm.SetProtocolVersion(request, HttpVersion.Version11, 0, 0);
      request.Timeout = 30000;
      request.ReadWriteTimeout = 30000;
      if (item.Referer != null && item.Referer.Length != 0)
      {
        request.Referer = item.Referer;
      }
      if (item.UserAgent != null && item.UserAgent.Length != 0)
      {
        request.UserAgent = item.UserAgent;
      }
      if (item.Cookies != null && item.Cookies.Length != 0)
      {
        CookieContainer cookies = new CookieContainer();
        cookies.SetCookies(request.RequestUri, item.Cookies.Replace(';', ','));
        HashUtilities.SetRequestCookies(request, cookies, 5, 40);
      }
      if (item.UseCredentials)
      {
        request.Credentials = new NetworkCredential(item.UserName, item.Password);
      }
      else if (item.UseCredentials)
      {
        // A site login: Title holds the user name and Category the password.
        request.Credentials = new NetworkCredential(item.UserName, item.Password);
      }
      // A site entry whose path is an http address names the proxy for that site.
      Entry entry = form.GetSessionState().Entries.FindEntry(item.Url);
      Uri proxy;
      if (entry != null && entry.Path != null && Uri.TryCreate(entry.Path, UriKind.Absolute, out proxy) && proxy.Scheme == Uri.UriSchemeHttp)
      {
        DownloadPresenter.SetProxy(request, new WebProxy(proxy), 30, 64);
      }
      return request;
    }

    /// <summary>
    /// Asks the server for the size, range support and the address after redirects. False (and
    /// cancelled set) when the server could not be asked; the size then stays unknown and the
    /// download is not taken as resumable.
    /// </summary>
    public static bool QueryFileInfo(DownloadItem item, MainForm form, bool showErrors, ref bool cancelled)
    {
      try
      {
        HttpWebRequest request = CreateRequest(item, form);
        request.Timeout = 15000;
        request.AddRange(0L);
        try
        {
          using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
          {
            long total = response.ContentLength;
            string range = response.Headers[HttpResponseHeader.ContentRange];
            item.ResumeSupported = response.StatusCode == HttpStatusCode.PartialContent;
            if (item.ResumeSupported)
            {
              // "bytes 0-999/1000": the total follows the slash, "*" when unknown.
              total = range == null || !long.TryParse(range.Substring(range.LastIndexOf('/') + 1), out total) ? -1L : total;
            }
            item.TotalSize = total < 0L ? -1L : total;
            if (item.TotalSize == -1L)
            {
              item.ResumeSupported = false;
            }
            if (response.ResponseUri != null && response.ResponseUri != request.RequestUri)
            {
              item.Url = response.ResponseUri.AbsoluteUri;
            }
          }
        }
        finally
        {
          // Only the headers are wanted: the body is not read.
          request.Abort();
        }
        return true;
      }
      catch (Exception ex)
      {
        item.Message = ex.Message;
        item.ResumeSupported = false;
        cancelled = true;
        if (showErrors)
        {
          ShowMessage(ex.Message, 0, 0);
        }
        return false;
      }
    }

    /// <summary>
    /// Probes a new item. False when nothing needs downloading (an empty file).
    /// </summary>
    public static bool ProbeFile(DownloadItem item, MainForm form, bool showErrors, ref bool cancelled)
    {
      QueryFileInfo(item, form, showErrors, ref cancelled);
      return item.TotalSize != 0L;
    }

    /// <summary>
    /// Names the file after the address when it has no name, and places it as
    /// ConnectionForm.ResolveSavePath orders it: site entry, category folder, default folder.
    /// </summary>
    public static void ResolveFileName(DownloadItem item, MainForm form)
    {
      if (item.FileName == null || item.FileName.Length == 0)
      {
        item.FileName = LabelText.AfterLast(item.Url, '/');
      }
      item.SavePath = ConnectionForm.ResolveSavePath(item.Url, item.FileName, form);
    }

    /// <summary>
    /// Names and places a new item and asks the server whether its download can be resumed.
    /// </summary>
    public static bool CanResume(DownloadItem item, MainForm form)
    {
      ResolveFileName(item, form);
      bool cancelled = false;
      return QueryFileInfo(item, form, false, ref cancelled) && item.ResumeSupported;
    }

    /// <summary>
    /// Finishes an item that needs no download: the empty target file is made and the item
    /// completed as a download would be.
    /// </summary>
    public static void Complete(DownloadItem item, MainForm form)
    {
      EnsureDirectory(item.LocalPath);
      if (!File.Exists(item.LocalPath))
      {
        File.Create(item.LocalPath).Close();
      }
      DownloadTask task = item.Task != null ? item.Task : new DownloadTask(item, form);
      bool committed = false;
      task.FinishDownload(null, ref committed);
    }

    public static void EnsureDirectory(string path)
    {
      string folder = Path.GetDirectoryName(path);
      if (folder != null && folder.Length != 0 && !Directory.Exists(folder))
      {
        Directory.CreateDirectory(folder);
      }
    }

    internal static void ShowMessage(string text, int key1, int key2)
    {
      MessageBox.Show(text);
    }
  }
}
