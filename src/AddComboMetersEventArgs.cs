using UnityEngine;
using System;

public class AddComboMetersEventArgs : EventArgs {

	private float score;
	
	public AddComboMetersEventArgs(float p)
	{
		score = p;
	}
	
	public float Score{
		get{ return score;}
	}
}
