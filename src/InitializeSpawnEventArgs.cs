/*
 * Event payload holding a list of SpawnObj entries. The property returns the same list reference
 * the constructor received, so changes to the list are seen by both sides.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class InitializeSpawnEventArgs : System.EventArgs
{
    private List<SpawnObj> spawnList;

    public InitializeSpawnEventArgs (List<SpawnObj> spawnList) {
        this.spawnList = spawnList;
    }

    public List<SpawnObj> SpawnList
	{
        get { return this.spawnList; }
    }
}
