/*
 * Event data carrying one read-only integer player index set at construction.
 */
using System;
using UnityEngine;

public class BuyPlayerWithCoinsEventArgs : EventArgs {
	
	private int player;
	
	public BuyPlayerWithCoinsEventArgs(int player)
	{
		this.player = player;
	}
	
	public int Player{
		get{ return player;}
	}

}
