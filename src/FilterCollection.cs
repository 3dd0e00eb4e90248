using System;

namespace App.Ui
{
	public class FilterCollection
	{
		internal static Uri GetRequestUri(NetworkConnection connection, int key1, int key2)
		{
			return connection.RequestUri;
		}
	}
}
