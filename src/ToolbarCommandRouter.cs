using System.ComponentModel;
using System.Windows.Forms;

namespace App.Ui
{
	public class ToolbarCommandRouter
	{
		internal static void DisposeContainer(IContainer container, int key1, int key2)
		{
			container.Dispose();
		}

		internal static void SetBorderStyle(TextBoxBase box, BorderStyle style, int key1, int key2)
		{
			box.BorderStyle = style;
		}
	}
}
