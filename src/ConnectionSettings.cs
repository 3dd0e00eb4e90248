namespace App.Ui
{
	/// <summary>
	/// The connection limits edited on the ConnectionSettingsPanel page (ConnectionContext.Connections).
	/// Ⴅ is the line speed picked from the presets, Ⴍ, ip and Ⴃ the three limits (0 = none),
	/// Ⴈ the downloads run at once and Ⴗ the connections per download.
	/// </summary>
	public class ConnectionSettings
	{
		public uint Ⴅ = 0;
		public ushort Ⴍ = 0;
		public ushort ip = 0;
		public ushort Ⴃ = 0;
		public ushort Ⴈ = 2;
		public ushort Ⴗ = 3;

		public int MaxDownloads
		{
			get { return Ⴈ; }
			set { Ⴈ = (ushort)value; }
		}

		public int MaxPerDownload
		{
			get { return Ⴗ; }
			set { Ⴗ = (ushort)value; }
		}
	}
}
