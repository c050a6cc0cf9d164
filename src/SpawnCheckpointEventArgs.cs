using System;

public class SpawnCheckpointEventArgs : System.EventArgs
{
	private float score;

	public SpawnCheckpointEventArgs (float p)
	{
        this.score = p;
	}

    public float Score {
        get { return score; }
    }
}
