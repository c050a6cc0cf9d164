/*
 * Event payload holding a single progress value, fixed at construction and read-only afterward.
 */
using System;
using UnityEngine;

public class LoadingEventArgs : System.EventArgs
{
    private float progress;

    public LoadingEventArgs (float progress)
    {
        this.progress = progress;
    }

    public float Progress
	{
        get { return this.progress; }
    }
}
