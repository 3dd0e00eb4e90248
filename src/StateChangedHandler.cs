namespace App.Ui
{
	/// <summary>
	/// Handler that receives the changed RegistrationAnswer value.
	/// </summary>
	public delegate void StateChangedHandler(RegistrationAnswer answer);
}
