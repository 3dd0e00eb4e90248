using System.Net.NetworkInformation;

namespace App.Ui
{
	public class CheckBoxReader
	{
		/// <summary>
		/// Whether the machine has a network connection: the guard every update check, manual or
		/// automatic, passes through. The automatic-check option is tested by FileCommands.TryStartUpdate.
		/// </summary>
		public static bool IsNetworkAvailable()
		{
			return NetworkInterface.GetIsNetworkAvailable();
		}
	}
}
