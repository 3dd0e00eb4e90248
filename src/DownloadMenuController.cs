/*
 * Routes download-menu commands from the main form to bulk actions on the download list, and opens
 * the options window. OnEvent compares the sender with the form's menu items and runs one action.
 * The list actions fetch items from mainForm.GetDownloads() by state, act on each one and then
 * refresh the form's counters. One options window is kept in a field and reused. The static
 * helpers at the end forward to framework calls and ignore their two trailing int arguments.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Management;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace App.Ui
{
	public class DownloadMenuController : IEventListener
	{
		public const string RemoveFinishedPrompt = "Are you sure you want to remove all finished downloads?";

		private MainForm mainForm;

		/// <summary>
		/// Stays null until the first ShowOptionsForm call, then keeps that window for every later
		/// call.
		/// </summary>
		private MainForm2 optionsForm = null;

		public DownloadMenuController(MainForm owner)
		{
			mainForm = owner;
		}

		/// <summary>
		/// Senders are checked by reference in a fixed order, and the first match returns at once.
		/// A sender that matches no menu item does nothing.
		/// </summary>
		public void OnEvent(object sender, EventArgs e)
		{
			if (sender == mainForm.StopRunningMenuItem)
			{
				StopRunning();
				return;
			}
			if (sender == mainForm.ResumeStoppedMenuItem)
			{
				ResumeStopped();
				return;
			}
			if (sender == mainForm.RemoveCompletedMenuItem)
			{
				RemoveCompleted(false);
				return;
			}
			if (sender == mainForm.OptionsPageMenuItem)
			{
				ShowOptions();
				return;
			}
			if (sender == mainForm.StartAllMenuItem)
			{
				StartAll();
				return;
			}
			if (sender == mainForm.StopAllMenuItem)
			{
				StopAll();
				return;
			}
			if (sender == mainForm.FolderOptionsMenuItem)
			{
				ShowFolderOptions();
			}
		}

		/// <summary>
		/// A failed pause does not stop the loop, so every item is tried. Returns true for a null
		/// or empty collection, and false if any PauseItem call reported failure. A null collection
		/// returns before RefreshCounters runs.
		/// </summary>
		protected bool PauseItems(ICollection items)
		{
			if (items == null)
			{
				return true;
			}
			bool result = true;
			// The enumerator is walked by hand and disposed in the finally block, so it is
			// released even if a pause throws.
			IEnumerator enumerator = items.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DownloadItem item = (DownloadItem)enumerator.Current;
					if (!FileCommands.PauseItem(item, mainForm))
					{
						result = false;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			mainForm.RefreshCounters();
			return result;
		}

		public bool StopRunning()
		{
			ArrayList items = mainForm.GetDownloads().GetItemsByState(DownloadItem.ItemState.Downloading);
			// The second PauseItems call sits on the left of the && below, so connecting items are
			// paused even when this first call already returned false.
			bool result = PauseItems(items);
			items = mainForm.GetDownloads().GetItemsByState(DownloadItem.ItemState.Connecting);
			// Both lists are processed; the result is false when either had a failure.
			result = PauseItems(items) && result;
			return result;
		}

		/// <summary>
		/// Per-item start results are ignored. A null collection returns without refreshing the
		/// counters.
		/// </summary>
		protected void StartItems(ICollection items)
		{
			if (items == null)
			{
				return;
			}
			IEnumerator enumerator = items.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DownloadItem item = (DownloadItem)enumerator.Current;
					FileCommands.StartItemDownload(item, mainForm);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			mainForm.RefreshCounters();
		}

		public void ResumeStopped()
		{
			ArrayList items = mainForm.GetDownloads().GetItemsByState(DownloadItem.ItemState.Stopped);
			// Unlocked stopped items are gathered here and started only after the walk over the
			// stopped list has ended. Locked items stay stopped.
			ArrayList pending = new ArrayList();
			IEnumerator enumerator = FolderPathControl.EnumerateItems(items, 337, 296);
			try
			{
				while (enumerator.MoveNext())
				{
					DownloadItem item = (DownloadItem)enumerator.Current;
					if (!item.IsLocked)
					{
						EntryList.AddToList(pending, item, 974, 1022);
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			StartItems(pending);
		}

		/// <summary>
		/// With force true the confirmation is skipped. Otherwise the user is asked only when
		/// ConfirmRemoveAll is set, and Cancel leaves the list unchanged.
		/// </summary>
		public void RemoveCompleted(bool force)
		{
			if (!force && mainForm.GetSessionState().Prompts.ConfirmRemoveAll)
			{
				if (ErrorReporter.ShowMessage(mainForm, DownloadItem.GetResourceString(1853194750, 1), mainForm.AppVersion, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, 229, 152) == DialogResult.Cancel)
				{
					return;
				}
			}
			// Each completed item is released while it is still in the collection. Only then are
			// all completed entries removed from the list.
			ArrayList items = mainForm.GetDownloads().GetItemsByState(DownloadItem.ItemState.Completed);
			IEnumerator enumerator = FolderPathControl.EnumerateItems(items, 168, 209);
			try
			{
				while (enumerator.MoveNext())
				{
					DownloadItem item = (DownloadItem)enumerator.Current;
					item.Release();
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			mainForm.GetDownloads().RemoveAllOfState(DownloadItem.ItemState.Completed);
			mainForm.RefreshCounters();
		}

		public void ShowOptions()
		{
			ShowOptionsForm(MainForm2.PageKind.About);
		}

		public void OnStartAllClick(object sender, EventArgs e)
		{
			StartAll();
		}

		/// <summary>
		/// The start sound plays only when one is configured and enabled, before any item is
		/// started. The OnEvent path also reaches this, so the sound plays there too.
		/// </summary>
		public void StartAll()
		{
			if (mainForm.GetSessionState().Sounds.StartSound != null && mainForm.GetSessionState().Sounds.StartSound.Enabled)
			{
				UiHelpers.PlayFile(mainForm.GetSessionState().Sounds.StartSound.Path);
			}
			StartItems(mainForm.GetDownloads().GetStartableItems());
		}

		public void OnStopAllClick(object sender, EventArgs e)
		{
			// The stop sound is played here and not in StopAll, so StopAll reached through OnEvent
			// runs silently.
			if (mainForm.GetSessionState().Sounds.StopSound != null && mainForm.GetSessionState().Sounds.StopSound.Enabled)
			{
				UiHelpers.PlayFile(mainForm.GetSessionState().Sounds.StopSound.Path);
			}
			StopAll();
		}

		public void StopAll()
		{
			// Whether every pause succeeded is not passed on to the caller.
			PauseItems(mainForm.GetDownloads().GetStoppableItems());
		}

		public void ShowFolderOptions()
		{
			ShowOptionsForm(MainForm2.PageKind.Log);
		}

		public void ShowOptionsForm(MainForm2.PageKind page)
		{
			bool created = false;
			// One options window is reused across calls, so later calls only switch its page.
			if (optionsForm == null)
			{
				optionsForm = new MainForm2(mainForm.GetSessionState(), mainForm);
				created = true;
			}
			// Pages are reloaded before the requested one is shown, so each call starts from that
			// page.
			optionsForm.ReloadPages();
			optionsForm.ShowPage(page);
			// The window opens as a modal dialog only when it was just created and the main form
			// is visible and not minimized. After the dialog closes, the main form is activated
			// and focused again.
			if (created && ControlHelpers2.IsVisible(mainForm, 762, 731) && ContactListControl.GetWindowState(mainForm, 978, 988) != FormWindowState.Minimized)
			{
				DialogHelper.ShowModal(optionsForm, mainForm, 566, 618);
				UpdateChecker.ActivateForm(mainForm, 579, 549);
				ProfileStore.FocusForm(mainForm, 635, 517);
				return;
			}
			// A reused window, or one created while the main form is hidden or minimized, opens
			// modeless and centred on the screen.
			optionsForm.StartPosition = FormStartPosition.CenterScreen;
			optionsForm.Show();
			optionsForm.Activate();
			optionsForm.BringToFront();
		}

		/// <summary>
		/// ushort.Parse throws on text that is not a number or is out of range, for example
		/// "70000".
		/// </summary>
		internal static ushort ParseUShort(string text, int key1, int key2)
		{
			return ushort.Parse(text);
		}

		internal static int GetPointX(ref Point point, int key1, int key2)
		{
			return point.X;
		}

		/// <summary>
		/// Returns the HRESULT from Marshal.QueryInterface, and the interface pointer is written to
		/// result.
		/// </summary>
		internal static int QueryComInterface(IntPtr unknown, ref Guid iid, ref IntPtr result, int key1, int key2)
		{
			return Marshal.QueryInterface(unknown, ref iid, out result);
		}

		/// <summary>
		/// The timeout is in milliseconds, and -1 waits with no limit.
		/// </summary>
		internal static RegisteredWaitHandle RegisterWait(WaitHandle waitObject, WaitOrTimerCallback callback, object state, int timeout, bool executeOnlyOnce, int key1, int key2)
		{
			return ThreadPool.RegisterWaitForSingleObject(waitObject, callback, state, timeout, executeOnlyOnce);
		}

		internal static void CloseSocket(Socket socket, int key1, int key2)
		{
			socket.Close();
		}
	}
}
