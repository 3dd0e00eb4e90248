/*
 * Declares the handler type receiving a sender and a FilterLabel argument.
 */
namespace App.Ui
{
	public delegate void ProgressEventHandler(object sender, FilterLabel e);
}
