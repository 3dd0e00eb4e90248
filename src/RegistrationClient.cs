using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace App.Ui
{
	/// <summary>
	/// Sends a RegistrationInfo to the registration server (the RegistrationServer setting in
	/// App.config) and hands the answer to the accepted or the refused handler.
	/// </summary>
	public class RegistrationClient
	{
		private ToggleState prompt;
		private RegistrationInfo info;
		private StateChangedHandler accepted;
		private IWebProxy proxy;
		private StateChangedHandler refused;

		/// <summary>
		/// With prompt On the server's message (or the connection error) is shown to the user; a
		/// null proxy keeps the default one.
		/// </summary>
		public RegistrationClient(ToggleState prompt, RegistrationInfo info, StateChangedHandler accepted, IWebProxy proxy, StateChangedHandler refused)
		{
			this.prompt = prompt;
			this.info = info;
			this.accepted = accepted;
			this.proxy = proxy;
			this.refused = refused;
		}

		/// <summary>
		/// A connection failure is thrown to the caller and no handler runs.
		/// </summary>
		public void Send(bool async)
		{
			if (async)
			{
				Thread thread = new Thread(delegate() { this.Send(false); });
				thread.IsBackground = true;
				thread.Start();
				return;
			}
			RegistrationAnswer result;
			try
			{
				WebClient client = new WebClient();
				if (this.proxy != null)
					client.Proxy = this.proxy;
				client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
				result = RegistrationAnswer.FromAnswer(client.UploadString(ServerAddress(), this.info.ToQuery()));
			}
			catch (WebException e)
			{
				if (this.prompt == ToggleState.On)
					MessageBox.Show(e.Message, "Registration", MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw;
			}
			if (this.prompt == ToggleState.On)
				MessageBox.Show(result.Message, "Registration", MessageBoxButtons.OK, result.State == MainForm.PlatformKind.Unspecified ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
			if (result.State == MainForm.PlatformKind.Unspecified)
				this.refused(result);
			else
				this.accepted(result);
		}

		/// <summary>
		/// Read from this assembly's own config file, so the setting holds wherever the assembly
		/// is loaded.
		/// </summary>
		public static string ServerAddress()
		{
			XmlDocument config = new XmlDocument();
			config.Load(typeof(RegistrationClient).Assembly.Location + ".config");
			return ((XmlElement)config.SelectSingleNode("/configuration/appSettings/add[@key='RegistrationServer']")).GetAttribute("value");
		}
	}
}
