/*
 * Event payload carrying one int, exposed as Player and set once at construction.
 */
using System;
using UnityEngine;

public class UnlockPlayerEventArgs : System.EventArgs
{
    private int player;

    public UnlockPlayerEventArgs(int player)
    {
        this.player = player;
    }

    public int Player
    {
        get { return this.player; }
    }
}
