/*
 * Event payload pairing the current lane with an input action. NewLane starts null and is the only
 * writable property, so a handler can store a result lane on the shared object.
 */
using System;
using UnityEngine;

public class NextLaneEventArgs : System.EventArgs
{
    private Lane currentLane;
    private Lane newLane;
	private InputAction action;

	public NextLaneEventArgs (Lane lane, InputAction action) {
		this.currentLane = lane;
		this.action = action;
		this.newLane = null;
    }

	public Lane CurrentLane
	{
        get { return this.currentLane; }
    }

	public Lane NewLane
	{
        get { return this.newLane; }
        set { this.newLane = value; }
	}

	public InputAction Action
	{
		get { return this.action; }
	}
}
