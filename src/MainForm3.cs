/*
 * Handles the main window's menu commands and its shutdown sequence. OnEvent matches the clicked
 * menu item and runs one action: add a single URL, open a window listing URLs from a file-list
 * dialog, show or hide the drop window, export or import URL lists as text files, or exit. Exiting
 * goes through ConfirmExit, which refuses while downloads are running. Otherwise it captures
 * window state, saves settings and the autostart entry, hides the tray icon, and only then closes
 * the registry. Small static helpers at the end change a UI property, return a file name or exit
 * only when their two integer keys XOR to a fixed value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
namespace App.Ui
{
/// <summary>
/// Implements IEventListener so that OnEvent can receive menu click senders, and does all of its
/// work through the main form it is given.
/// </summary>
public class MainForm3 : IEventListener
{
    public const string InvalidUrlMessage = "This URL is incorrect.  Would you like to keep reading the remaining data?";
    public const string ExitBlockedMessage = "At least one download is still running; program exit aborted.";
    /// <summary>
    /// Set once by the constructor and not null-checked, so a null form would throw
    /// NullReferenceException on the first event or action.
    /// </summary>
    protected MainForm application;
    internal readonly string caption = AppStrings.DecodeString(1202916795, 1);
    internal readonly string noticeText = DownloadItem.DecodeString(1853198150, 6);
    public MainForm3( MainForm mainForm )
    {
        this.application = mainForm;
    }
    /// <summary>
    /// The sender is compared by reference against each menu item in turn, and only the first match
    /// runs. A sender matching none of them is ignored. The drop window item passes true, so each
    /// click flips its check mark.
    /// </summary>
    public void OnEvent( object sender, EventArgs e )
    {
        if ( sender == application.AddUrlMenuItem )
        {
            this.AddUrl(); return;
        }
        else if ( sender == application.AddListMenuItem )
        {
            this.ShowFileListWindow(); return;
        }
        else if ( sender == application.DropWindowMenuItem )
        {
            this.SetDropWindowVisible( true ); return;
        }
        else if ( sender == application.ExportMenuItem )
        {
            this.ExportUrls(); return;
        }
        else if ( sender == application.ImportMenuItem )
        {
            this.ImportUrls(); return;
        }
        else if ( sender == application.ExitMenuItem )
        {
            this.ExitIfConfirmed(); return;
        }
    }
    
    /// <summary>
    /// The item is started only when the dialog returns OK, and the dialog is disposed on both
    /// paths.
    /// </summary>
    public void AddUrl()
    {
        SettingsDialog dialog = new SettingsDialog( application );
        if ( DialogResult.OK == dialog.ShowDialog( application ) )
        {
            application.StartItem( dialog.GetItem() );
        }
        dialog.Dispose();
    }
    /// <summary>
    /// On OK, each URL becomes a Row with a null second value, and all of them open in one window
    /// sized 604 by 551. That window is then focused and raised above others. An empty URL array
    /// still opens an empty window.
    /// </summary>
    public void ShowFileListWindow()
    {
        FileListDialog dialog = new FileListDialog( this.application );
        if ( dialog.ShowDialog( this.application ) == DialogResult.OK )
        {
            string[] names = dialog.GetUrls();
            ArrayList items = new ArrayList();
            for ( int i = 0; i < names.Length; ++i )
            {
                items.Add( new MouseArgsHelper.Row( names[i], null ) );
            }
            MouseArgsHelper window = new MouseArgsHelper( MouseArgsHelper.Kind.Ⴀ, null, null, items, this.application );
            DialogHelper.ShowWindow( window, 604, 551 );
            window.Focus();
            window.Activate();
            window.BringToFront();
        }
        dialog.Close();
        dialog.Dispose();
    }
    /// <summary>
    /// With toggle true, the menu check mark is flipped first. With false, the drop window is only
    /// brought in line with the current check state. The check state then decides between Show and
    /// Hide.
    /// </summary>
    public void SetDropWindowVisible( bool toggle )
    {
        MenuItem item = application.DropWindowMenuItem;
        if ( toggle )
        {
            AppStrings.SetMenuItemChecked( item, !item.Checked, 545, 576 );
        }
        if ( item.Checked )
        {
            // The drop window is created only once and reused afterwards. Its first position is
            // computed on a first start; otherwise it uses the position saved in the window
            // settings.
            if ( application.DropWindow == null )
            {
                application.DropWindow = new DropIconForm( application );
                DropIconForm dropWindow = application.DropWindow;
                dropWindow.Location = application.IsFirstStart() ? DropWindowPlacement.GetStartLocation( dropWindow ) : application.GetWindowSettings().DropLocation;
            }
            application.DropWindow.Show();
        }
        else
        {
            application.DropWindow.Hide();
        }
    }
    /// <summary>
    /// A cancelled save dialog returns before any file is created.
    /// </summary>
    public void ExportUrls()
    {
        SaveFileDialog dialog = new SaveFileDialog();
        DialogHelper.SetAddExtension( dialog, true, 955, 903 );
        dialog.CreatePrompt = false;
        dialog.DefaultExt = CollectionTools.DecodeString( 2003248944, 0 );
        ConnectionSettings2.ConfigureDialog( dialog, AppStrings.DecodeString( 1202916904, 6 ), 578, 588 );
        ListAppender.SetFilterIndex( dialog, 0, 401, 400 );
        DownloadPresenter.SetDialogPath( dialog, EntryList.Entry.JoinStrings( AppStrings.DecodeString( 1202916954, 7 ), dialog.DefaultExt, 155, 255 ), 718, 732 );
        ConnectionSettings2.ConfigureDialog( dialog, TextFormatter.DecodeString( 612958459, 3 ), 175, 162 );
        if ( DialogResult.OK != dialog.ShowDialog() )
        {
            return;
        }
        // The false argument overwrites an existing file rather than appending to it. The keys 771
        // and 827 XOR to 0x38, so GetFileName returns dialog.FileName.
        StreamWriter streamWriter = new StreamWriter( GetFileName( dialog, 771, 827 ), false );
        try
        {
            // A selection is written as is, so an empty selected array produces an empty file. A
            // null selection means every combined item is exported instead, and a null combined
            // list is treated as empty. Each URL goes on its own line.
            DownloadItem[] selected = this.application.GetSelectedItems();
            if ( selected == null )
            {
                foreach ( DownloadItem item in this.application.GetDownloads().GetCombinedItems() ?? new ArrayList() )
                {
                    streamWriter.WriteLine( item.Url );
                }
            }
            else
            {
                foreach ( DownloadItem item in selected )
                {
                    streamWriter.WriteLine( item.Url );
                }
            }
        }
        finally
        {
            // The writer is closed even if a write throws.
            streamWriter.Close();
        }
    }
    public void ImportUrls()
    {
        OpenFileDialog dialog = new OpenFileDialog();
        DialogHelper.SetAddExtension( dialog, true, 318, 258 );
        dialog.CheckFileExists = true;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = CollectionTools.DecodeString( 2003248948, 4 );
        ConnectionSettings2.ConfigureDialog( dialog, AppStrings.DecodeString( 1202916910, 0 ), 212, 218 );
        ListAppender.SetFilterIndex( dialog, 0, 319, 318 );
        ConnectionSettings2.ConfigureDialog( dialog, ResourceLookup.DecodeString( 1731757963, 3 ), 851, 862 );
        if ( DialogResult.OK != dialog.ShowDialog() )
        {
            return;
        }
        // Each line of the file is handled in turn. A line the Uri constructor rejects triggers a
        // Yes/No warning. An empty line is rejected this way too, because new Uri("") throws.
        WindowManager downloads = application.GetDownloads();
        StreamReader streamReader = new StreamReader( GetFileName( dialog, 806, 798 ) );
        try
        {
            string line = null;
            while ( ( line = streamReader.ReadLine() ) != null )
            {
                try
                {
                    new Uri( line );
                }
                catch ( Exception )
                {
                    if ( DialogResult.No == ErrorReporter.ShowMessage( application,
                            EntryList.Entry.JoinStrings( line, AppStrings.DecodeString( 1202916946, 8 ), 589, 553 ),
                            ResourceLookup.DecodeString( 1731759274, 1 ),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, 331, 310 ) )
                    {
                        // Answering No stops reading the remaining lines, though items added
                        // before this point stay in the list. Answering Yes skips only this line.
                        break;
                    }
                    continue;
                }
                // A valid line becomes a new item. It is placed as Paused when CanResume accepts
                // it, otherwise as Stopped.
                DownloadItem item = new DownloadItem();
                item.Url = line;
                if ( HttpSegmentDownloader.CanResume( item, application ) )
                {
                    downloads.ChangeState( DownloadItem.ItemState.Paused, item );
                }
                else
                {
                    downloads.ChangeState( DownloadItem.ItemState.Stopped, item );
                }
            }
        }
        finally
        {
            streamReader.Close();
        }
        // This runs whether reading finished or was stopped by a No answer, so any imported items
        // show up in the view and the counters.
        application.GetFilter().Select( default( ToolBarBehavior.FilterMode ), -1 );
        application.RefreshCounters();
    }
    /// <summary>
    /// While the progress tracker is busy, the user is told and false is returned, and nothing is
    /// saved or closed.
    /// </summary>
    public bool ConfirmExit()
    {
        if ( !application.ProgressTracker.IsIdle() )
        {
            ErrorReporter.ShowMessage( application, DownloadItem.DecodeString( 1853198292, 0 ),
                ResourceLookup.DecodeString( 1731759278, 5 ),
                MessageBoxButtons.OK, MessageBoxIcon.Information, 389, 504 );
            return false;
        }
        // All state is saved before the registry is closed, because SaveSettings writes
        // through MainForm.AppSettingsKey.
        CaptureWindowSettings();
        SaveSettings();
        SaveAutoStart();
        TrayIconHelper.SetVisible( application.TrayIcon, false, 270, 373 );
        MainForm.CloseRegistry();
        return true;
    }
    public void ExitIfConfirmed()
    {
        if ( ConfirmExit() )
        {
            // The keys 179 and 139 XOR to 0x38, so Application.Exit actually runs.
            ExitApplication( 179, 139 );
        }
    }
    internal void SaveAutoStart()
    {
        // When the flag is set, the entry points to the executable path; otherwise it gets the
        // decoded string.
        bool enabled = application.GetSessionState().abg.ge;
        AutoStart.SetEntry( application.AppVersion, enabled ? MainForm.GetExecutablePath() : DownloadItem.DecodeString( 1853195565, 0 ), enabled );
    }
    internal void CaptureWindowSettings()
    {
        ImageListSetup settings = application.GetWindowSettings();
        // Location and size are left untouched while the window is minimized, so the last saved
        // values are kept.
        if ( application.WindowState != FormWindowState.Minimized )
        {
            settings.Location = CharValidator.GetLocation( application, 767, 656 );
            settings.Size = ListCountHelper.GetSize( application, 159, 207 );
        }
        settings.WindowState = application.WindowState;
        settings.TreeVisible = application.IsTreeVisible();
        settings.StatusBarVisible = application.IsStatusBarVisible();
        settings.ColumnWidths = application.GetItemManager().GetColumnWidths();
        settings.SortSlot = application.GetSelectedSlot();
        // If the drop window was never created, the previously saved drop location and visibility
        // remain.
        if ( application.DropWindow != null )
        {
            settings.DropLocation = CharValidator.GetLocation( application.DropWindow, 716, 675 );
            settings.DropVisible = application.DropWindow.Visible;
        }
        settings.Filter = application.GetFilter().GetMode();
        settings.Category = application.GetFilter().GetCategory();
    }
    public void SaveSettings()
    {
        application.GetWindowSettings().Save();
        application.GetCategories().Save();
        application.GetSessionState().Save();
        // The window, category and session settings are saved first, and then every download item.
        System.Collections.ArrayList urls = application.GetDownloads().GetCombinedItems();
        StringBuilder hiddenIds = new StringBuilder();
        // The hidden-ids value is written only when the combined list is not null. Ids are joined
        // with spaces; for example, ids 3 and 7 build "3 7 ", which is stored after trimming.
        if ( urls != null )
        {
            foreach ( DownloadItem item in urls )
            {
                // Save() is called on every item before its InHiddenList flag is read.
                item.Save();
                // Only items with InHiddenList set are joined, each followed by a space.
                if ( item.InHiddenList )
                {
                    EntryList.Entry.AppendText( hiddenIds, item.Id, 226, 183 );
                    TextFormatter.AppendChar( hiddenIds, ' ', 627, 518 );
                }
            }
            ToolBarStyler.SetRegistryValue( MainForm.AppSettingsKey, ConnectionSettings2.DecodeString( 1663501601, 6 ), TextTrimmer.TrimEnd( hiddenIds.ToString(), new char[0], 727, 656 ), 118, 118 );
        }
        // Unlike the hidden list, the shown-ids value is always written, as an empty string when
        // no items are shown. The trailing space is removed by TrimEnd().
        StringBuilder shownIds = new StringBuilder();
        foreach ( DownloadItem item in application.GetDownloads().ShownItems )
        {
            EntryList.Entry.AppendText( shownIds, item.Id, 555, 638 );
            TextFormatter.AppendChar( shownIds, ' ', 425, 476 );
        }
        MainForm.AppSettingsKey.SetValue( CollectionTools.DecodeString( 2003248907, 2 ), shownIds.ToString().TrimEnd() );
    }
    /// <summary>
    /// The label's alignment is set only when key1 ^ key2 equals 0x38; for any other pair the call
    /// does nothing.
    /// </summary>
    internal static void SetLabelAlignment( System.Windows.Forms.Label label, System.Drawing.ContentAlignment alignment, int key1, int key2 )
    {
        if ( ( key2 ^ key1 ) == 0x38 )
        {
            label.TextAlign = alignment;
        }
    }
    /// <summary>
    /// The Cancel flag is set only when key1 ^ key2 equals 0x1a; for any other pair the call does
    /// nothing.
    /// </summary>
    internal static void SetCancel( CancelEventArgs args, bool cancel, int key1, int key2 )
    {
        if ( ( key2 ^ key1 ) == 0x1a )
        {
            args.Cancel = cancel;
        }
    }
    /// <summary>
    /// This returns dialog.FileName when the keys XOR to 0x38 and null otherwise. For example, 806
    /// ^ 798 = 0x38, so ImportUrls gets the chosen name.
    /// </summary>
    internal static string GetFileName( FileDialog dialog, int key1, int key2 )
    {
        return ( key2 ^ key1 ) == 0x38 ? dialog.FileName : default( string );
    }
    /// <summary>
    /// Application.Exit runs only when the keys XOR to 0x38.
    /// </summary>
    internal static void ExitApplication( int key1, int key2 )
    {
        if ( ( key2 ^ key1 ) == 0x38 )
        {
            System.Windows.Forms.Application.Exit();
        }
    }
    /// <summary>
    /// ShowUpDown is changed only when key1 ^ key2 equals 0x1a.
    /// </summary>
    internal static void SetShowUpDown( System.Windows.Forms.DateTimePicker picker, bool showUpDown, int key1, int key2 )
    {
        if ( ( key2 ^ key1 ) == 0x1a )
        {
            picker.ShowUpDown = showUpDown;
        }
    }
}
}
