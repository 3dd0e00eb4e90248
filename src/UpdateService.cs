using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

namespace App.Ui
{
	/// <summary>
	/// The automatic update check: run once per session when the option is on. Downloads started
	/// meanwhile are held (Defer) and started when the check has ended.
	/// </summary>
	public class UpdateService : UpdateChecker
	{
		public static bool Started = false;
		/// <summary>Set when the check has ended; ControlUpdater.IsUpdateCheckFinished reads it.</summary>
		internal static bool Finished = false;
		private static ArrayList deferred = new ArrayList();
		private MainForm form;

		private UpdateService(Mode mode, MainForm form)
			: base(DialogIcon.Information, ResourceLookup.DecodeString(1731758732, 0), ListViewSizing.GetProductVersion(form, 786, 818), MainForm.DescribeKind(form.CurrentState), mode == Mode.Automatic) {
			this.form = form;
			SetOwner(form);
		}

		public static void Defer(DownloadItem item) {
			lock(deferred) {
				deferred.Add(item);
			}
		}

		public static void Run(object mode, DownloadItem item, MainForm form) {
			UpdateService service = new UpdateService((Mode)mode, form);
			Thread thread = new Thread(new ThreadStart(service.Check));
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		private void Check() {
			try {
				DownloadUpdate();
			}finally{
				Finished = true;
				form.BeginInvoke(new MethodInvoker(this.Release));
			}
		}

		private void Release() {
			DownloadItem[] items;
			lock(deferred) {
				items = (DownloadItem[])deferred.ToArray(typeof(DownloadItem));
				deferred.Clear();
			}
			foreach(DownloadItem item in items) {
				FileCommands.StartItemDownload(item, form);
			}
		}

		public enum Mode : byte {
			Automatic
		}
	}
}
