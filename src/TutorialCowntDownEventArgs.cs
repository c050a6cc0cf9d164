/*
 * Same shape as RaceDeadEventArgs, holding one float CowntDown set at construction and read-only,
 * but as a separate class.
 */
using System;
using UnityEngine;

public class TutorialCowntDownEventArgs : System.EventArgs
{
	private float cowntDown;

	public TutorialCowntDownEventArgs (float cowntDown)
	{
		this.cowntDown = cowntDown;
	}

	public float CowntDown 
	{
		get { return this.cowntDown; }
	}

}
