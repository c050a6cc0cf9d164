/*
 * Event payload carrying the starting lane. The Lane.Middle initializer is always overwritten by
 * the constructor argument.
 */
using System;
using UnityEngine;

public class SpawnOpponentEventArgs : System.EventArgs
{
    private Lane laneIni = Lane.Middle;

    public SpawnOpponentEventArgs(Lane lane) {
        this.laneIni = lane;
    }

    public Lane LaneIni {
        get { return this.laneIni; }
    }
}
