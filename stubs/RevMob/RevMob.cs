// Stand-in for the RevMob SDK (RevMob): a plain ad service that prints what a device would show.
using System;
using System.Collections.Generic;

public interface IRevMobListener { }

public class RevMob
{
	public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName) { return new RevMob(); }
	public void OpenLink() { Console.WriteLine("[device] revmob link opened"); }
}
