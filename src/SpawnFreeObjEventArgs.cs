/*
 * Carries a PoolObj set at construction and a LaneIni that keeps its default value until someone
 * assigns it through the setter.
 */
using System;
using UnityEngine;

public class SpawnFreeObjEventArgs : System.EventArgs
{
	private PoolObj obj;
	private Lane laneIni;

    public SpawnFreeObjEventArgs (PoolObj obj) {
		this.obj = obj;
    }

	public PoolObj Obj
	{
        get { return this.obj; }
    }

	public Lane LaneIni
	{
		get { return this.laneIni; }
		set { this.laneIni = value; }
	}
}
