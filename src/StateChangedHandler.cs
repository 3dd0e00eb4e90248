namespace App.Ui
{
	/// <summary>
	/// Handler that receives the changed ႷႳ value.
	/// </summary>
	public delegate void StateChangedHandler(ႷႳ settings);
}
