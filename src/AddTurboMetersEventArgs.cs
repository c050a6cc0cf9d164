/*
 * Event data carrying one read-only float score set at construction.
 */
using UnityEngine;
using System;

public class AddTurboMetersEventArgs : EventArgs {

	private float score;
	
	public AddTurboMetersEventArgs(float score)
	{
		this.score = score;
	}
	
	public float Score{
		get{ return score;}
	}
}
