using System;
using System.IO;

namespace App.Ui
{
	/// <summary>
	/// The session's folders (ConnectionContext.Paths), edited on the FolderPathControl page.
	/// LogOutputFolder is that page's name for DownloadFolder.
	/// </summary>
	public class AppConfig
	{
		/// <summary>The value FolderPathControl stores as input for the screenshot choice.</summary>
		private const string ScreenshotInput = "URL_RECORDER_SETUP_R139_18974";

		/// <summary>The root the default download folder and the default category folders hang from.</summary>
		public static readonly string BaseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Downloads");

		public string DownloadFolder = BaseFolder;
		public bool RememberCategoryFolders = false;
		/// <summary>Where partial files are kept; empty means next to the target.</summary>
		public string TempFolder;
		public bool OptionFLVLog = false;
		public string InputUrl = ScreenshotInput;

		public string LogOutputFolder
		{
			get { return DownloadFolder; }
			set { DownloadFolder = value; }
		}

		public bool LogOutputIsScreenShot()
		{
			return InputUrl == ScreenshotInput;
		}

		public string GetInputURL(string fallback)
		{
			return InputUrl ?? fallback;
		}

		public void SetInputURL(string url)
		{
			InputUrl = url;
		}

		/// <summary>
		/// The folder the item's partial file is written to, created when missing.
		/// </summary>
		public string GetTempFolder(DownloadItem item)
		{
			string folder = TempFolder;
			if (string.IsNullOrEmpty(folder) && item.SavePath != null)
				folder = Path.GetDirectoryName(item.SavePath);
			if (string.IsNullOrEmpty(folder))
				folder = Path.Combine(Path.GetTempPath(), "AppUi");
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
