using System;

namespace App.Ui
{
	/// <summary>
	/// Event data of ProgressEventHandler.
	/// </summary>
	public class FilterLabel : EventArgs
	{
	}
}
