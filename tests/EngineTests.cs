using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using App.Ui;
using Xunit;

namespace App.Ui.Tests
{
	/// <summary>
	/// A file served over HTTP on 127.0.0.1, with or without Range support or a known length, sent
	/// slowly enough that a download is split into parts while it runs.
	/// </summary>
	public sealed class RangeServer : IDisposable
	{
		public byte[] Data;
		public readonly string Url;
		public bool Ranges = true;
		public bool Chunked = false;
		public int Delay = 10;
		public int ProbeDelay = 0;
		public int SplitRequests;
		private readonly HttpListener listener = new HttpListener();

		public RangeServer(int size)
		{
			Data = new byte[size];
			new Random(size).NextBytes(Data);
			Url = "http://127.0.0.1:" + FreePort() + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
			Url += "file.bin";
		}

		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					new Thread(() => Serve(context)) { IsBackground = true }.Start();
				}
			}
			catch (Exception)
			{
			}
		}

		private void Serve(HttpListenerContext context)
		{
			try
			{
				byte[] data = Data;
				long start = 0, end = data.Length - 1;
				string range = context.Request.Headers["Range"];
				if (range != null)
				{
					Thread.Sleep(ProbeDelay);
				}
				if (Ranges && range != null)
				{
					string[] bounds = range.Substring(6).Split('-');
					start = long.Parse(bounds[0]);
					if (bounds[1].Length != 0)
					{
						end = Math.Min(end, long.Parse(bounds[1]));
					}
					if (start > 0)
					{
						Interlocked.Increment(ref SplitRequests);
					}
					context.Response.StatusCode = 206;
					context.Response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + data.Length);
				}
				if (Chunked)
				{
					context.Response.SendChunked = true;
				}
				else
				{
					context.Response.ContentLength64 = end - start + 1;
				}
				Stream output = context.Response.OutputStream;
				for (long at = start; at <= end; at += 16384)
				{
					output.Write(data, (int)at, (int)Math.Min(16384, end - at + 1));
					Thread.Sleep(Delay);
				}
				context.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	/// <summary>Closes the engine tests' main window once they are done: Mono draws through one X connection, and a second thread drawing beside another test's windows aborts the process.</summary>
	public sealed class EngineWindow : IDisposable
	{
		public void Dispose()
		{
			EngineTests.Close();
		}
	}

	public class EngineTests : IClassFixture<EngineWindow>
	{
		private static MainForm form;
		private static Thread ui;

		/// <summary>The main window, running its own message loop on an STA thread.</summary>
		private static MainForm App()
		{
			lock (typeof(EngineTests))
			{
				if (form == null)
				{
					ManualResetEvent ready = new ManualResetEvent(false);
					ui = new Thread(() =>
					{
						form = new MainForm();
						form.Load += (s, e) => ready.Set();
						Application.Run(form);
					});
					ui.SetApartmentState(ApartmentState.STA);
					ui.IsBackground = true;
					ui.Start();
					Assert.True(ready.WaitOne(60000));
					ConnectionContext session = form.GetSessionState();
					session.Connections.MaxPerDownload = 4;
					session.Connections.MaxDownloads = 3;
					session.Notifications.OnSuccess = false;
					session.Notifications.OnFailure = true;
					session.CheckUpdates.Checked = false;
				}
				return form;
			}
		}

		internal static void Close()
		{
			lock (typeof(EngineTests))
			{
				if (form != null)
				{
					form.Invoke(new MethodInvoker(form.Dispose));
					Assert.True(ui.Join(60000));
					form = null;
				}
			}
		}

		private static DownloadItem NewItem(string url)
		{
			DownloadItem item = new DownloadItem();
			item.Url = url;
			item.FileName = "file.bin";
			string folder = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			item.LocalPath = Path.Combine(folder, "file.bin");
			bool cancelled = false;
			HttpSegmentDownloader.QueryFileInfo(item, App(), false, ref cancelled);
			App().Invoke(new MethodInvoker(() => App().GetDownloads().ChangeState(DownloadItem.ItemState.Stopped, item)));
			return item;
		}

		private static void Start(DownloadItem item)
		{
			App().Invoke(new MethodInvoker(() => FileCommands.StartItemDownload(item, App())));
		}

		private static void WaitFor(Func<bool> condition)
		{
			for (int i = 0; i < 600 && !condition(); i++)
			{
				Thread.Sleep(100);
			}
			Assert.True(condition());
		}

		private static void Remove(DownloadItem item)
		{
			App().Invoke(new MethodInvoker(() => FileCommands.RemoveItem(item, App())));
			Directory.Delete(Path.GetDirectoryName(item.LocalPath), true);
		}

		[Fact]
		public void Download_InSeveralParts_IsByteIdentical()
		{
			using (RangeServer server = new RangeServer(3 * 1024 * 1024))
			{
				DownloadItem item = NewItem(server.Url);
				Assert.True(item.ResumeSupported);
				Assert.Equal(server.Data.Length, item.TotalSize);
				Start(item);
				WaitFor(() => item.State == DownloadItem.ItemState.Completed);
				Assert.True(server.SplitRequests > 1);
				Assert.Equal(server.Data, File.ReadAllBytes(item.LocalPath));
				Assert.False(File.Exists(item.TempPath));
				Remove(item);
			}
		}

		[Fact]
		public void PausedAndResumed_IsStillByteIdentical()
		{
			using (RangeServer server = new RangeServer(3 * 1024 * 1024))
			{
				server.Delay = 40;
				DownloadItem item = NewItem(server.Url);
				Start(item);
				WaitFor(() => item.Downloaded > 300000);
				App().Invoke(new MethodInvoker(() => FileCommands.PauseItem(item, App())));
				Assert.Equal(DownloadItem.ItemState.Paused, item.State);
				long downloaded = item.Downloaded;
				Assert.True(downloaded < server.Data.Length);
				Assert.Equal(downloaded, FileCommands.GetReservedTotal(item));
				Start(item);
				WaitFor(() => item.State == DownloadItem.ItemState.Completed);
				Assert.Equal(server.Data, File.ReadAllBytes(item.LocalPath));
				Remove(item);
			}
		}

		[Fact]
		public void ServerWithoutRange_GivesOnePart()
		{
			using (RangeServer server = new RangeServer(1024 * 1024))
			{
				server.Ranges = false;
				DownloadItem item = NewItem(server.Url);
				Assert.False(item.ResumeSupported);
				Start(item);
				WaitFor(() => item.State == DownloadItem.ItemState.Downloading && item.Downloaded > 0);
				Assert.Single(item.Segments);
				WaitFor(() => item.State == DownloadItem.ItemState.Completed);
				Assert.Equal(server.Data, File.ReadAllBytes(item.LocalPath));
				Remove(item);
			}
		}

		[Fact]
		public void UnknownSize_DownloadsToTheEndAndStartsOverAfterPause()
		{
			using (RangeServer server = new RangeServer(2 * 1024 * 1024))
			{
				server.Ranges = false;
				server.Chunked = true;
				server.Delay = 30;
				DownloadItem item = NewItem(server.Url);
				Assert.Equal(-1L, item.TotalSize);
				Start(item);
				WaitFor(() => item.Downloaded > 300000);
				App().Invoke(new MethodInvoker(() => FileCommands.PauseItem(item, App())));
				Assert.Equal(DownloadItem.ItemState.Paused, item.State);
				// The file on the server is now shorter than what the first try wrote: none of that
				// is kept.
				Array.Resize(ref server.Data, 200000);
				Start(item);
				WaitFor(() => item.State == DownloadItem.ItemState.Completed);
				Assert.Equal(server.Data.Length, item.Downloaded);
				Assert.Equal(server.Data, File.ReadAllBytes(item.LocalPath));
				Remove(item);
			}
		}

		[Fact]
		public void WithMaxDownloadsOne_TheSecondWaitsForTheFirst()
		{
			using (RangeServer server = new RangeServer(1024 * 1024))
			{
				DownloadItem first = NewItem(server.Url);
				DownloadItem second = NewItem(server.Url);
				App().GetSessionState().Connections.MaxDownloads = 1;
				try
				{
					Start(first);
					Start(second);
					Assert.Equal(DownloadItem.ItemState.Waiting, second.State);
					WaitFor(() => first.State == DownloadItem.ItemState.Completed);
					WaitFor(() => second.State == DownloadItem.ItemState.Completed);
				}
				finally
				{
					App().GetSessionState().Connections.MaxDownloads = 3;
				}
				Assert.Equal(server.Data, File.ReadAllBytes(second.LocalPath));
				Remove(first);
				Remove(second);
			}
		}

		[Fact]
		public void StopAll_WithOneRunningAndOneWaiting_StartsNeither()
		{
			using (RangeServer server = new RangeServer(1024 * 1024))
			{
				server.Delay = 50;
				DownloadItem first = NewItem(server.Url);
				DownloadItem second = NewItem(server.Url);
				App().GetSessionState().Connections.MaxDownloads = 1;
				try
				{
					Start(first);
					Start(second);
					WaitFor(() => first.Downloaded > 0);
					App().Invoke(new MethodInvoker(App().StopAllMenuItem.PerformClick));
					Thread.Sleep(2000);
				}
				finally
				{
					App().GetSessionState().Connections.MaxDownloads = 3;
				}
				Assert.Equal(DownloadItem.ItemState.Paused, first.State);
				Assert.Equal(DownloadItem.ItemState.Paused, second.State);
				Assert.Equal(0, second.Downloaded);
				Remove(first);
				Remove(second);
			}
		}

		[Fact]
		public void DeadUrl_EndsFailedWithNotification()
		{
			DownloadItem item = NewItem("http://127.0.0.1:" + RangeServer.FreePort() + "/gone.bin");
			Assert.NotNull(item.Message);
			Start(item);
			WaitFor(() => item.State == DownloadItem.ItemState.Failed);
			WaitFor(() => (bool)App().Invoke(new Func<bool>(() =>
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open is NotificationForm && open.Text == "Download")
					{
						return true;
					}
				}
				return false;
			})));
			Remove(item);
		}

		[Fact]
		public void FailedUnknownSize_StartedAgainByANewTask_EndsFailedAgain()
		{
			DownloadItem item = NewItem("http://127.0.0.1:" + RangeServer.FreePort() + "/gone.bin");
			Start(item);
			WaitFor(() => item.State == DownloadItem.ItemState.Failed);
			// As after a restart: the part of unknown size is kept, the task is not.
			item.Task = null;
			Start(item);
			WaitFor(() => item.State == DownloadItem.ItemState.Failed);
			Remove(item);
		}

		[Fact]
		public void UnknownSize_PausedWhileTheSizeIsAsked_StaysPausedAndResumes()
		{
			using (RangeServer server = new RangeServer(1024 * 1024))
			{
				server.Ranges = false;
				server.Chunked = true;
				server.Delay = 30;
				DownloadItem item = NewItem(server.Url);
				Start(item);
				WaitFor(() => item.Downloaded > 100000);
				App().Invoke(new MethodInvoker(() => FileCommands.PauseItem(item, App())));
				long downloaded = item.Downloaded;
				server.ProbeDelay = 3000;
				Start(item);
				Thread.Sleep(1000);
				App().Invoke(new MethodInvoker(() => FileCommands.PauseItem(item, App())));
				Thread.Sleep(4000);
				Assert.Equal(DownloadItem.ItemState.Paused, item.State);
				Assert.Equal(downloaded, item.Downloaded);
				server.ProbeDelay = 0;
				Start(item);
				WaitFor(() => item.State == DownloadItem.ItemState.Completed);
				Assert.Equal(server.Data, File.ReadAllBytes(item.LocalPath));
				Remove(item);
			}
		}

		private class RulesTask : DownloadTask
		{
			public RulesTask(DownloadItem item) : base(item, null)
			{
			}

			public DownloadProgress Split(DownloadProgress segment)
			{
				return SplitSegment(segment);
			}
		}

		[Fact]
		public void Split_CutsHalfOfWhatIsLeftPastTheMinimum()
		{
			DownloadItem item = new DownloadItem();
			item.TotalSize = 1000000;
			RulesTask task = new RulesTask(item);
			DownloadProgress part = new DownloadProgress();
			part.LastByte = 999999;
			part.Received = 100000;
			item.SaveSegment(part);
			DownloadProgress tail = task.Split(part);
			// 100000 received, 899999 left after the next byte: 28000 + (999999 + 100000) / 2.
			Assert.Equal(577999, tail.FirstByte);
			Assert.Equal(577998, part.LastByte);
			Assert.Equal(999999, tail.LastByte);
			// The first part still has the most free bytes: 477999 against 422001.
			Assert.Equal(part, task.FindLargestSegment());
			// A part whose tail would not exceed the minimum is not split.
			part.Received = part.LastByte - 30000;
			Assert.Null(task.Split(part));
			item.Close();
		}

		[Fact]
		public void UniqueFileName_StaysInTheDownloadsFolder()
		{
			DownloadItem item = new DownloadItem();
			item.FileName = "a.bin";
			string folder = Path.Combine(Path.GetTempPath(), "unique");
			item.LocalPath = Path.Combine(folder, "a.bin");
			Assert.Equal(folder, Path.GetDirectoryName(DownloadTask.BuildUniqueFileName(item)));
		}

		[Fact]
		public void Merge_JoinsFinishedNeighboursIntoOnePart()
		{
			DownloadItem item = new DownloadItem();
			item.TotalSize = 300;
			RulesTask task = new RulesTask(item);
			DownloadProgress first = new DownloadProgress { FirstByte = 0, LastByte = 99, Received = 100 };
			DownloadProgress second = new DownloadProgress { FirstByte = 100, LastByte = 199, Received = 100 };
			DownloadProgress third = new DownloadProgress { FirstByte = 200, LastByte = 299, Received = 99 };
			item.SaveSegment(first);
			item.SaveSegment(second);
			item.SaveSegment(third);
			// One byte is still missing from the third part, so only the first two join.
			Assert.False(third.IsFinished());
			task.MergeWithFinishedNeighbours(second);
			Assert.Equal(new object[] { first, third }, item.Segments.ToArray());
			Assert.Equal(199, first.LastByte);
			Assert.Equal(200, first.Received);
			third.Received = 100;
			task.MergeWithFinishedNeighbours(third);
			Assert.Single(item.Segments);
			Assert.Equal(299, first.LastByte);
			Assert.Equal(300, FileCommands.GetReservedTotal(item));
			item.Close();
		}
	}
}
