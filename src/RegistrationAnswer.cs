using System;

namespace App.Ui
{
	/// <summary>
	/// The registration server's answer: the state it grants (Unspecified when it refuses) and
	/// its message.
	/// </summary>
	public class RegistrationAnswer
	{
		public MainForm.PlatformKind State { get; private set; }
		public string Message { get; private set; }

		/// <summary>
		/// The first line of the answer names the state, the rest is the message. A first line that
		/// names no state counts as a refusal.
		/// </summary>
		public static RegistrationAnswer FromAnswer(string answer)
		{
			RegistrationAnswer result = new RegistrationAnswer();
			int end = answer.IndexOf('\n');
			string first = (end == -1 ? answer : answer.Substring(0, end)).Trim();
			result.State = Enum.IsDefined(typeof(MainForm.PlatformKind), first) ? (MainForm.PlatformKind)Enum.Parse(typeof(MainForm.PlatformKind), first) : MainForm.PlatformKind.Unspecified;
			result.Message = end == -1 ? "" : answer.Substring(end + 1).Trim();
			return result;
		}
	}
}
