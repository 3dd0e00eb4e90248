using System.Windows.Forms;

namespace App.Ui
{
	public class LinkHelper
	{
		internal static void AddLinkClickedHandler(LinkLabel link, LinkLabelLinkClickedEventHandler handler, int key1, int key2)
		{
			link.LinkClicked += handler;
		}
	}
}
