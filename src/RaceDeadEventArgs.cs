using System;
using UnityEngine;

public class RaceDeadEventArgs : System.EventArgs
{
	private float cowntDown;

	public RaceDeadEventArgs (float c)
	{
		this.cowntDown = c;
	}

    public float CowntDown 
	{
		get { return this.cowntDown; }
	}

}
