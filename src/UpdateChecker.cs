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
				Thread thr;
				if(CheckBoxReader.IsChecked()) {
					thr = new Thread(new ThreadStart(this.DownloadUpdate));
					thr.IsBackground = true;
					thr.SetApartmentState(ApartmentState.STA);
					thr.Start();
				}
			}catch(Exception e) {
				if(!silent) {
					this.ShowError(e.Message);
				}
			}
		}
		protected void DownloadUpdate() {
			string url = UpdateUrl + "soft=" + Uri.EscapeDataString(baseUrl) + "&un=" + Uri.EscapeDataString(productName) + "&ver=" + Uri.EscapeDataString(version);
			try {
				WebClient client = new WebClient();
				byte[] data = client.DownloadData(url);
				string str = System.Text.Encoding.ASCII.GetString(data);
				PageRecord xml = PageRecord.Parse(str);
				if(xml != null) {

					if(xml.Kind == PageRecord.PageKind.Standard) {
						if(!silent) {
							ShowUpdatePrompt(xml);
						}
					}else if(xml.Kind == PageRecord.PageKind.Template){
						string text = "A new version of " + xml.Path + " is available.\n" + xml.Path + " " + xml.Title + "\n" + xml.Summary + "\nDownload now?";
						DialogResult result = MessageBox.Show(owner, text, xml.Path + " - " + version + " - " + productName, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
						if(result == DialogResult.Yes) {
							LaunchInstaller(xml);
						}
					}else if(xml.Kind == PageRecord.PageKind.Redirect) {
						if(!silent) {
							ShowUpdatePrompt(xml);
						}
						DialogResult result = MessageBox.Show(owner, xml.Path + ": version - " + xml.Author + " " + xml.Summary + " \n Install " + xml.Author + " ?", xml.Author + " Update Status", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
						if(result == DialogResult.Yes) {
							LaunchInstaller(xml);
						}
					}else if(xml.Kind == PageRecord.PageKind.Draft) {
						if(!silent) {
							ShowUpdatePrompt(xml);
							string newVersion = xml.Path + " " + xml.Author;
							DialogResult result = MessageBox.Show(owner, newVersion + " version is available. " + xml.Summary + " \n Install " + newVersion + " ?", "Update Status - " + newVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
							if(result == DialogResult.Yes) {
								LaunchInstaller(xml);
							}
						}
					}else{
						throw new Exception("XML Error: " + xml.Kind);
					}
				}else{
					if(!silent) {
						ShowUpdatePrompt(xml);
					}
				}
			}catch(Exception e) {
				if(!silent) {
					ShowError(e.Message);
				}
			}
		}
		protected void LaunchInstaller(PageRecord xml) {
			if(updateMode == DialogIcon.Default) {
				OpenFile(xml);
			}else{
				throw new Exception("Unsupported update mode");
			}
		}
		public static void OpenFile(PageRecord xml) {
			// Only a web address is handed to the shell: the reply is not signed, so a program or
			// command named in it is refused.
			Uri link;
			if(!Uri.TryCreate(xml.Slug, UriKind.Absolute, out link) || (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps)) {
				throw new Exception("The download address is not a web address: " + xml.Slug);
			}
			Process.Start(xml.Slug);
		}
		public void ShowUpdatePrompt(PageRecord xml) {
			MessageBox.Show(owner, "Your Application has the latest Version", (xml == null ? "" : xml.Path + " - ") + version + " " + productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		public void ShowError(string xxx) {
			MessageBox.Show(owner, "Error: Sorry, Cannot connect to Update Server :( Please try later. \n Error:\n" + xxx, "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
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
