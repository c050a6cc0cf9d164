using UnityEngine;

public class OpponentShotEventArgs : System.EventArgs
{
    private Transform particleParent;

    public OpponentShotEventArgs(Transform p)
    {
        this.particleParent = p;
    }

    public Transform ParticleParent
    {
        get { return this.particleParent; }
    }
}
