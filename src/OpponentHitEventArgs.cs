/*
 * Immutable event payload describing a hit: a flag for a hit from behind, a contact point and a
 * Transform.
 */
using System;
using UnityEngine;

public class OpponentHitEventArgs : System.EventArgs
{
    private bool backHit;
    private Vector3 contactPoint;
    private Transform myTransform;

    public OpponentHitEventArgs(bool backHit, Vector3 point, Transform myTransform ) {
        this.backHit = backHit;
        // Vector3 is a struct, so this stores a copy, and later changes to the caller's variable
        // do not reach the payload.
        contactPoint = point;
        this.myTransform = myTransform;
    }

    public bool BackHit {
        get { return this.backHit; }
    }

    public Vector3 ContactPoint {
        get { return this.contactPoint; }
    }

	public Transform MyTransform {
		get { return this.myTransform; }
	}
}
