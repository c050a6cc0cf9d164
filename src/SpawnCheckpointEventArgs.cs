/*
 * Event payload carrying one float position, Pos, set at construction.
 */
using System;

public class SpawnCheckpointEventArgs : System.EventArgs
{
	private float pos;

	public SpawnCheckpointEventArgs (float pos)
	{
        this.pos = pos;
	}

    public float Pos {
        get { return pos; }
    }
}
