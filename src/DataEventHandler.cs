/*
 * Declares the handler type receiving a sender and a DialogWindow argument.
 */
namespace App.Ui
{
	public delegate void DataEventHandler(object sender, DialogWindow e);
}
