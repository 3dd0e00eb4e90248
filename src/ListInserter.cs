using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;

namespace App.Ui
{
	public class ListInserter
	{
		internal static Icon IconFromHandle(IntPtr handle, int key1, int key2)
		{
			return Icon.FromHandle(handle);
		}

		internal static void InsertAt(IList list, int index, object item, int key1, int key2)
		{
			list.Insert(index, item);
		}

		internal static Process Launch(string fileName, int key1, int key2)
		{
			return Process.Start(fileName);
		}

		internal static Process StartProcess(string fileName, int key1, int key2)
		{
			return Process.Start(fileName);
		}
	}
}
