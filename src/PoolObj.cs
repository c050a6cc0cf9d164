/*
 * Pairs a pooled GameObject with its type, a free flag and an id taken from a static counter
 * shared by every PoolObj, so ids run 0, 1, 2 across all pools.
 */
using UnityEngine;

/// <summary>
/// GameObject with aditional data for pooling
/// </summary>
public class PoolObj
{	
	private static int NumInstances = 0;
	
	private int id;
	private GameObject obj;
	private bool free;
	private PoolObjType type;
	
	public int Id 
	{
		get
		{
			return id;
		}
	}
	
	public GameObject Obj
	{
		get
		{
			return obj;
		}
	}
	
	public bool Free
	{
		get
		{
			return free;
		}
	}
	
	public PoolObjType Type
	{
		get
		{
			return type;
		}
	}
	
	public PoolObj(GameObject obj, PoolObjType type)
	{
		id = NumInstances++;
		this.obj = obj;
		this.free = true;
		this.type = type;
	}
	
	public void UseObj()
	{
		free = false;
	}
	
	public void ReleaseObj()
	{
		free = true;
	}
}
