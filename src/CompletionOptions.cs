namespace App.Ui
{
  /// <summary>
  /// What happens after downloads end: program to run, tray highlight and the power action.
  /// </summary>
  public class CompletionOptions
  {
    public bool PowerActionEnabled = false;
    public CompletionOptions.PowerAction Action = CompletionOptions.PowerAction.Shutdown;
    public bool ForceAction = false;
    public bool CloseNotifications = false;
    public bool ExitAfterAction = false;
    public bool RunProgram = false;
    public string ProgramPath;
    public string ProgramArguments;
    public bool HighlightTray = false;

    public enum PowerAction : byte
    {
      Shutdown = 0,
      Standby = 1,
      Hibernate = 2,
      Lock = 3,
      LogOff = 4,
      Restart = 5,
    }
  }
}
