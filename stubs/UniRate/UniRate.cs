// Stand-in for UniRate (UniRate plugin): the rate-us prompt is only printed.
using System;

public class UniRate
{
	public static readonly UniRate Instance = new UniRate();
	public void RateIfNetworkAvailable() { Console.WriteLine("[device] rate us opened"); }
}
