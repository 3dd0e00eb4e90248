using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using App.Ui;
using Xunit;

namespace App.Ui.Tests
{
	public class RegistrationTests
	{
		[Fact]
		public void Parse_ReadsUpdateRecord()
		{
			PageRecord record = PageRecord.Parse("<page kind=\"Template\"><path>App</path><title>3.6.0.0</title><author>A</author><summary>New</summary><slug>http://127.0.0.1/x.zip</slug></page>");
			Assert.Equal(PageRecord.PageKind.Template, record.Kind);
			Assert.Equal("App", record.Path);
			Assert.Equal("3.6.0.0", record.Title);
			Assert.Equal("A", record.Author);
			Assert.Equal("New", record.Summary);
			Assert.Equal("http://127.0.0.1/x.zip", record.Slug);
		}

		[Fact]
		public void Update_HandsOnlyAWebAddressToTheShell()
		{
			// A record naming a program instead of a download page: nothing is started.
			Exception refused = Assert.Throws<Exception>(() => UpdateChecker.OpenFile(PageRecord.Parse("<page kind=\"Template\"><slug>/bin/true</slug></page>")));
			Assert.Contains("/bin/true", refused.Message);
		}

		[Fact]
		public void ExtractBetween_TakesTheTextUpToTheNextEndMarker()
		{
			string text = "<td>42</td><td>7</td>";
			Assert.Equal("42", TextHelpers.ExtractBetween(ref text, "<td>", "</td>"));
		}

		[Theory]
		[InlineData("Error: not found")]
		[InlineData("<html><body/></html>")]
		[InlineData("<page kind=\"Unknown\"/>")]
		public void Parse_NotARecord_ReturnsNull(string text)
		{
			Assert.Null(PageRecord.Parse(text));
		}

		[Fact]
		public void Answer_NamingAState_GrantsIt()
		{
			RegistrationAnswer result = RegistrationAnswer.FromAnswer("Registered\nThank you.\n");
			Assert.Equal(MainForm.PlatformKind.Registered, result.State);
			Assert.Equal("Thank you.", result.Message);
		}

		[Fact]
		public void Register_AgainstRefusingServer_StaysUnregistered()
		{
			Uri address = new Uri(RegistrationClient.ServerAddress());
			Process server = StartLicenceServer(address.Port);
			try
			{
				RegistrationAnswer accepted = null, refused = null;
				RegistrationClient client = new RegistrationClient(ToggleState.Off, Info(), r => accepted = r, null, r => refused = r);
				client.Send(false);
				Assert.Null(accepted);
				Assert.Equal(MainForm.PlatformKind.Unspecified, refused.State);
				Assert.Contains("refused", refused.Message);
			}
			finally
			{
				if (!server.HasExited)
					server.Kill();
			}
		}

		[Fact]
		public void MachineId_IsStableAndFormatted()
		{
			string id = ShellHelpers.ComposeText();
			Assert.Matches(new Regex("^[0-9A-F]{4}(-[0-9A-F]{4}){3}$"), id);
			Assert.Equal(id, ShellHelpers.ComposeText());
		}

		[Fact]
		public void LineCount_CountsWrappedLines()
		{
			using (Form form = new Form())
			{
				TextBox box = new TextBox();
				box.Multiline = true;
				box.WordWrap = true;
				box.Width = 120;
				box.Text = "one\r\ntwo " + new string('x', 10) + " " + new string('y', 10) + " " + new string('z', 10) + " " + new string('w', 10);
				form.Controls.Add(box);
				form.Show();
				Assert.True(ShellHelpers.GetLineCount(box.Handle) > box.Lines.Length);
			}
		}

		static RegistrationInfo Info()
		{
			return new RegistrationInfo("product", "Product", "1.0", null, "user@example.org", "AAAA-BBBB", ShellHelpers.ComposeText());
		}

		static Process StartLicenceServer(int port)
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "stubs", "licence_server.py")))
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "licence_server.py") + "\" --port " + port);
			start.UseShellExecute = false;
			start.RedirectStandardError = true;
			Process server = Process.Start(start);
			// Ready once it prints its address.
			server.StandardError.ReadLine();
			return server;
		}
	}
}
