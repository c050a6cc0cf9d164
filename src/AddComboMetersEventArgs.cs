/*
 * Event data carrying one read-only float score set at construction.
 */
using UnityEngine;
using System;

public class AddComboMetersEventArgs : EventArgs {

	private float score;
	
	public AddComboMetersEventArgs(float score)
	{
		this.score = score;
	}
	
	public float Score{
		get{ return score;}
	}
}
