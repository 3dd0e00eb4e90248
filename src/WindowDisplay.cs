namespace App.Ui
{
  public class WindowDisplay
  {
    internal static void Show(NotificationForm form, int key1, int key2)
    {
      form.Popup();
    }
  }
}
