using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace App.Ui.Tests
{
	public class DialogTests
	{
		private static T Find<T>(Control parent, string text) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				if (control is T && (text == null || control.Text == text))
				{
					return (T)control;
				}
			}
			return null;
		}

		[Fact]
		public void AddUrlDialog_GivesItemWithTypedAddress()
		{
			using (SettingsDialog dialog = new SettingsDialog(null))
			{
				dialog.Show();
				Find<TextBox>(dialog, null).Text = "  http://127.0.0.1/files/a.zip ";
				Find<Button>(dialog, "OK").PerformClick();
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				Assert.Equal("http://127.0.0.1/files/a.zip", dialog.GetItem().Url);
			}
		}

		[Fact]
		public void AddUrlDialog_TellsEmptyAddress()
		{
			Assert.Equal(SettingsDialog.EmptyUrlMessage, SettingsDialog.CheckUrl("  "));
		}

		[Theory]
		[InlineData("127.0.0.1/files/a.zip")]
		[InlineData("ftp://127.0.0.1/a.zip")]
		public void AddUrlDialog_TellsMalformedAddress(string url)
		{
			Assert.Equal(SettingsDialog.BadUrlMessage, SettingsDialog.CheckUrl(url));
		}

		[Fact]
		public void FileListDialog_ReturnsNonEmptyLinesTrimmed()
		{
			using (FileListDialog dialog = new FileListDialog(null))
			{
				Find<TextBox>(dialog, null).Text = " http://127.0.0.1/a.zip\r\n\r\nhttp://127.0.0.1/b.zip  \r\n   \r\nhttp://127.0.0.1/c.zip";
				Assert.Equal(new string[] { "http://127.0.0.1/a.zip", "http://127.0.0.1/b.zip", "http://127.0.0.1/c.zip" }, dialog.GetUrls());
			}
		}

		[Fact]
		public void ListWindow_ChecksOnlyDownloadableAddresses()
		{
			ArrayList rows = new ArrayList();
			rows.Add(new MouseArgsHelper.Row("http://127.0.0.1/a.zip", null));
			rows.Add(new MouseArgsHelper.Row("not an address", null));
			using (MouseArgsHelper window = new MouseArgsHelper(MouseArgsHelper.Kind.Ⴀ, null, null, rows, null))
			{
				ListView list = Find<ListView>(window, null);
				Assert.True(list.Items[0].Checked);
				Assert.False(list.Items[1].Checked);
			}
		}

		[Theory]
		[InlineData(" ", "v", "127.0.0.1", CookieEditForm.EmptyNameMessage)]
		[InlineData("$sid", "v", "127.0.0.1", CookieEditForm.InvalidNameStartMessage)]
		[InlineData("s=id", "v", "127.0.0.1", CookieEditForm.InvalidNameCharsMessage)]
		[InlineData("sid", "4,2", "127.0.0.1", CookieEditForm.InvalidValueCharsMessage)]
		[InlineData("sid", "42", "", CookieEditForm.EmptyDomainMessage)]
		[InlineData("sid", "42", "127.0.0.1", null)]
		public void CookieEdit_EnforcesCookieRules(string name, string value, string domain, string message)
		{
			Assert.Equal(message, CookieEditForm.GetCookieError(name, value, domain));
		}

		[Fact]
		public void ProgressWindow_RunsCompletionStepsOnce()
		{
			DownloadItem item = new DownloadItem();
			item.Url = "http://127.0.0.1/files/a.zip";
			item.State = DownloadItem.ItemState.Completed;
			using (ControlSizeHelper window = new ControlSizeHelper(null, item))
			{
				// The first refresh did the completed-state steps and stopped the timer for good.
				Assert.False(window.statusUpdater.Enabled);
				Assert.True(window.openButton.Enabled);
			}
		}

		[Fact]
		public void CookiePicker_GivesHeaderOfCookiesForTheAddress()
		{
			CookieBundle jar = new CookieBundle();
			jar.Cookies = new CookieBundle.CookieEntry[] {
				new CookieBundle.CookieEntry("sid", "42", "127.0.0.1", "/"),
				new CookieBundle.CookieEntry("other", "1", "example.org", "/"),
				new CookieBundle.CookieEntry("deep", "2", "127.0.0.1", "/private"),
				new CookieBundle.CookieEntry("lang", "en", "127.0.0.1", "") };
			Assert.Equal("sid=42; lang=en", CookiePicker.PickCookies("http://127.0.0.1/files/a.zip", jar, false, null));
		}

		[Fact]
		public void CookiePicker_DomainCoversSubdomainsOnly()
		{
			CookieBundle.CookieEntry cookie = new CookieBundle.CookieEntry("sid", "42", ".example.org", "/");
			Assert.True(CookiePicker.Matches(cookie, new Uri("http://www.example.org/a.zip")));
			Assert.False(CookiePicker.Matches(cookie, new Uri("http://badexample.org/a.zip")));
		}
	}
}
