/*
 * Event payload carrying one int, stored as focusedPlayer and exposed as FocusedPlayer, although
 * the constructor parameter is named player.
 */
using System;
using UnityEngine;

public class UpgradeEventArgs : System.EventArgs
{
    private int focusedPlayer;

    public UpgradeEventArgs(int player)
    {
        this.focusedPlayer = player;
    }

    public int FocusedPlayer
    {
        get { return this.focusedPlayer; }
    }
}
