/*
 * Immutable event payload describing a hit: a front flag, a left flag, a contact point and a
 * Transform.
 */
using System;
using UnityEngine;

public class PlayerHitEventArgs : System.EventArgs
{
	private bool frontHit;
	private bool leftHit;
	private Vector3 contactPoint;
    private Transform myTransform;

    /// <summary>
    /// Parameter order is front, then left, while the properties list LeftHit first. Callers must
    /// pass the two bools in constructor order, since swapping them still compiles.
    /// </summary>
    public PlayerHitEventArgs(bool front, bool left, Vector3 point, Transform myTransform ) {
		this.frontHit = front;
		this.leftHit = left;
        this.contactPoint = point;
        this.myTransform = myTransform;
    }

	public bool LeftHit {
		get { return this.leftHit; }
	}

    public bool FrontHit {
        get { return this.frontHit; }
    }

    public Vector3 ContactPoint {
        get { return this.contactPoint; }
    }

    public Transform MyTransform {
        get { return this.myTransform; }
    }
}
