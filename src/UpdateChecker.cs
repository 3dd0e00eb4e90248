/*
 * Checks a remote server for a newer release on a background thread and, depending on the kind of
 * record the reply parses into, shows a notice or asks whether to open the download address. Start
 * launches DownloadUpdate only when the network is reported available. DownloadUpdate builds the
 * query, parses the reply and sends each Yes answer through LaunchInstaller to OpenFile. The
 * silent flag hides error boxes and the up-to-date notice, and owner parents every dialog.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using System.Threading;

namespace App.Ui
{
	public class UpdateChecker
	{
		protected const string UpdateUrl = "http://update.example/?";

		public DialogIcon updateMode;
		public string baseUrl;
		public string productName;
		public string version;

		/// <summary>
		/// When true, errors and the up-to-date notice are not shown, but the Template prompt still
		/// appears.
		/// </summary>
		public bool silent;

		public IWin32Window owner = null;

		public UpdateChecker(DialogIcon iMode, string iBaseUrl, string iProductName, string iVersion, bool iSilent) {
			updateMode = iMode;
			baseUrl = iBaseUrl;
			productName = iProductName;
			version = iVersion;

			silent = iSilent;
		}
		public void SetOwner(IWin32Window owner) {
			this.owner = owner;
		}
		public void Start() {
			try {
				Thread thread;
				if(CheckBoxReader.IsNetworkAvailable()) {
					// As a background thread it does not keep the process alive at exit, and STA
					// is set because it shows Windows Forms message boxes.
					thread = new Thread(new ThreadStart(this.DownloadUpdate));
					thread.IsBackground = true;
					thread.SetApartmentState(ApartmentState.STA);
					thread.Start();
				}
			}catch(Exception e) {
				if(!silent) {
					this.ShowError(e.Message);
				}
			}
		}
		protected void DownloadUpdate() {
			// Each value is percent-escaped, so a version "1.2 beta" is sent as "1.2%20beta".
			string url = UpdateUrl + "soft=" + Uri.EscapeDataString(baseUrl) + "&un=" + Uri.EscapeDataString(productName) + "&ver=" + Uri.EscapeDataString(version);
			try {
				WebClient client = new WebClient();
				byte[] data = client.DownloadData(url);
				// The reply bytes are decoded as ASCII before parsing, and a null result is
				// handled like an up-to-date reply further down.
				PageRecord record = PageRecord.Parse(System.Text.Encoding.ASCII.GetString(data));
				if(record != null) {

					if(record.Kind == PageRecord.PageKind.Standard) {
						if(!silent) {
							ShowUpdatePrompt(record);
						}
					}else if(record.Kind == PageRecord.PageKind.Template){
						string text = "A new version of " + record.Path + " is available.\n" + record.Path + " " + record.Title + "\n" + record.Summary + "\nDownload now?";
						DialogResult result = MessageBox.Show(owner, text, record.Path + " - " + version + " - " + productName, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
						if(result == DialogResult.Yes) {
							LaunchInstaller(record);
						}
					}else if(record.Kind == PageRecord.PageKind.Redirect) {
						if(!silent) {
							ShowUpdatePrompt(record);
						}
						DialogResult result = MessageBox.Show(owner, record.Path + ": version - " + record.Author + " " + record.Summary + " \n Install " + record.Author + " ?", record.Author + " Update Status", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
						if(result == DialogResult.Yes) {
							LaunchInstaller(record);
						}
					}else if(record.Kind == PageRecord.PageKind.Draft) {
						if(!silent) {
							ShowUpdatePrompt(record);
							string newVersion = record.Path + " " + record.Author;
							DialogResult result = MessageBox.Show(owner, newVersion + " version is available. " + record.Summary + " \n Install " + newVersion + " ?", "Update Status - " + newVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
							if(result == DialogResult.Yes) {
								LaunchInstaller(record);
							}
						}
					}else{
						// Any other kind raises an exception that the catch below reports unless
						// silent.
						throw new Exception("XML Error: " + record.Kind);
					}
				}else{
					if(!silent) {
						ShowUpdatePrompt(record);
					}
				}
			}catch(Exception e) {
				if(!silent) {
					ShowError(e.Message);
				}
			}
		}
		protected void LaunchInstaller(PageRecord record) {
			// Information equals Default, so both values open the address, and any other value
			// throws into DownloadUpdate's catch.
			if(updateMode == DialogIcon.Default) {
				OpenFile(record);
			}else{
				throw new Exception("Unsupported update mode");
			}
		}
		public static void OpenFile(PageRecord record) {
			// Only a web address is handed to the shell: the reply is not signed, so a program or
			// command named in it is refused.
			Uri link;
			// This rejects relative strings and schemes such as file, and the exception reaches
			// the caller's catch.
			if(!Uri.TryCreate(record.Slug, UriKind.Absolute, out link) || (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps)) {
				throw new Exception("The download address is not a web address: " + record.Slug);
			}
			Process.Start(record.Slug);
		}
		public void ShowUpdatePrompt(PageRecord record) {
			// The caption starts with the record's Path only when a record exists, because the
			// null case passes no record.
			MessageBox.Show(owner, "Your Application has the latest Version", (record == null ? "" : record.Path + " - ") + version + " " + productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		public void ShowError(string message) {
			MessageBox.Show(owner, "Error: Sorry, Cannot connect to Update Server :( Please try later. \n Error:\n" + message, "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		internal static void ActivateForm(Form form, int key1, int key2) {
			form.Activate();
		}

		public enum DialogIcon : byte {
			Default = 0,
			Information = Default,
		}
	}
}
