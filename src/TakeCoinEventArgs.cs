/*
 * Event payload carrying one GameObject, exposed as CoinObj and fixed after construction.
 */
using System;
using UnityEngine;

public class TakeCoinEventArgs : System.EventArgs
{
	private GameObject coinObj;

    public TakeCoinEventArgs (GameObject obj) {
        this.coinObj = obj;
    }

    public GameObject CoinObj
	{
        get { return this.coinObj; }
    }

}
