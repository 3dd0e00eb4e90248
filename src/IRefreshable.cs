namespace App.Ui
{
	/// <summary>
	/// Implemented by types exposing a Refresh2 operation.
	/// </summary>
	public interface IRefreshable
	{
		void Refresh2();
	}
}
