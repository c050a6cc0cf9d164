/*
 * Keeps pooled objects in a list with no repeated ids and hands out free ones. GetFreeObj starts
 * at a random index, scans to the end, then wraps to the start, returning null only when none is
 * free.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class stores a collection of PoolObj
/// </summary>
public class Pool
{
	private List<PoolObj> poolObjs;
	
	public int Size
	{
		get 
		{
			return poolObjs == null ? 0 : poolObjs.Count; 
		}
	}

	public Pool()
	{
		poolObjs = new List<PoolObj>();
	}

	public PoolObj GetObj(int index)
	{
		if (index >= 0 && index < poolObjs.Count)
		{ 
			return poolObjs[index];
		}
		
		return null;
	}

	public PoolObj GetFreeObj()
	{
		// With an empty list Random.Range(0, 0) yields 0, both loops are skipped and the result is
		// null.
		int ini = Random.Range(0, poolObjs.Count);

		for (int i = ini; i < poolObjs.Count; i++)
		{
			if (poolObjs[i].Free)
			{
				return poolObjs[i];
			}
		}

		for (int i = 0; i < ini; i++)
		{
			if (poolObjs[i].Free)
			{
				return poolObjs[i];
			}
		}

		return null;
	}

	public void AddObj(GameObject obj, PoolObjType type)
	{
		addPoolObj(new PoolObj(obj, type));
	}

	private void addPoolObj(PoolObj pobj)
	{
		for (int i = 0; i < poolObjs.Count; i++)
		{
			if (poolObjs[i].Id == pobj.Id)
			{
				return;
			}
		}

		poolObjs.Add(pobj);
	}
}
