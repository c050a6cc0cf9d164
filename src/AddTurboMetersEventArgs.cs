using UnityEngine;
using System;

public class AddTurboMetersEventArgs : EventArgs {

	private float score;
	
	public AddTurboMetersEventArgs(float p)
	{
		score = p;
	}
	
	public float Score{
		get{ return score;}
	}
}
