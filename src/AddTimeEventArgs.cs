using UnityEngine;
using System;

public class AddTimeEventArgs : EventArgs {

	private float extraTime;
	
	public AddTimeEventArgs(float p)
	{
		extraTime = p;
	}
	
	public float ExtraTime{
		get{ return extraTime;}
	}
}
