/*
 * Event payload carrying one GameObject reference, exposed as Shot and set once at construction.
 */
using System;
using UnityEngine;

public class ShotHitPlayerEventArgs : System.EventArgs
{
	private GameObject shot;

    public ShotHitPlayerEventArgs (GameObject go) {
        this.shot = go;
    }

    public GameObject Shot
	{
        get { return this.shot; }
    }

}
