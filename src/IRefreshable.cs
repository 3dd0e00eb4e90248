namespace App.Ui
{
	/// <summary>
	/// Implemented by types exposing a RefreshState operation.
	/// </summary>
	public interface IRefreshable
	{
		void RefreshState();
	}
}
