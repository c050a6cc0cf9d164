/*
 * Carries a PoolObjType fixed at construction plus a settable PoolObj slot, Obj, which starts null
 * until someone assigns it.
 */
using UnityEngine;
using System;

public class AskForFreeObjEventArgs : EventArgs {
	
	private PoolObjType type;
	private PoolObj obj;
	
	public AskForFreeObjEventArgs(PoolObjType type)
	{
		this.type = type;
		this.obj = null;
	}
	
	public PoolObjType Type{
		get{ return type;}
	}
	
	public PoolObj Obj{
		get{ return obj;}
		set{ obj = value;}
	}

}
