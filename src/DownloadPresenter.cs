/*
 * Keeps a download's window in step with one DownloadItem, which is taken from the view when the
 * presenter is built. RefreshState runs UpdateDetails, UpdateProgress and RefreshView in that
 * order and swallows any error. RefreshView rewrites the log, sets labels and buttons by item
 * state, and rebuilds the per-worker segment rows only when the tracker reports a change. Control
 * values are set either through helper calls that take extra integer pairs or directly on the
 * controls. The static wrappers at the end set request, dialog and thread-pool values only when
 * their integer arguments XOR to a fixed number.
 */
namespace App.Ui
{
    using System;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Represents the part of the application that handles 
    /// multi-threaded access to UI, downloading and interaction 
    /// between them.
    /// </summary>
    public class DownloadPresenter : IRefreshable
    {
        /// <summary>
        /// Constant that represents the connecting state
        /// </summary>
        public const string ConnectingText = "Connecting..."; 

        /// <summary>
        /// Constant that represents the transferring state
        /// </summary>
        public const string ReceivingText = "Receiving data...";

        /// <summary>
        /// Constant that represents the moving state
        /// </summary>
        public const string MovingFileText = "Moving temporary file to final destination...";

        /// <summary>
        /// Constant that represents the completed state
        /// </summary>
        public const string DownloadCompletedText = "Download completed.";

        /// <summary>
        /// Constant that represents that the download has been completed succesfully
        /// </summary>
        public const string CompletedText = "Completed";

        /// <summary>
        /// Owns every control this class touches and supplies the item.
        /// </summary>
        private ControlSizeHelper view;

        /// <summary>
        /// Read once in the constructor; every state check below uses this reference.
        /// </summary>
        private DownloadItem item;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadPresenter"/> class with specific <see cref="ControlSizeHelper"/> implementation.
        /// </summary>
        /// <param name="view">Original implementation of <see cref="ControlSizeHelper"/>.</param>
        public DownloadPresenter(ControlSizeHelper view)
        {
            this.view = view;
            // The view must already hold its item when the presenter is built, since the item is
            // fetched only here.
            this.item = this.view.GetItem();
        }

