/*
 * Event data holding one read-only float extraTime value set at construction.
 */
using UnityEngine;
using System;

public class AddTimeEventArgs : EventArgs {

	private float extraTime;
	
	public AddTimeEventArgs(float extraTime)
	{
		this.extraTime = extraTime;
	}
	
	public float ExtraTime{
		get{ return extraTime;}
	}
}
