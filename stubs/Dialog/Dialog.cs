// Stand-in for the native dialog plugin (Dialog): Create shows it and waits; the host's `answer yes|no` calls Answer.
using System;

public class Dialog
{
	public static Dialog Open { get; private set; }
	public event Action<bool> OnComplete;

	public static Dialog Create(string title, string message, string yes, string no)
	{
		Console.WriteLine("[device] dialog: " + title + " - " + message);
		return Open = new Dialog();
	}

	public static void Answer(bool yes)
	{
		Dialog d = Open;
		Open = null;
		d?.OnComplete?.Invoke(yes);
	}
}
