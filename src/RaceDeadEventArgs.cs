/*
 * Event payload carrying one float, CowntDown, stored at construction and read-only afterward.
 */
using System;
using UnityEngine;

public class RaceDeadEventArgs : System.EventArgs
{
	private float cowntDown;

	public RaceDeadEventArgs (float cowntDown)
	{
		this.cowntDown = cowntDown;
	}

    public float CowntDown 
	{
		get { return this.cowntDown; }
	}

}