        /// <summary>
        /// Refreshes all parts of the view, ignoring any error.
        /// </summary>
        public void RefreshState()
        {
            // An exception in any step skips the steps after it for this call; for example, a
            // failure in UpdateDetails also skips progress and the view refresh.
            try
            {
                // Details can run twice per pass, because RefreshView also calls UpdateDetails
                // when TickCounter is 1.
                this.UpdateDetails();
                this.UpdateProgress();
                this.RefreshView();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates UI so it shows the progress
        /// </summary>
        public void UpdateControls()
        {                      
            // Each state sets the status label, the action button and the open button; only
            // Completed and Stopped also act on the check boxes.
            switch (this.item.State)
            {
                case DownloadItem.ItemState.Downloading:
                    // A downloader that reports finished gets a different status text than one
                    // still running or one not yet created.
                    if (this.item.Downloader != null && this.item.Downloader.IsFinished())
                    {
                        RegexFilter.SetControlLabel(this.view.statusLabel, ConnectionSettings2.DecodeString(1663502586, 6), 861, 868);
                    }
                    else
                    {
                        RegexFilter.SetControlLabel(this.view.statusLabel, ResourceLookup.GetString(1731759063, 0), 37, 28);
                    }

                    RegexFilter.SetControlLabel(this.view.actionButton, DialogHelper.GetString(1789269772, 8), 735, 742);
                    ControlSizeHelper.SetEnabled(this.view.openButton, false, 888, 832);
                    break;
                case DownloadItem.ItemState.Moving:
                    RegexFilter.SetControlLabel(this.view.statusLabel, StringTable.GetString(1456256045, 2), 100, 93);
                    ControlSizeHelper.SetEnabled(this.view.actionButton, false, 450, 506);
                    ControlSizeHelper.SetEnabled(this.view.openButton, false, 823, 783);
                    break;
                case DownloadItem.ItemState.Completed:
                    RegexFilter.SetControlLabel(this.view.statusLabel, DownloadItem.GetString(1853194397, 4), 18, 43);
                    ControlSizeHelper.SetEnabled(this.view.actionButton, false, 187, 131);
                    ControlSizeHelper.SetEnabled(this.view.openButton, true, 651, 691);

                    // The follow-up clicks run once: the timer stops here, so later ticks skip them.
                    this.view.statusUpdater.Stop();
                    // Each checked box clicks its button, in this order: open file, open folder,
                    // then close.
                    if (ControlUpdater.IsChecked(this.view.openFileCheckBox, 688, 666))
                    {
                        CollectionTools.PerformClick(this.view.openButton, 76, 26);
                    }

                    if (ControlUpdater.IsChecked(this.view.openFolderCheckBox, 766, 724))
                    {
                        CollectionTools.PerformClick(this.view.openFolderButton, 34, 116);
                    }

                    // When close is not checked, the window is flashed instead, using the view's
                    // handle converted to an int.
                    if (ControlUpdater.IsChecked(this.view.closeCheckBox, 967, 1005))
                    {
                        CollectionTools.PerformClick(this.view.closeButton, 98, 52);
                    }
                    else
                    {
                        IntPtr handle = ImageListSetup.GetHandle(this.view, 765, 698);
                        ShellHelpers.FlashWindow(ProfileStore.ToInt32(ref handle, 81, 85), 0);
                    }
                    break;
                case DownloadItem.ItemState.Stopped:
                    // Stopped and the default branch write to the controls directly instead of
                    // through the helpers.
                    this.view.statusLabel.Text = this.item.GetStatusText();
                    this.view.actionButton.Text = ConnectionSettings2.DecodeString(1663502564, 4);
                    this.view.actionButton.Enabled = true;
                    this.view.openButton.Enabled = false;

                    // A stopped download also closes the window when the close box is checked, but
                    // runs no open actions.
                    if (this.view.closeCheckBox.Checked)
                    {
                        this.view.closeButton.PerformClick();
                    }
                    break;

                // For any other state the action button's enabled flag is left as it was.
                default:
                    this.view.statusLabel.Text = this.item.GetStatusText();
                    this.view.actionButton.Text = ConnectionSettings2.DecodeString(1663502565, 5);
                    this.view.openButton.Enabled = false;
                    break;
            }
        }
                
        /// <summary>
        /// Makes the segment list hold one row per downloader worker, then fills each row with its
        /// number, the bytes written and a status text.
        /// </summary>
        private void UpdateSegments()
        {
            if (this.item.Downloader == null)
            {
                return;
            }

            // A positive value counts surplus rows and a negative one counts missing rows. For
            // example, 5 rows and 3 workers give 2, so two rows are removed; 2 rows and 4 workers
            // give -2, which is flipped to 2 added rows.
            int rowDifference = Entry.GetListViewItems(this.view.segmentsListView, 165, 193).Count - CollectionTools.GetCount(this.item.Downloader.Workers, 918, 980);        

            ListViewTools.BeginUpdate(this.view.segmentsListView, 457, 388);

            if (rowDifference > 0)
            {
                for (int i = 0; i < rowDifference; ++i)
                {
                    // Always removes the last row, so the rows that remain keep their positions.
                    Entry.GetListViewItems(this.view.segmentsListView, 486, 386).RemoveAt(Entry.GetListViewItems(this.view.segmentsListView, 788, 880).Count - 1);                      
                }
            }

            if (rowDifference < 0)
            {
                rowDifference *= -1;

                for (int i = 0; i < rowDifference; ++i)
                {
                    // New rows get three cells, so the sub-item indexes 1 and 2 written below
                    // exist.
                    Entry.GetListViewItems(this.view.segmentsListView, 364, 264).Add(new ListViewItem(new string[] { DownloadItem.GetString(1853195563, 6), DownloadItem.GetString(1853195562, 7), DownloadItem.GetString(1853195564, 1) }));
                }
            }

            // Errors while filling rows are swallowed, such as a worker that is not an
            // HttpSegmentDownloader or a worker list that grows past the row count. EndUpdate
            // after the block still pairs with BeginUpdate.
            try
            {
                for (int j = 0; j < this.item.Downloader.Workers.Count; j++)
                {
                    HttpSegmentDownloader segment = (HttpSegmentDownloader)ContextMenuHandler.GetItemAt(this.item.Downloader.Workers, j, 730, 649);

                    ListViewItem listItem = Entry.GetListViewItems(this.view.segmentsListView, 172, 200)[j];
                    // Row labels are numbered from 1, while j counts from 0.
                    ShellIcons.SetItemText(listItem, (j + 1).ToString(), 408, 467);

                    UiHelpers.GetSubItems(Entry.GetListViewItems(this.view.segmentsListView, 196, 160)[j], 949, 898)[1].Text = segment.totalBytesWritten.ToString();
                    // While downloading, an idle segment, a segment with a stream and a segment
                    // without one each get their own text; in any other state the cell shows the
                    // item's status text.
                    UiHelpers.GetSubItems(Entry.GetListViewItems(this.view.segmentsListView, 823, 851)[j], 6, 49)[2].Text = this.item.State == DownloadItem.ItemState.Downloading ? (segment.Idle ? ConnectionSettings2.DecodeString(1663504191, 6) : (segment.HasStream() ? ConnectionSettings2.DecodeString(1663502580, 8) : ResourceLookup.GetString(1731759061, 2))) : this.item.GetStatusText();
                }
            }
            catch
            {
            }

            this.view.segmentsListView.EndUpdate();
        }

        /// <summary>
        /// Writes the URL, a completion text chosen by IsCompleted, and the item's summary.
        /// </summary>
        private void UpdateDetails()
        {
            RegexFilter.SetControlLabel(this.view.urlLabel, this.item.Url, 616, 593); 

            RegexFilter.SetControlLabel(this.view.completionLabel, this.item.IsCompleted ? CollectionTools.GetString(2003249900, 0) : AppStrings.GetString(1202913636, 4), 241, 200);

            this.view.detailsLabel.Text = this.item.GetSummary();                        
        }

        /// <summary>
        /// Updates file system interaction-related UI
        /// </summary>
        public void UpdateProgress()
        {          
            // The file name is shown only while the item is downloading and has a downloader;
            // otherwise a fixed text is shown.
            RegexFilter.SetControlLabel(this.view.fileNameLabel, this.item.Downloader != null && this.item.State == DownloadItem.ItemState.Downloading ? this.item.Downloader.GetFileName() : DownloadItem.GetString(1853195562, 7), 59, 2);
                      
            string name = this.item.GetName();
            // The queue label joins the queue count with a name part. When CharValidator.AreEqual
            // matches the name, that part is a fixed text; otherwise the name is wrapped between
            // two fixed strings.
            RegexFilter.SetControlLabel(this.view.queueLabel, Entry.JoinStrings(this.item.GetQueueCount(), CharValidator.AreEqual(name, DownloadItem.GetString(1853195567, 2), 997, 931) ? DownloadItem.GetString(1853195560, 5) : TextFormatter.Concat(AppStrings.GetString(1202913653, 5), name, LabelText.GetString(966355649, 7), 402, 396), 832, 804), 574, 519);

            try
            {                
                // The percent is computed in double, so 50 of 200 bytes gives 25. Any exception in
                // this block, from the bar or the title helpers, falls back to a title made of the
                // status text alone.
                TextFormatter.SetProgressValue(this.view.progressBar, (int)(100.0 * this.item.BytesReceived / this.item.TotalBytes), 827, 892);                    
                this.view.SetTitle(TextFormatter.Concat(this.item.GetName(), DownloadItem.GetString(1853195733, 8), this.item.StatusText, 9, 23));
            }
            catch (Exception)
            {
                this.view.SetTitle(this.item.StatusText);
            }

            // Completed sets the bar to full whatever the ratio above gave.
            if (this.item.State == DownloadItem.ItemState.Completed)
            {
                this.view.progressBar.Value = this.view.progressBar.Maximum;
            }

            // HasChanged is queried here and again in RefreshView within the same RefreshState
            // pass.
            if (this.item.Tracker != null)
            {
                if (this.item.Tracker.HasChanged())
                {
                    this.view.previewPanel.Refresh();
                }
            }
        }
                
        /// <summary>
        /// Updates all UI of main form (statistics, progress bar, items affected and all other related textboxes and labels).
        /// </summary>
        public void RefreshView()
        {                        
            // Details are redone from here only when the shared TickCounter is exactly 1.
            if (RefreshScheduler.TickCounter == 1)
            {
                this.UpdateDetails();               
            }

            // The downloader's log is shown only while downloading; otherwise a fixed text
            // replaces it.
            RegexFilter.SetControlLabel(this.view.logTextBox, this.item.Downloader != null && this.item.State == DownloadItem.ItemState.Downloading ? this.item.Downloader.Log : DownloadItem.GetString(1853195565, 0), 291, 282);
            // Runs on every refresh, so the Completed branch in UpdateControls is reached on the
            // first refresh after completion.
            this.UpdateControls();

            if (this.item.Tracker != null)
            {
                if (this.item.Tracker.HasChanged())
                {
                    // Row counts and texts are rebuilt only on a tracker change, not on every
                    // refresh.
                    this.UpdateSegments();                    
                }
            }
        }

        internal static Stream GetResponseStream(WebResponse response, int first, int second)
        {
            // Passes only when second XOR first is 18; any other pair spins forever in this empty
            // loop.
            while ((second ^ first) != 18)
            {
            }

            return response.GetResponseStream();
        }

        internal static bool QueueWorkItem(WaitCallback callback, object state, int first, int second)
        {
            // The gate value is 15, for example 8 and 7; the result is the thread pool's queuing
            // result.
            while ((second ^ first) != 15)
            {
            }

            return ThreadPool.QueueUserWorkItem(callback, state);
        }

        internal static void SetDialogPath(FileDialog dialog, string path, int first, int second)
        {
            while (true)
            {
                // An XOR of 18 sets the file name and 19 sets the initial directory, for example
                // 16 and 2 versus 16 and 3; any other value loops forever.
                switch (second ^ first)
                {
                    case 18:
                        dialog.FileName = path;
                        return;
                    case 19:
                        dialog.InitialDirectory = path;
                        return;
                }
            }
        }

        internal static void SetProxy(WebRequest request, IWebProxy proxy, int first, int second)
        {
            // The proxy is assigned only after the pair XORs to 94, for example 64 and 30.
            while ((second ^ first) != 94)
            {
            }

            request.Proxy = proxy;
        }
    }
}
