using System;
using App.Ui;
using System.Text;
using System.Windows.Forms;
namespace App.Ui
{
    public class MenuStateController : IRefreshable
    {
        private MainForm mainForm;
        public MenuStateController(MainForm form)
        {
            this.mainForm = form;
        }

        /// <summary>
        /// The Download menu is updated before the Queue menu; each pass starts from a full reset.
        /// </summary>
        public void RefreshState()
        {
            this.UpdateDownloadMenu();
            this.UpdateQueueMenu();
        }

        protected void UpdateDownloadMenu()
        {
            DownloadItem current = null;

            // Every item in the second top-level menu's submenu is switched off first, so only
            // what the steps below enable stays usable. With nothing selected, the method returns
            // with the whole submenu off.
            foreach (MenuItem item in TextFormatter.GetMenuItems(TextFormatter.GetMenuItems(this.mainForm.GetMainMenu(), 797, 771)[1], 802, 828))
                CollectionTools.SetEnabled(item, false, 672, 738);
            current = this.mainForm.GetCurrentItem();
            if (current == null)
                return;

            CollectionTools.SetEnabled(this.mainForm.OpenFolderMenuItem, true, 452, 390);
            CollectionTools.SetEnabled(this.mainForm.RemoveMenuItem, true, 987, 921);
            CollectionTools.SetEnabled(this.mainForm.PropertiesMenuItem, true, 652, 718);
            // The Hide item's text is set from the selected item's title; it is on only for the
            // states whose Hidden flag FileCommands.ToggleHidden flips (Completed, Stopped).
            AppStrings.ApplyMenuText(this.mainForm.HideMenuItem, current.Title, 178, 211);
            CollectionTools.SetEnabled(this.mainForm.HideMenuItem, current.State == DownloadItem.ItemState.Completed || current.State == DownloadItem.ItemState.Stopped, 335, 269);
            // Move to top and Move to bottom are only turned on when the list filter allows moving
            // items, whatever the item's state.
            if (this.mainForm.GetFilter().CanMoveItems())
            {
                CollectionTools.SetEnabled(this.mainForm.MoveToTopMenuItem, true, 755, 689);
                CollectionTools.SetEnabled(this.mainForm.MoveToBottomMenuItem, true, 211, 145);
            }
            // The state decides which item commands are turned on. A state with no case of its own
            // falls to the default and gets only Pause.
            switch (current.State)
            {
                case DownloadItem.ItemState.Completed:
                    CollectionTools.SetEnabled(this.mainForm.OpenFileMenuItem, true, 155, 217);
                    CollectionTools.SetEnabled(this.mainForm.RestartMenuItem, true, 583, 517);
                    // Run external tool for a completed item follows the session option rather than being
                    // turned on unconditionally.
                    CollectionTools.SetEnabled(this.mainForm.ExternalToolMenuItem, this.mainForm.GetSessionState().Options.DeleteEnabled, 242, 176);
                    break;

                // Stopped and Failed share one branch: Resume is turned on and Remove, enabled
                // above, is turned off again.
                case DownloadItem.ItemState.Stopped:
                case DownloadItem.ItemState.Failed:
                    CollectionTools.SetEnabled(this.mainForm.ResumeMenuItem, true, 24, 90);
                    CollectionTools.SetEnabled(this.mainForm.RemoveMenuItem, false, 437, 503);
                    break;

                // A paused download can be resumed.
                case DownloadItem.ItemState.Paused:
                    CollectionTools.SetEnabled(this.mainForm.ResumeMenuItem, true, 24, 90);
                    break;

                case DownloadItem.ItemState.Cancelled:
                    this.mainForm.RemoveMenuItem.Enabled = false;
                    break;

                case DownloadItem.ItemState.Downloading:
                    this.mainForm.RestartMenuItem.Enabled = true;
                    this.mainForm.PauseMenuItem.Enabled = true;
                    break;

                case DownloadItem.ItemState.Converting:
                    this.mainForm.RestartMenuItem.Enabled = true;
                    this.mainForm.PauseMenuItem.Enabled = true;
                    break;

                default:
                    this.mainForm.PauseMenuItem.Enabled = true;
                    break;
            }
        }

        protected void UpdateQueueMenu()
        {
            System.Boolean hasActive;
            System.Boolean hasSaved;
            System.Boolean hasMarked;
            // The third top-level menu's submenu is reset the same way. Folder options, Options,
            // Start all and Stop all are then always turned back on.
            foreach (MenuItem item in TextFormatter.GetMenuItems(TextFormatter.GetMenuItems(this.mainForm.GetMainMenu(), 216, 198)[2], 222, 192))
                CollectionTools.SetEnabled(item, false, 47, 109);
            CollectionTools.SetEnabled(this.mainForm.FolderOptionsMenuItem, true, 704, 642);
            CollectionTools.SetEnabled(this.mainForm.OptionsPageMenuItem, true, 81, 19);
            CollectionTools.SetEnabled(this.mainForm.StartAllMenuItem, true, 8, 74);
            CollectionTools.SetEnabled(this.mainForm.StopAllMenuItem, true, 601, 539);
            WindowManager manager = this.mainForm.GetDownloads();
            // Queued and Waiting items both count as active work. Stop running is turned on when
            // either count is nonzero.
            hasActive = (0 != manager.CountByState(DownloadItem.ItemState.Queued)) || (0 != manager.CountByState(DownloadItem.ItemState.Waiting));
            hasSaved = (0 != manager.CountByState(DownloadItem.ItemState.Saved));
            hasMarked = manager.HasMarkedItems();
            // Each of these is only ever turned on here. It stays off from the reset above when
            // its condition is false.
            if (hasActive)
                this.mainForm.StopRunningMenuItem.Enabled = true;
            if (hasMarked)
                this.mainForm.ResumeStoppedMenuItem.Enabled = true;
            if (hasSaved)
                this.mainForm.RemoveCompletedMenuItem.Enabled = true;
        }

        internal static System.IAsyncResult StartResponseAsync(System.Net.WebRequest request, System.AsyncCallback callback, System.Object state, System.Int32 key1, System.Int32 key2)
        {
            return request.BeginGetResponse(callback, state);
        }

        internal static void SetMaximizeBox(System.Windows.Forms.Form form, System.Boolean value, System.Int32 key1, System.Int32 key2)
        {
            form.MaximizeBox = value;
        }

        internal static System.Boolean IsButtonPushed(System.Windows.Forms.ToolBarButton button, System.Int32 key1, System.Int32 key2)
        {
            return button.Pushed;
        }

        internal static System.IntPtr ToHandle(System.Int32 value, System.Int32 key1, System.Int32 key2)
        {
            return new IntPtr(value);
        }

        internal static System.Byte[] EncodeToBytes(System.Text.Encoding encoding, System.String text, System.Int32 key1, System.Int32 key2)
        {
            return encoding.GetBytes(text);
        }
    }
}
