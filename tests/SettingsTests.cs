using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace App.Ui.Tests
{
	public class SettingsTests
	{
		private static RegistryKey NewRoot()
		{
			return Registry.CurrentUser.CreateSubKey(@"Software\AppUiTests\" + Guid.NewGuid().ToString("N"));
		}

		private static void Drop(RegistryKey root)
		{
			string name = root.Name.Substring(root.Name.IndexOf('\\') + 1);
			root.Close();
			Registry.CurrentUser.DeleteSubKeyTree(name, false);
		}

		private static Category NewCategory(string name, params string[] patterns)
		{
			Category category = new Category();
			category.Name = name;
			category.Extensions = patterns;
			category.Folder = "/tmp/" + name;
			return category;
		}

		[Fact]
		public void Session_SavedSettingsComeBack()
		{
			RegistryKey root = NewRoot();
			try
			{
				ConnectionContext session = ConnectionContext.Load(root);
				session.Connections.MaxDownloads = 5;
				session.Paths.DownloadFolder = "/tmp/elsewhere";
				session.Options.ConfirmDownloads = false;
				session.Completion.Action = CompletionOptions.PowerAction.Lock;
				session.Sounds.RootEntry.FilePath = "/tmp/done.wav";
				session.Proxy.Port = 3128;
				session.Entries.Items.Add(new EntryList.Entry("http://127.0.0.1/", "user", "secret", null));
				session.Save(root);

				ConnectionContext loaded = ConnectionContext.Load(root);
				Assert.Equal(5, loaded.Connections.MaxDownloads);
				Assert.Equal("/tmp/elsewhere", loaded.Paths.DownloadFolder);
				Assert.False(loaded.Options.ConfirmDownloads);
				Assert.Equal(CompletionOptions.PowerAction.Lock, loaded.Completion.Action);
				Assert.Equal("/tmp/done.wav", loaded.Sounds.RootEntry.Path);
				Assert.Equal(3128, loaded.Proxy.Port);
				EntryList.Entry entry = loaded.Entries.FindEntry("http://127.0.0.1/files/a.zip");
				Assert.Equal("user", entry.UserName);
				Assert.Null(entry.Path);
				Assert.Null(loaded.Entries.FindEntry("http://localhost/a.zip"));
			}
			finally
			{
				Drop(root);
			}
		}

		[Fact]
		public void Session_NothingSaved_GivesDefaultsWithPowerActionsOff()
		{
			RegistryKey root = NewRoot();
			try
			{
				ConnectionContext session = ConnectionContext.Load(root);
				Assert.False(session.Completion.PowerActionEnabled);
				Assert.Equal(AppConfig.BaseFolder, session.Paths.DownloadFolder);
				Assert.Empty(session.Entries.Items);
			}
			finally
			{
				Drop(root);
			}
		}

		[Fact]
		public void FindCategory_FirstMatchingCategoryIgnoringCase()
		{
			ItemList list = new ItemList();
			list.AddEntry(NewCategory("Typed", "*.zip"));
			list.AddEntry(NewCategory("Music", @"\.mp3$"));
			list.AddEntry(NewCategory("Archives", @"\.zip$", @"\.rar$"));
			list.AddEntry(NewCategory("Other", @"\.zip$"));
			Assert.Equal("Archives", ItemList.FindCategory("Setup.ZIP", list).Name);
			Assert.Equal("Music", ItemList.FindCategory("http://127.0.0.1/a/song.mp3", list).Name);
			Assert.Null(ItemList.FindCategory("notes.txt", list));
		}

		[Fact]
		public void Categories_FirstTimeFive_ThenTheSavedOnes()
		{
			RegistryKey root = NewRoot();
			try
			{
				ItemList first = ItemList.Load(root);
				Assert.Equal(5, first.Items.Count);
				first.Items.RemoveAt(4);
				first.AddEntry(NewCategory("Images", @"\.png$"));
				first.Save(root);

				ItemList loaded = ItemList.Load(root);
				Assert.Equal(5, loaded.Items.Count);
				Category images = ItemList.FindCategory("a.png", loaded);
				Assert.Equal("/tmp/Images", images.Folder);
				Assert.Equal(ToolBarBehavior.EntryKind.Default, images.Kind);
				Assert.Equal(ToolBarBehavior.CategoryKind.Main, ((Category)loaded.Items[0]).Kind);
			}
			finally
			{
				Drop(root);
			}
		}

		[Fact]
		public void OptionsPages_TakeAHighPortAndAnExistingInputFile()
		{
			ListViewSizing proxy = new ListViewSizing();
			using (CredentialsPanel panel = new CredentialsPanel(proxy, null))
			{
				panel.Controls.Find("userNameTextBox", true)[0].Text = "50000";
				panel.GetValue();
				Assert.Equal(50000, proxy.Port);
			}
			string input = System.IO.Path.GetTempFileName();
			AppConfig paths = new AppConfig();
			using (FolderPathControl page = new FolderPathControl(paths, null))
			{
				page.Controls.Find("txtLogOutputFolder", true)[0].Text = paths.DownloadFolder;
				((RadioButton)page.Controls.Find("rdLogOutput", true)[0]).Checked = true;
				page.Controls.Find("textBoxInputURL", true)[0].Text = input;
				page.GetValue();
				Assert.Equal(input, paths.GetInputURL(null));
				Assert.True(System.IO.File.Exists(input));
			}
			System.IO.File.Delete(input);
		}

		[Fact]
		public void CategoryForm_EditKeepsIndexAndKind()
		{
			Category category = NewCategory("Video", @"\.avi$");
			category.Index = 3;
			category.Kind = ToolBarBehavior.EntryKind.Tertiary;
			using (CategoryForm form = new CategoryForm(category, null))
			{
				Category read = form.ReadCategory();
				Assert.Equal("Video", read.Name);
				Assert.Equal((byte)3, read.Index);
				Assert.Equal(ToolBarBehavior.EntryKind.Tertiary, read.Kind);
			}
		}

		[Fact]
		public void CategoryForm_EmptyNameIsToldAndKeepsTheDialogOpen()
		{
			// The empty name is a hidden string: the check compares with its placeholder.
			Category category = NewCategory(AppStrings.Placeholder(1853195564, 1), @"\.avi$");
			string told = null;
			using (MainForm main = new MainForm())
			using (CategoryForm form = new CategoryForm(category, main))
			using (Timer timer = new Timer())
			{
				form.Show();
				timer.Interval = 300;
				timer.Tick += delegate
				{
					// Closes every other window, so one left open elsewhere cannot block the box.
					foreach (Form box in new System.Collections.ArrayList(Application.OpenForms))
					{
						if (box != form && box != main && box.Visible)
						{
							if (box.Modal)
								told = box.Text;
							box.Close();
						}
					}
				};
				timer.Start();
				((Button)form.AcceptButton).PerformClick();
				timer.Stop();
				Assert.Equal(main.AppVersion, told);
				Assert.Equal(DialogResult.None, form.DialogResult);
			}
		}
	}
}
