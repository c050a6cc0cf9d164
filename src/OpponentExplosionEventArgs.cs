/*
 * Event payload carrying a Transform and a flag for whether the other side is the player. Both are
 * set once in the constructor and cannot change.
 */
using System;
using UnityEngine;

public class OpponentExplosionEventArgs : System.EventArgs
{
    private Transform myTransform;
	private bool otherIsPlayer;

	public OpponentExplosionEventArgs (Transform myTransform, bool otherIsPlayer) {
		this.myTransform = myTransform;
		this.otherIsPlayer = otherIsPlayer;
    }

	public Transform MyTransform {
        get { return this.myTransform; }
    }

	public bool OtherIsPlayer {
		get { return this.otherIsPlayer; }
	}
}
