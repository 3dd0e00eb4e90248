using System.IO;
using System.Net;

namespace App.Ui
{
	public class CountMath
	{
		internal static Stream OpenRead(WebClient client, string url, int key1, int key2)
		{
			return client.OpenRead(url);
		}
	}
}
