/*
 * Routes events from the download list's context menu and list view to the main form's download
 * commands. When the menu opens, BindMenuStates copies enabled and checked states from the main
 * window's menu items. When a menu item is clicked, the sender is matched by reference against the
 * list control's items and the matching command runs. When the list view raises an event, a
 * finished download's file is opened, or details are shown for an unfinished one.
 */
using System;
using System.Windows.Forms;

namespace App.Ui
{
    public class ContextMenuHandler : IEventListener
    {
        /// <summary>
        /// Supplies both the command object that menu clicks call and the main-window menu items
        /// whose states the popup copies.
        /// </summary>
        private MainForm mainForm;
        /// <summary>
        /// Owns the context menu items that senders are compared against by reference.
        /// </summary>
        private ItemListControl listControl;

        public ContextMenuHandler(MainForm form, ItemListControl list)
        {
            mainForm = form;
            listControl = list;
        }

        /// <summary>
        /// Dispatches on the sender's runtime type: a ContextMenu is treated as opening, a MenuItem
        /// as a click, and a ListView as a double click. A MenuItem that matches none of the list
        /// control's items is ignored, and any other sender type does nothing.
        /// </summary>
        public void OnEvent(object sender, EventArgs e)
        {
            if (sender is ContextMenu)
            {
                BindMenuStates();
                return;
            }
            if (sender is MenuItem)
            {
                // This is an identity comparison, so the sender must be the same instance the list
                // control exposes.
                if (sender == listControl.MenuResume)
                {
                    mainForm.DownloadCommands.ResumeSelected();
                    return;
                }
                if (sender == listControl.MenuPause)
                {
                    mainForm.DownloadCommands.PauseSelected();
                    return;
                }
                if (sender == listControl.MenuOpenFile)
                {
                    mainForm.DownloadCommands.OpenSelectedFile();
                    return;
                }
                if (sender == listControl.MenuOpenFolder)
                {
                    mainForm.DownloadCommands.OpenSelectedFolder();
                    return;
                }
                if (sender == listControl.MenuMoveToTop)
                {
                    mainForm.DownloadCommands.MoveSelectedToTop();
                    return;
                }
                if (sender == listControl.MenuMoveToBottom)
                {
                    mainForm.DownloadCommands.MoveSelectedToBottom();
                    return;
                }
                if (sender == listControl.MenuRemove)
                {
                    mainForm.DownloadCommands.RemoveSelected();
                    return;
                }
                if (sender == listControl.MenuRestart)
                {
                    mainForm.DownloadCommands.RestartSelected();
                    return;
                }
                if (sender == listControl.MenuExternalTool)
                {
                    mainForm.DownloadCommands.RunExternalTool();
                    return;
                }
                if (sender == listControl.MenuHide)
                {
                    mainForm.DownloadCommands.ToggleHidden();
                    return;
                }
                if (sender == listControl.MenuProperties)
                {
                    mainForm.DownloadCommands.ShowProperties();
                    return;
                }
            }
            else if (sender is ListView)
            {
                OnListDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Copies enabled state one-to-one from the main window's items, so the same commands are
        /// enabled in both places. Only MenuHide also mirrors the checked state.
        /// </summary>
        public void BindMenuStates()
        {
            listControl.MenuResume.Enabled = mainForm.ResumeMenuItem.Enabled;
            listControl.MenuPause.Enabled = mainForm.PauseMenuItem.Enabled;
            listControl.MenuOpenFile.Enabled = mainForm.OpenFileMenuItem.Enabled;
            listControl.MenuOpenFolder.Enabled = mainForm.OpenFolderMenuItem.Enabled;
            listControl.MenuMoveToTop.Enabled = mainForm.MoveToTopMenuItem.Enabled;
            listControl.MenuMoveToBottom.Enabled = mainForm.MoveToBottomMenuItem.Enabled;
            listControl.MenuRemove.Enabled = mainForm.RemoveMenuItem.Enabled;
            listControl.MenuRestart.Enabled = mainForm.RestartMenuItem.Enabled;
            listControl.MenuExternalTool.Enabled = mainForm.ExternalToolMenuItem.Enabled;
            listControl.MenuHide.Enabled = mainForm.HideMenuItem.Enabled;
            listControl.MenuHide.Checked = mainForm.HideMenuItem.Checked;
            listControl.MenuProperties.Enabled = mainForm.PropertiesMenuItem.Enabled;
        }

        public void OnListDoubleClick(object sender, EventArgs e)
        {
            // Only the first selected row is used, and with nothing selected the call does
            // nothing.
            if (sender is ListView)
            {
                ListView.SelectedListViewItemCollection selectedItems = ((ListView)sender).SelectedItems;
                if (selectedItems.Count > 0)
                {
                    // The row's Tag must hold a DownloadItem, otherwise the cast throws.
                    DownloadItem item = (DownloadItem)selectedItems[0].Tag;
                    // Completed downloads open the file at FilePath, and every other state opens
                    // the details view for the main form instead.
                    if (item.State == DownloadItem.ItemState.Completed)
                    {
                        FileCommands.OpenFile(item.FilePath);
                    }
                    else
                    {
                        ControlSizeHelper.ShowDetails(item, mainForm);
                    }
                }
            }
            return;
        }

        internal static object GetItemAt(System.Collections.IList list, int index, int key1, int key2)
        {
            // Reads by position through the list's own indexer, which decides what happens for an
            // out-of-range index.
            return list[index];
        }
    }
}
