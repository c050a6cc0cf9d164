/*
 * Carries a proposed lane. Done starts false and has a setter, so a handler can mark the request
 * as handled on the shared object.
 */
using UnityEngine;

public class OpponentRandomChangeLaneEventArgs : System.EventArgs
{
    private Lane newLane;
    private bool done;

    public OpponentRandomChangeLaneEventArgs(Lane lane) {
        this.newLane = lane;
        this.done = false;
    }

    public Lane NewLane {
        get { return this.newLane; }
    }

    public bool Done {
        get { return this.done; }
        set { this.done = value; }
    }
}
