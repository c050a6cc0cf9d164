using System;
using UnityEngine;

public class LoadingEventArgs : System.EventArgs
{
    private float progress;

    public LoadingEventArgs (float p)
    {
        this.progress = p;
    }

    public float Progress
	{
        get { return this.progress; }
    }
}
