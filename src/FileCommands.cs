/*
 * Turns menu commands on the download list into actions on the selected downloads. OnEvent matches
 * the clicked menu item and calls an instance command, which reads the selection from the main
 * form and hands each item to a static helper. The static helpers take the form as a parameter, so
 * they also work without an instance, and report changes back through OnItemChanged or
 * RefreshCounters. Starting a download first checks for a pending update check and defers the item
 * if there is one. Reordering edits the ListView rows directly and then reselects the moved rows.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;

namespace App.Ui {
    /// <summary>
    /// Keeps only the form reference, so every command reads the current selection and session
    /// state from the form at the moment it runs.
    /// </summary>
    public class FileCommands : IEventListener {
        /// <summary>
        /// Shown by RemoveSelected only when the ConfirmRemove option is checked.
        /// </summary>
        public const string ConfirmRemoveMessage = "Are you sure you want to remove the selected file(s)?";

        MainForm mainForm;

        public FileCommands(MainForm form) {
            mainForm = form;
        }

        public void OnEvent(object sender, EventArgs e) {
            // Routing is by sender identity: each menu item runs the method on its own branch.
            if (sender == mainForm.ResumeMenuItem) ResumeSelected();
            else if (sender == mainForm.PauseMenuItem) PauseSelected();
            else if (sender == mainForm.OpenFileMenuItem) OpenSelectedFile();
            else if (sender == mainForm.OpenFolderMenuItem) OpenSelectedFolder();
            else if (sender == mainForm.MoveToTopMenuItem) MoveSelectedToTop();
            else if (sender == mainForm.MoveToBottomMenuItem) MoveSelectedToBottom();
            else if (sender == mainForm.RemoveMenuItem) RemoveSelected();
            else if (sender == mainForm.RestartMenuItem) RestartSelected();
            else if (sender == mainForm.ExternalToolMenuItem) RunExternalTool();
            else if (sender == mainForm.HideMenuItem) ToggleHidden();
            else if (sender == mainForm.PropertiesMenuItem) ShowProperties();
        }

        protected DownloadItem GetCurrentItem() { return mainForm.GetCurrentItem(); }
        
        /// <summary>
        /// Returns the rows selected in the list (MainForm.GetSelectedItems is the list's selection),
        /// and every bulk command below loops over this array.
        /// </summary>
        protected DownloadItem[] GetSelectedItems() { return mainForm.GetSelectedItems(); }

        /// <summary>
        /// A running task is paused through the task, and its result is returned. Without a task,
        /// an item that is not completed is marked Stopped and true is returned. In both cases the
        /// task is detached, the row is refreshed and the next waiting download is started on the
        /// UI thread, so pausing one item frees its slot for another.
        /// </summary>
        public static bool PauseItem(DownloadItem item, MainForm form) { 
            bool result = true;

            if (item.Task != null) result = item.Task.PauseDownload();
            else if (item.State != DownloadItem.ItemState.Completed) form.GetDownloads().SetItemState(item, DownloadItem.ItemState.Stopped);

            item.DetachTask();

            form.OnItemChanged(item);
            DownloadTask.StartNextWaitingOnUiThread(form);

            return result;
        }

        public void PauseSelected() {
            DownloadItem[] items = GetSelectedItems();
         
            for(int i = 0; i < items.Length; ++i)
                PauseItem(items[i], mainForm);
        }

        /// <summary>
        /// Sums Received over the item's segments, each read as a DownloadProgress, and returns 0
        /// for a null item or a null segment list. Segments with 100 and 250 bytes received give
        /// 350.
        /// </summary>
        public static long GetReservedTotal(DownloadItem item) {
            if (item != null && item.Segments != null) {

                long total = 0;

                IEnumerator segments = FolderPathControl.EnumerateItems(item.Segments, 248, 129);

                try {
                    while (segments.MoveNext())
                        total += ((DownloadProgress)segments.Current).Received;
                } finally {
                    // The enumerator is disposed when it implements IDisposable, even if MoveNext
                    // or the cast throws.
                    IDisposable disposable = segments as IDisposable;
                    if (disposable != null) disposable.Dispose();
                }

                return total;                
            }

            return 0;
        }

        /// <summary>
        /// Returns true while update checking is enabled and the check has not finished. The first
        /// caller that finds Started false sets it and queues UpdateService.Run on the form in
        /// automatic mode. Later callers get true without queuing it again.
        /// </summary>
        public static bool TryStartUpdate(MainForm form) {
            if (form.GetSessionState().CheckUpdates.Checked && !ControlUpdater.IsUpdateCheckFinished()) {

                if (UpdateService.Started == false) {
                    UpdateService.Started = true;
                    WindowManager.InvokeOn(form, new MainForm.ItemVisitor(UpdateService.Run), new object[3] { UpdateService.Mode.Automatic, null, form }, 821, 848);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// While an update check is pending, the item goes to UpdateService.Defer and false is
        /// returned; otherwise true means start now.
        /// </summary>
        static bool ShouldStart(DownloadItem item, MainForm form) {
            if (TryStartUpdate(form)) UpdateService.Defer(item);
            else return true;

            return false;
        }
        
        /// <summary>
        /// The task is created on demand and stays on the item even when the start is deferred, so
        /// a later start reuses it. The result tells whether Start was actually called.
        /// </summary>
        public static bool StartItemDownload(DownloadItem item, MainForm form) { 
            
            if (item.Task == null) item.Task = new DownloadTask(item, form);

            if (ShouldStart(item, form)) {
                item.Task.Start();
                return true;
            }

            return false;
        }

        public void ResumeSelected() {
            DownloadItem[] items = GetSelectedItems(); DownloadItem item;

            for (int i = 0; i < items.Length; ++i) {
                item = items[i];

                StartItemDownload(item, mainForm);

                // With a single selected item, only that row is refreshed and the counter refresh
                // is skipped. With several, every item is started and the counters are refreshed
                // once. An empty selection goes straight to RefreshCounters.
                if (items.Length == 1) {
                    mainForm.OnItemChanged(item);
                    return;
                }
            }

            mainForm.RefreshCounters();
        }

        public void RemoveSelected() {
            DownloadItem[] items = GetSelectedItems();

            if (items == null) return;

            // Choosing Cancel in the dialog, which is titled with the application version, aborts
            // the whole removal; OK removes every selected item.
            if (mainForm.GetSessionState().ConfirmRemove.Checked &&
                DialogResult.Cancel == MessageBox.Show(mainForm, ConfirmRemoveMessage, mainForm.AppVersion, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) return;

            for(int i = 0; i < items.Length; ++i) {
                RemoveItem(items[i], mainForm);
            }

            mainForm.RefreshCounters();
        }

        /// <summary>
        /// Releases the item's Resource if it has one, closes the item and then drops it from the
        /// download collection. Refreshing the counters is left to the caller.
        /// </summary>
        public static void RemoveItem(DownloadItem item, MainForm form) {
            if (item.Resource != null) TextFormatter.Release(item.Resource, 380, 331);

            item.Close();
            form.GetDownloads().RemoveItem(item);
        }

        public void RestartSelected() { 
            DownloadItem[] items;
            DownloadItem item;

            items = GetSelectedItems();

            for(int i = 0; i < items.Length; ++i) {
                item = items[i];

                RestartItem(item, false, mainForm);

                if (items.Length == 1) {
                    mainForm.OnItemChanged(item);
                    return;
                }
            }

            mainForm.RefreshCounters();
        }

        /// <summary>
        /// An existing task is paused with CollectAndPause and reused; otherwise a new task is
        /// attached. Progress is reset before the files are deleted and the download is started.
        /// StartItemDownload may still defer the start while an update check is pending. The notify
        /// flag decides whether the form refreshes the row.
        /// </summary>
        internal static void RestartItem(DownloadItem item, bool notify, MainForm form) {
            if (item.Task != null) item.Task.CollectAndPause();
            else item.Task = new DownloadTask(item, form);

            item.ResetProgress();

            // The file on disk and the partial file are deleted before restarting, so the download
            // begins from zero bytes together with the reset progress.
            if (ToolBarStyler.FileExists(item.FilePath, 344, 363)) ListViewColumns.DeleteFile(item.FilePath, 81, 68);
            if (ToolBarStyler.FileExists(item.TempPath, 344, 363)) ListViewColumns.DeleteFile(item.TempPath, 81, 68);
            
            StartItemDownload(item, form);
            item.Refresh();

            if (notify) form.OnItemChanged(item);
        }

        /// <summary>
        /// Always notifies and always returns true, which fits callers that need a bool-returning
        /// call.
        /// </summary>
        internal static bool RestartAndNotify(DownloadItem item, MainForm form) { 
            RestartItem(item, true, form);
            return true;
        }

        /// <summary>
        /// Trims the path and wraps it in extra text when it lacks a given prefix. When the
        /// template is non-null and fails a given check, the path is substituted into the template
        /// at its placeholder; otherwise the prepared path alone becomes the argument string.
        /// </summary>
        public static string BuildArguments(string template, string path) {
            path = path.Trim();

            if (!CategoryForm.StartsWithText(path, DownloadItem.GetString(1853195714, 2), 575, 616))
                path = TextFormatter.Concat(DownloadItem.GetString(1853195713, 1), path, DownloadItem.GetString(1853195720, 8), 262, 280);

            if (template != null && !CharValidator.Matches(template, DownloadItem.GetString(1853195565, 0), 829, 891))
                path = template.Replace(ResourceLookup.GetString(1731758596, 3), path);

            return path;
        }
     
        public static void RunCommand(string program, string template, string path) {
            try {
                // The program path is split at its last separator into working directory and file
                // name.
                string directory = LabelText.GetBeforeLast(program, System.IO.Path.DirectorySeparatorChar);
                string fileName = LabelText.GetAfterLast(program, System.IO.Path.DirectorySeparatorChar);
                string arguments = FileCommands.BuildArguments(template, path);

                int exitCode = 0;

                MainForm.RunProcess(directory, fileName, arguments, false, out exitCode);

            } catch (Exception ex) {
                // Any exception from splitting the path, building the arguments or running the
                // program is shown with its full text, so one failing item does not stop the loop
                // in RunExternalTool.
                MessageBox.Show(string.Concat("Failed to generate command line.\n\n", ex.ToString()));
            }
        }

        public void RunExternalTool() {
            DownloadItem[] items;

            items = GetSelectedItems();

            for(int i = 0; i < items.Length; ++i) {
                // The tool runs once for each selected item with that item's FilePath, and the
                // program and argument template are reread from session state on every pass.
                RunCommand(mainForm.GetSessionState().ExternalTool.ProgramPath, mainForm.GetSessionState().ExternalTool.Arguments, items[i].FilePath);
            }
        }

        public void OpenSelectedFile() {
            // Acts on the current item only, not on the whole selection.
            OpenFile(GetCurrentItem().FilePath);
        }

        public void OpenSelectedFolder() {
            OpenContainingFolder(mainForm, GetCurrentItem().FilePath);
        }

        public static void OpenFile(string path) {
            OpenFile(null, path);
        }

        /// <summary>
        /// Process.Start opens the path with its associated application. If it throws or returns
        /// null, the user is offered a web search page, and failures there are ignored as well.
        /// </summary>
        public static void OpenFile(Form owner, string path) {
            Process process = null;

            try {
                process = Process.Start(path);
            } catch (Exception) {}
            
            if (process == null)
                if (DialogResult.Yes == MessageBox.Show(owner, "Cannot find associated application. Would you like to visit google.com and search extensively?", "Cannot find application", MessageBoxButtons.YesNo, MessageBoxIcon.Error))
                    try {
                        Process.Start("http://www.google.com");
                    } catch { }
        }

        /// <summary>
        /// Returns quietly when EnsureFolderExists reports false. If the file itself exists, a
        /// program is started with the path appended to a fixed argument prefix; otherwise Explorer
        /// opens the folder. Every exception is swallowed.
        /// </summary>
        public static void OpenContainingFolder(Form owner, string path) {
            try {
                string folder = LabelText.GetBeforeLast(path, System.IO.Path.DirectorySeparatorChar);

                if (!CategoryForm.EnsureFolderExists(owner, folder)) return;

                if (ToolBarStyler.FileExists(path, 331, 376)) {
                    Process.Start(DialogHelper.GetString(1789269110, 1), string.Concat(StringTable.GetString(1456256836, 3), path));
                    return;
                }

                Process.Start("explorer", folder);

            } catch (Exception) {}
        }

        public void MoveSelectedUp(bool toEnd) { MoveSelected(true, toEnd); }
        
        public void MoveSelectedDown(bool toEnd){ MoveSelected(false, toEnd); }

        /// <summary>
        /// For each selected index, the download collection supplies the target index: the
        /// neighbour, or the end when toEnd is set. Single-step moves swap the two ListView rows
        /// and reselect the moved row. To-end moves skip the swap, and the list is rebuilt from
        /// ShownItems afterwards.
        /// </summary>
        public void MoveSelected(bool up, bool toEnd) {
            
            int count = 0;
            int newIndex = 0;
            int start = 0;
            int end = 0;
            
            ListView.SelectedIndexCollection selected = mainForm.GetItemManager().GetSelectedIndices();
            ListView list = mainForm.GetItemManager().GetListView();

            count = selected.Count;

            ListUpdateHelper.BeginUpdate(list, 235, 166);

            // Moving down goes from the last selected index up, so a move never shifts a selected
            // row that is still to be moved.
            int[] indices = new int[count];
            // The indices are copied first, so the moves below work from a fixed snapshot of the
            // selection while rows shift.
            selected.CopyTo(indices, 0);
            if (!up) Array.Reverse(indices);

            foreach (int index in indices) {

                if (up) newIndex = mainForm.GetDownloads().GetPreviousIndex(index, toEnd); 
                else    newIndex = mainForm.GetDownloads().GetNextIndex(index, toEnd);

                if (!toEnd) {
                    if (up) 
                         SwapItems(list, newIndex, index);
                    else SwapItems(list, index, newIndex);

                    ItemCheckHelper.SetSelected(EntryList.Entry.GetListViewItems(list, 805, 833)[newIndex], true, 627, 592);
                }
            }

            ListViewColumns.EndUpdate(list, 164, 246);

            if (toEnd) {
                mainForm.GetItemManager().LoadItems(mainForm.GetDownloads().ShownItems);
                mainForm.GetItemManager().GetRefreshScheduler().RefreshState();

                // After a to-end move the moved rows form one block at the top or the bottom. With
                // 10 shown items and 3 selected, moving down selects rows 7 to 9, and moving up
                // selects rows 0 to 2.
                if (up) start = 0;
                else    start = CollectionTools.GetCount(mainForm.GetDownloads().ShownItems, 407, 469) - count;

                if (up) end = count;
                else    end = CollectionTools.GetCount(mainForm.GetDownloads().ShownItems, 588, 526);

                int i = start;

                while (i < end) {
                    list.Items[i].Selected = true;
                    ++i;
                }
            }

            list.Select();
            list.Refresh();
        }

        /// <summary>
        /// Orders the indices so that first is less than second. The later row is removed, written
        /// into the earlier slot, and the earlier row is reinserted at the later position. With
        /// rows A, B, C, D and indices 1 and 3: removing D leaves A, B, C; slot 1 becomes D, giving
        /// A, D, C; inserting B at 3 gives A, D, C, B.
        /// </summary>
        public static void SwapItems(ListView list, int first, int second) {
            int temp;

            if (first == second) return;

            if (first > second) {
                temp = first; first = second; second = temp;
            }

            // Both rows are read before any change, because the removal shifts the positions after
            // it.
            ListViewItem firstItem = EntryList.Entry.GetListViewItems(list, 909, 1001)[first];
            ListViewItem secondItem = EntryList.Entry.GetListViewItems(list, 85, 49)[second];

            EntryList.Entry.GetListViewItems(list, 536, 636).RemoveAt(second);
            EntryList.Entry.GetListViewItems(list, 120, 28)[first] = secondItem;
            list.Items.Insert(second, firstItem);
        }

        public void MoveSelectedToTop() { MoveSelectedUp(true); }

        public void MoveSelectedToBottom() { MoveSelectedDown(true); }

        public void ToggleHidden() {
            DownloadItem[] items = GetSelectedItems();
            
            if (items == null) return;

            for(int i = 0; i < items.Length; ++i) {
                DownloadItem item = items[i];
                // Only completed or stopped items flip their Hidden flag; other states in the
                // selection are left as they are.
                if (item.State == DownloadItem.ItemState.Completed ||
                    item.State == DownloadItem.ItemState.Stopped)
                    item.Hidden = !(item.Hidden);                
            }

            mainForm.RefreshCounters();
        }

        public void ShowProperties() { 
            // Opens the properties dialog modally for the current item, owned by the main form.
            DialogWindow.ShowModal(new ExportDialog(mainForm.GetCurrentItem(), mainForm), mainForm, 986, 902);
        }
    }
}
