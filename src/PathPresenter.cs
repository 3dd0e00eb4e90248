/*
 * Routes button clicks from a ControlSizeHelper view to actions on the DownloadItem taken from
 * that view at construction. OnEvent compares the sender by reference with each of the view's
 * buttons and ignores anything else. PauseOrResume picks its action from the item state and then
 * notifies the main form. ConfirmExit serves the exit button, the completed-state action and form
 * closing: it asks before leaving an unfinished item, stops any running downloader, then closes
 * the view.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace App.Ui {
    public class PathPresenter:IEventListener{

        private MainForm mainForm;

        private ControlSizeHelper view;

        private DownloadItem item;

        public PathPresenter(MainForm mainForm, ControlSizeHelper view) {
            this.mainForm = mainForm;
            this.view = view;
            item = view.GetItem();
        }
        
        #region IEventListener Members

        public void OnEvent(object sender, System.EventArgs e) {
            if (sender == view.cancelButton) {
                Cancel();
            } else if (sender == view.openFileButton) {
                OpenFile();
            } else if (sender == view.openFolderButton) {
                OpenFolder();
            } else if (sender == view.actionButton) {
                PauseOrResume();
            } else if (sender == view.exitButton) {
                ConfirmExit();
            }
        }
        #endregion

        public void Cancel() {
            view.CloseView();
        }

        public void OpenFile() {
            FileCommands.OpenFile(view, item.FilePath);
        }

        public void OpenFolder() {
            FileCommands.OpenContainingFolder(view, item.FilePath);
        }

        public void PauseOrResume() {
            // Paused or stopped items restart along with the view's status updater; a completed
            // item makes this button act as exit; any other state pauses. OnItemChanged runs in
            // every case, even after exiting.
            if (item.State == DownloadItem.ItemState.Paused || item.State == DownloadItem.ItemState.Stopped) {
                FileCommands.StartItemDownload(item, mainForm);
                view.statusUpdater.Start();
            } else if (item.State == DownloadItem.ItemState.Completed) {
                ConfirmExit();
            } else {
                FileCommands.PauseItem(item, mainForm);
            }
            mainForm.OnItemChanged(item);
        }

        public void HandleFormClosing(object sender, CancelEventArgs e) {
            if (!ConfirmExit()) {
                e.Cancel = true;
            }
        }

        public bool ConfirmExit() {
            // The item is read from the view again here, while Cancelled is set on the item cached
            // at construction.
            DownloadItem current = view.GetItem();
            if (current.State != DownloadItem.ItemState.Completed) {
                // Answering No returns false, which HandleFormClosing turns into a cancelled
                // close; Completed items skip the question.
                if (MessageBox.Show(view,"NEED_SAVE_PLAYBACK","ASK",MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2) == DialogResult.No) {
                    return false;
                }
            }
            if (current.Downloader != null) {
                item.Cancelled = true;
                current.Downloader.Stop();
            }
            view.CloseView();
            return true;
        }

        internal static void CloseStream(System.IO.Stream stream, int key1, int key2) {
            stream.Close();
        }
    }
}
