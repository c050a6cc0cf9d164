using System;
using UnityEngine;

public class TutorialCowntDownEventArgs : System.EventArgs
{
	private float cowntDown;

	public TutorialCowntDownEventArgs (float c)
	{
		this.cowntDown = c;
	}

	public float CowntDown 
	{
		get { return this.cowntDown; }
	}

}
