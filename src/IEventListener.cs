/*
 * Defines a listener with one method taking a sender and EventArgs.
 */
namespace App.Ui
{
	using System;

	public interface IEventListener
	{
		void OnEvent(object sender, EventArgs e);
	}
}
