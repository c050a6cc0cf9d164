using UnityEngine;
using System;

public class AddExplosionMetersEventArgs : EventArgs {

	private float score;
	
	public AddExplosionMetersEventArgs(float p)
	{
		score = p;
	}
	
	public float Score{
		get{ return score;}
	}
}
