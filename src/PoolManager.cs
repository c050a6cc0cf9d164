/*
 * Builds one Pool per configured type and serves objects to other code through events. Awake
 * starts a coroutine that instantiates each entry's prefabs inactive at a far-off position, one
 * entry per frame, while reporting loading progress. Callers ask for a free object, mark it used
 * through the spawn event and free it again through the release event. When a pool has nothing
 * free, it grows by one instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class PoolManager : MonoBehaviour 
{
	[HideInInspector] public GameCategory opponentsCategory;
	[HideInInspector] public GameAnimation opponentsAnimation;

	[System.Serializable]
	public class PoolData
	{
		[System.Serializable]
		public class PrefabData
		{
			public GameObject prefab;
			public int amount;
		}
		
		public PoolObjType type;
		public List<PrefabData> prefabs;
		
		/// <summary>
		/// Sums the amount of every prefab entry, e.g. amounts 3 and 5 give 8.
		/// </summary>
		public int TotalAmount 
		{ 
			get 
			{
				int val = 0;
				
				for (int i=0; i<prefabs.Count; i++)
				{
					val += prefabs[i].amount;
				}
				
				return val;
			}
		}
	}

	public List<PoolData> poolList;
	
	private Dictionary<PoolObjType, Pool> poolsByType;
	private float loadingProgress;
	private Vector3 defaultPos = new Vector3(-1000f, -1000f, -1000f);

	private void Awake()
	{
		StartCoroutine(initializePools());
	}
	
	void OnEnable()
	{
		addListeners();
	}
	
	void OnDisable()
	{
		removeListeners();
	}
	
	private void addListeners()
	{
		EventManager.AskForFreeObj += new EventManager.AskForFreeObjEventHandler(askForFreeObjHandler);
		EventManager.SpawnFreeObj += new EventManager.SpawnFreeObjEventHandler(useObjHandler);
		EventManager.ReleaseObj += new EventManager.ReleaseObjEventHandler(releaseObjHandler);
	}

	private void removeListeners()
	{
		EventManager.AskForFreeObj -= new EventManager.AskForFreeObjEventHandler(askForFreeObjHandler);
		EventManager.SpawnFreeObj -= new EventManager.SpawnFreeObjEventHandler(useObjHandler);
		EventManager.ReleaseObj -= new EventManager.ReleaseObjEventHandler(releaseObjHandler);
	}

	private IEnumerator initializePools()
	{
		loadingProgress = 0f;
		// Each processed entry adds an equal share, e.g. four entries report 0.25, 0.5, 0.75 and
		// 1.
		float loadingStep = 1f / poolList.Count;
		int i = 0;

		poolsByType = new Dictionary<PoolObjType, Pool>();
		
		while (i<poolList.Count)
		{
			PoolData data = poolList[i];
			Pool pool = createPool(data.prefabs, data.type);
			
			// An entry with no prefabs yields no pool, so asking for its type later returns null.
			if (pool != null)
			{
				// Dictionary.Add throws if two entries share a type, so each type must appear once
				// in poolList.
				poolsByType.Add(data.type, pool);
			}

			loadingProgress += loadingStep;
			EventManager.OnLoading(loadingProgress);

			yield return 0;
			i++;
		}
	}
	
	private Pool createPool(List<PoolData.PrefabData> prefabs, PoolObjType type)
	{
		Pool pool = null;
		
		if (prefabs != null && prefabs.Count > 0)
		{
			pool = new Pool();
			
			for (int i=0; i<prefabs.Count; i++)
			{
				if (prefabs[i].prefab != null)
				{
					fillPool(pool, prefabs[i].prefab, prefabs[i].amount, type);
				}
			}
		}
		
		return pool;
	}
	
	private void fillPool(Pool pool, GameObject prefab, int amount, PoolObjType type)
	{
		for (int i=0; i<amount; i++)
		{
			GameObject go = Instantiate(prefab, defaultPos, Quaternion.identity) as GameObject;

			if (type == PoolObjType.Opponent)
			{
				go.GetComponent<Opponent>().behaviour = Opponent.OpponentBehaviour.Normal;
			}
			else if (type == PoolObjType.Opponent_Slow)
			{
				go.GetComponent<Opponent>().behaviour = Opponent.OpponentBehaviour.Slow;
			}

			// Size is read before adding, so the third object of a pool is named with index 2,
			// such as Opponent[2]_ plus the prefab name.
			go.name = type + "[" + pool.Size + "]_" + prefab.name;
			go.SetActive(false);
			pool.AddObj(go, type);
		}
	}

	private PoolObj getFreeObj(PoolObjType type)
	{
		if (poolsByType.TryGetValue(type, out Pool pool))
		{
			PoolObj pobj = pool.GetFreeObj();
			
			if (pobj == null)
			{
				pobj = increasePool(type, pool);
			}
			
			return pobj;
		}
		
		return null;
	}

	private void askForFreeObjHandler(object sender, AskForFreeObjEventArgs e)
	{
		// The answer is written back into the event arguments for the caller to read; the object
		// stays free until the spawn event marks it used.
		e.Obj = getFreeObj(e.Type);
	}

	private void useObjHandler(object sender, SpawnFreeObjEventArgs e)
	{
		if (e.Obj != null)
		{
			e.Obj.UseObj();
		}
	}
	
	private void releaseObjHandler(object sender, ReleaseObjEventArgs e)
	{
		if (e.Obj != null)
		{
			e.Obj.ReleaseObj();
		}
	}
	
	private PoolObj increasePool(PoolObjType type, Pool pool)
	{
		GameObject prefab = getPrefab(type);
		
		if (prefab != null)
		{
			fillPool(pool, prefab, 1, type);
			
			// The new instance is the last entry, since AddObj appends and fresh ids never match
			// an existing one.
			return pool.GetObj(pool.Size - 1);
		}
		
		return null;
	}
	
	/// <summary>
	/// Takes a prefab from the first entry of the type, each with equal chance regardless of the
	/// configured amounts.
	/// </summary>
	private GameObject getPrefab(PoolObjType type)
	{
		for (int i=0; i<poolList.Count; i++)
		{
			PoolData data = poolList[i];
			
			if (data.type == type)
			{
				int random = Random.Range(0, data.prefabs.Count);
				return data.prefabs[random].prefab;
			}
		}
		
		return null;
	}
	
	public List<GameObject> GetAllPrefab(PoolObjType type)
	{
		List<GameObject> prefabs = new List<GameObject>();
		
		for (int i=0; i<poolList.Count; i++)
		{
			PoolData data = poolList[i];
			
			if (data.type == type)
			{
				for (int j = 0; j < data.prefabs.Count; j++)
				{
					prefabs.Add(data.prefabs[j].prefab);
				}
			}
		}
		
		return prefabs;
	}
}
