/*
 * Event data carrying one read-only float score set at construction.
 */
using UnityEngine;
using System;

public class AddExplosionMetersEventArgs : EventArgs {

	private float score;
	
	public AddExplosionMetersEventArgs(float score)
	{
		this.score = score;
	}
	
	public float Score{
		get{ return score;}
	}
}
