/*
 * Event payload with one flag, SmoothPause, chosen at construction and read-only afterward.
 */
using System;
using UnityEngine;

public class PauseEventArgs : System.EventArgs
{
    private bool smoothPause;

    public PauseEventArgs (bool smooth)
    {
        this.smoothPause = smooth;
    }

    public bool SmoothPause
	{
        get { return this.smoothPause; }
    }
}
