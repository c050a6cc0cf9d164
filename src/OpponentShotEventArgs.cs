/*
 * Event payload carrying a single Transform, exposed as ParticleParent and set once at
 * construction.
 */
using UnityEngine;

public class OpponentShotEventArgs : System.EventArgs
{
    private Transform particleParent;

    public OpponentShotEventArgs(Transform particleParent)
    {
        this.particleParent = particleParent;
    }

    public Transform ParticleParent
    {
        get { return this.particleParent; }
    }
}
