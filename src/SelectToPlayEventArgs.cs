/*
 * Event payload pairing an int player value with a float wait time, both fixed at construction and
 * read-only.
 */
using System;
using UnityEngine;

public class SelectToPlayEventArgs : System.EventArgs
{
	private int selectedPlayer;
	private float waitTime;

    public SelectToPlayEventArgs (int player, float waitTime)
    {
		this.selectedPlayer = player;
		this.waitTime = waitTime;
    }

    public int SelectedPlayer
	{
        get { return this.selectedPlayer; }
    }
		
	public float WaitTime
	{
		get { return this.waitTime; }
	}
}
