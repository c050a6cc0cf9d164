/*
 * Event payload carrying one GameObject, exposed as TurboObj and fixed after construction.
 */
using System;
using UnityEngine;

public class TakeTurboEventArgs : System.EventArgs
{
	private GameObject turboObj;

    public TakeTurboEventArgs (GameObject obj) {
        this.turboObj = obj;
    }

    public GameObject TurboObj
	{
        get { return this.turboObj; }
    }

}
