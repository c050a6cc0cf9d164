using System;
using UnityEngine;

public class SelectToPlayEventArgs : System.EventArgs
{
	private int selectedPlayer;
	private float waitTime;

    public SelectToPlayEventArgs (int player, float t)
    {
		this.selectedPlayer = player;
		this.waitTime = t;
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
