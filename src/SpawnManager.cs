/*
 * Places pooled track objects ahead of the player each physics step and returns them to the pool
 * once they fall behind or are collected. Static EventManager events drive it: race, checkpoint,
 * tutorial, turbo, coin, death and save-me events reset the spawn entries or toggle ignoreSpawn.
 * The pool is reached only through OnAskForFreeObj, OnSpawnFreeObj and OnReleaseObj. Each SpawnObj
 * holds its own trigger z and a distance range that steps toward end values at every checkpoint.
 * FixedUpdate places at most one due entry per pass, chosen by priority, and Update releases
 * objects. spawnList must be filled before OnEnable or an InitializeSpawn event, since both build
 * checkpointList from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// Searched in order, so getSpawnObj and getCheckpointEnd use the first entry of a given type.
    /// </summary>
    public List<SpawnObj> spawnList;
    public List<SpawnPattern> patternList;
    /// <summary>
    /// Checkpoint entries copied from spawnList by initCheckpointList; canSpawn reads only this
    /// list.
    /// </summary>
    private List<SpawnObj> checkpointList;
    /// <summary>
    /// Scratch list for a single checkSpawn pass, cleared once an entry has been picked.
    /// </summary>
    private List<SpawnObj> wantToSpawn = new List<SpawnObj>();
    /// <summary>
    /// Every object currently placed, in spawn order; each release path removes from it.
    /// </summary>
    private List<PoolObj> spawnedObjs = new List<PoolObj>();
    /// <summary>
    /// Collected turbo and coin GameObjects waiting for checkRelease, matched by reference against
    /// spawnedObjs.
    /// </summary>
    private List<GameObject> forceReleaseObjs = new List<GameObject>();
    /// <summary>
    /// Parking position for released objects, far from the track.
    /// </summary>
    private Vector3 defaultPos = new Vector3(-1000f, -1000f, -1000f);
    
    /// <summary>
    /// Distance ahead of the player's z at which regular spawns are placed.
    /// </summary>
    private float spawnDist = 100f;
    /// <summary>
    /// z of the most recent regular spawn; checkSpawn advances it every step and canSpawn compares
    /// it with the next spawn z.
    /// </summary>
    private float lastSpawnPos = 0f;
    
    /// <summary>
    /// Extra distance past the checkpoint spawn z that marks the end of the checkpoint window.
    /// </summary>
    private float checkpointEndOffset = 10f;

    /// <summary>
    /// While true, FixedUpdate skips checkSpawn entirely; tutorial steps and race death set it.
    /// </summary>
    private bool ignoreSpawn;

    #region Unity Core Methods
    /// <summary>
    /// Subscribes first, then builds checkpointList from the spawnList already assigned in the
    /// inspector.
    /// </summary>
    private void OnEnable()
    {
        addListeners();
        
        initializeSpawn();        
    }

    /// <summary>
    /// Removal with freshly created delegates works because C# delegate equality compares target
    /// and method.
    /// </summary>
    private void OnDisable()
    {
        removeListeners();
    }

    private void initializeSpawn()
    {
        initCheckpointList();
    }
    #endregion

    #region Listeners
    private void addListeners()
    {
		EventManager.StartRace +=new EventManager.StartRaceEventHandler(startRaceHandler);
		EventManager.EndRace +=new EventManager.EndRaceEventHandler(endRaceHandler);
		EventManager.CheckpointCrossing +=new EventManager.CheckpointCrossingEventHandler(checkpointCrossingHandler);
		EventManager.TakeTurbo +=new EventManager.TakeTurboEventHandler(takeTurboHandler);
		EventManager.TakeCoin +=new EventManager.TakeCoinEventHandler(takeCoinHandler);
		EventManager.RaceDead +=new EventManager.RaceDeadEventHandler(raceDeadHandler);
		EventManager.SaveMe +=new EventManager.SaveMeEventHandler(saveMeHandler);
		EventManager.StartTutorialStep +=new EventManager.StartTutorialStepEventHandler(startTutorialStepHandler);
		EventManager.EndTutorial +=new EventManager.EndTutorialEventHandler(endTutorialHandler);
		EventManager.OpponentExplosion +=new EventManager.OpponentExplosionEventHandler(opponentExplosionHandler);
        EventManager.InitializeSpawn +=new EventManager.OnInitializeSpawnHandler(initializeSpawnHandler);
    }
    
	private void removeListeners()
    {
		EventManager.StartRace -=new EventManager.StartRaceEventHandler(startRaceHandler);
		EventManager.EndRace -=new EventManager.EndRaceEventHandler(endRaceHandler);
		EventManager.CheckpointCrossing -=new EventManager.CheckpointCrossingEventHandler(checkpointCrossingHandler);
		EventManager.TakeTurbo -=new EventManager.TakeTurboEventHandler(takeTurboHandler);
		EventManager.TakeCoin -=new EventManager.TakeCoinEventHandler(takeCoinHandler);
		EventManager.RaceDead -=new EventManager.RaceDeadEventHandler(raceDeadHandler);
		EventManager.SaveMe -=new EventManager.SaveMeEventHandler(saveMeHandler);
		EventManager.StartTutorialStep -=new EventManager.StartTutorialStepEventHandler(startTutorialStepHandler);
		EventManager.EndTutorial -=new EventManager.EndTutorialEventHandler(endTutorialHandler);
		EventManager.OpponentExplosion -=new EventManager.OpponentExplosionEventHandler(opponentExplosionHandler);
        EventManager.InitializeSpawn -=new EventManager.OnInitializeSpawnHandler(initializeSpawnHandler);
    }
    #endregion

    /// <summary>
    /// Built from a new list so that a replaced spawnList leaves no stale checkpoint entries
    /// behind.
    /// </summary>
    private void initCheckpointList()
    {
        checkpointList = new List<SpawnObj>();
        for(int i = 0; i < spawnList.Count; ++i)
        {
            if(spawnList[i].type == PoolObjType.Checkpoint)
                checkpointList.Add(spawnList[i]);
        }        
    }

    #region Handlers
    /// <summary>
    /// Swaps in the event's list and rebuilds checkpointList; patternList is left unchanged.
    /// </summary>
    private void initializeSpawnHandler(System.Object sender, InitializeSpawnEventArgs e)
    {
        spawnList = e.SpawnList;
        initializeSpawn();
    }

    /// <summary>
    /// Resets every entry's range and first trigger and zeroes lastSpawnPos. While a tutorial is
    /// active, ignoreSpawn keeps its current value. The checkpoint window is set one frame later by
    /// the coroutine.
    /// </summary>
    private void startRaceHandler(System.Object sender, StartRaceEventArgs e)
    {
        lastSpawnPos = 0f;
        
        resetSpawnList();
        
        if(!GameplayData.TutorialActive)
            ignoreSpawn = false;
        
        StartCoroutine(initCheckpointDistance());        
    }

    private void endRaceHandler(System.Object sender, System.EventArgs e)
    {
        releaseAll();
    }

    /// <summary>
    /// Starts a fresh checkpoint window at the player's current z.
    /// </summary>
    private void endTutorialHandler(System.Object sender, System.EventArgs e)
    {
        updateCheckpointDistance();    
    }

    /// <summary>
    /// Each movement step stops regular spawning and places opponents spawnDist ahead, 25 further
    /// in Backward, in fixed lanes. Left fills Middle, MiddleRight and Right; Right fills
    /// MiddleLeft and Left; SlipStream1 fills Middle; SlipStream2 fills MiddleLeft and MiddleRight.
    /// Every opponent uses the first Opponent entry. Steps other than these five do nothing here.
    /// </summary>
    private void startTutorialStepHandler(System.Object sender, StartTutorialStepEventArgs e)
    {   
        if(e.Step == Tutorial.TutorialStep.Left)
        {
            startIgnoreSpawn();
            
            if(CoreConfig.Instance.gameDirection == GameDirection.Forward)
            {
                // Each call passes lastSpawnPos by ref, so it ends at this z.
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.Middle);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.MiddleRight);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.Right);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Backward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 25f, 0f, ref lastSpawnPos, Lane.Middle);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 25f, 0f, ref lastSpawnPos, Lane.MiddleRight);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 25f, 0f, ref lastSpawnPos, Lane.Right);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Static)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.Middle);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.MiddleRight);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.Right);
            }
        }
        else if(e.Step == Tutorial.TutorialStep.Right)
        {
            startIgnoreSpawn();
            
            if(CoreConfig.Instance.gameDirection == GameDirection.Forward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.Left);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Backward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 25f, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 25f, 0f, ref lastSpawnPos, Lane.Left);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Static)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.Left);
            }
        }
        else if(e.Step == Tutorial.TutorialStep.SlipStream1)
        {
            startIgnoreSpawn();
            
            if(CoreConfig.Instance.gameDirection == GameDirection.Forward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.Middle);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Backward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 25f, 0f, ref lastSpawnPos, Lane.Middle);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Static)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.Middle);
            }
        }
        else if(e.Step == Tutorial.TutorialStep.SlipStream2)
        {
            startIgnoreSpawn();
            
            if(CoreConfig.Instance.gameDirection == GameDirection.Forward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.MiddleRight);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Backward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 25f, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 25f, 0f, ref lastSpawnPos, Lane.MiddleRight);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Static)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, Lane.MiddleRight);
            }
        }
        else if(e.Step == Tutorial.TutorialStep.Turbo)
        {   
            // Resumes regular spawning with a reset, so lastSpawnPos and every trigger are rebased
            // on the player's z. It then places three turbos 8 apart in the player's NewLane,
            // followed by a row of five opponents across all lanes. Example, Forward at player z
            // 1000: turbos at 1100, 1108 and 1116, and opponents at 1180; in Backward the
            // opponents are at 1280.
            cancelIgnoreSpawn(true);
            
            spawn(getSpawnObj(PoolObjType.Turbo), GameplayData.Player.transform.position.z + spawnDist, 0f, ref lastSpawnPos, GameplayData.Player.NewLane);
            spawn(getSpawnObj(PoolObjType.Turbo), GameplayData.Player.transform.position.z + spawnDist + 8f, 0f, ref lastSpawnPos, GameplayData.Player.NewLane);
            spawn(getSpawnObj(PoolObjType.Turbo), GameplayData.Player.transform.position.z + spawnDist + 16f, 0f, ref lastSpawnPos, GameplayData.Player.NewLane);
            
            if(CoreConfig.Instance.gameDirection == GameDirection.Forward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.Left);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.Middle);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.MiddleRight);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.Right);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Backward)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 180f, 0f, ref lastSpawnPos, Lane.Left);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 180f, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 180f, 0f, ref lastSpawnPos, Lane.Middle);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 180f, 0f, ref lastSpawnPos, Lane.MiddleRight);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 180f, 0f, ref lastSpawnPos, Lane.Right);
            }
            else if(CoreConfig.Instance.gameDirection == GameDirection.Static)
            {
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.Left);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.MiddleLeft);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.Middle);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.MiddleRight);
                spawn(getSpawnObj(PoolObjType.Opponent), GameplayData.Player.transform.position.z + spawnDist + 80f, 0f, ref lastSpawnPos, Lane.Right);
            }
        }
    }

    /// <summary>
    /// Steps every entry's distance range first, then opens the next window from the player's
    /// position.
    /// </summary>
    private void checkpointCrossingHandler(System.Object sender, System.EventArgs e)
    {
        updateDifficulty();
        updateCheckpointDistance();
    }

    /// <summary>
    /// Each UpdateDist moves distMin and distMax by DistDelta toward the end values, with clamping.
    /// </summary>
    private void updateDifficulty()
    {
        for(int i = 0; i < spawnList.Count; ++i)
        {
            spawnList[i].UpdateDist();
        }
    }

    /// <summary>
    /// The collected object is released on the next Update pass of checkRelease.
    /// </summary>
    private void takeTurboHandler(System.Object sender, TakeTurboEventArgs e)
    {
        forceReleaseObjs.Add(e.TurboObj);
    }

    /// <summary>
    /// Released on the next Update pass of checkRelease, like turbos.
    /// </summary>
    private void takeCoinHandler(System.Object sender, TakeCoinEventArgs e)
    {
        forceReleaseObjs.Add(e.CoinObj);
    }

    private void startIgnoreSpawn()
    {
        ignoreSpawn = true;
    }

    /// <summary>
    /// With reset true, lastSpawnPos and all triggers are rebased on the player's z; with false,
    /// the old triggers are kept.
    /// </summary>
    private void cancelIgnoreSpawn(bool reset)
    {
        ignoreSpawn = false;
        if(reset)
            initAfterIgnore();
    }

    /// <summary>
    /// Returns the first entry of the type, or null. Callers pass the result straight to spawn,
    /// which reads spawnObj.type, so they rely on the type being present in spawnList.
    /// </summary>
    private SpawnObj getSpawnObj(PoolObjType type)
    {
        for(int i = 0; i < spawnList.Count; ++i)
        {
            if(spawnList[i].type == type)
                return spawnList[i];
        }

        return null;
    }

    /// <summary>
    /// yield return 0 waits one frame, so the window starts from the player's z on the next frame
    /// rather than in the frame StartRace fired.
    /// </summary>
    private IEnumerator initCheckpointDistance()
    {
        yield return 0;
        updateCheckpointDistance();        
    }

    /// <summary>
    /// The window runs from the player's current z to the end computed from the next checkpoint
    /// trigger.
    /// </summary>
    private void updateCheckpointDistance()
    {
        GameplayData.CheckpointIni = GameplayData.Player.transform.position.z;
        GameplayData.CheckpointEnd = getCheckpointEnd();
    }

    /// <summary>
    /// Uses the first Checkpoint entry's trigger plus 100 plus 10. Example: trigger 400 gives 510.
    /// With no checkpoint entry the result is 0.
    /// </summary>
    private float getCheckpointEnd()
    {
        for(int i = 0; i < spawnList.Count; ++i)
        {
            if(spawnList[i].type == PoolObjType.Checkpoint)
                return spawnList[i].NextSpawnPos + spawnDist + checkpointEndOffset;
        }

        return 0f;
    }

    /// <summary>
    /// Each entry gets a new trigger drawn from its current range above the player's z. While a
    /// tutorial is active, the checkpoint trigger is pushed one extra range draw further.
    /// </summary>
    private void initAfterIgnore()
    {
        lastSpawnPos = GameplayData.Player.transform.position.z;

        for(int i = 0; i < spawnList.Count; ++i)
        {
            spawnList[i].InitAfterIgnore(GameplayData.Player.transform.position.z);
            if((spawnList[i].type == PoolObjType.Checkpoint && GameplayData.TutorialActive))
                spawnList[i].UpdateNextSpawn();

        }
    }
    #endregion
    
    #region Spawn
    /// <summary>
    /// Spawning runs in the physics step, and releasing runs in Update.
    /// </summary>
    private void FixedUpdate()
    {
        if(GameplayData.Playing && !GameplayData.Pause && !ignoreSpawn)
        {            
            checkSpawn();            
        }
    }
    
    /// <summary>
    /// Under Unity, Time.deltaTime read inside FixedUpdate is the fixed step. Moving lastSpawnPos
    /// forward at traffic speed shrinks the gap to spawnPos. Example: player z 500 gives spawnPos
    /// 600; with lastSpawnPos at 585 the gap is 15, which is not above 20, so nothing spawns
    /// outside turbo.
    /// </summary>
    private void checkSpawn()
    {
        float spawnPos = GameplayData.Player.transform.position.z + spawnDist;
        lastSpawnPos += GameplayData.SpeedIniTraffic * Time.deltaTime;

        if(canSpawn(spawnPos))
        {
            for(int i = 0; i < spawnList.Count; ++i)
            {
                SpawnObj spawnObj = spawnList[i];
                // An entry is due once the player's z has passed its trigger and it is not flagged
                // ignore. Ramps are due only when ramps are on in CoreConfig.
                bool normalSpawn = (GameplayData.Player.transform.position.z > spawnObj.NextSpawnPos) 
                                    && !spawnObj.ignore && (spawnObj.type != PoolObjType.Ramp || CoreConfig.Instance.gameRamps == GameRamps.On);
                // During active, non-ending turbo, every opponent entry is wanted on each pass
                // whatever its trigger.
                bool disabledTurboSpawn = GameplayData.IsTurboEnabled && !GameplayData.IsTurboEnding && spawnObj.type == PoolObjType.Opponent;
                bool ignoreTurboSpawn = GameplayData.IsTurboEnabled && (spawnObj.type == PoolObjType.Turbo || spawnObj.type == PoolObjType.Coin || spawnObj.type == PoolObjType.Opponent_Slow || spawnObj.type == PoolObjType.Ramp);

                if(normalSpawn || disabledTurboSpawn) 
                {
                    // During turbo, turbo, coin, slow-opponent and ramp entries that come due are
                    // skipped. Their trigger is advanced by one range draw so they stop being due.
                    if(ignoreTurboSpawn)
                    {
                        spawnObj.UpdateNextSpawn();
                        continue;
                    }
                    
                    wantToSpawn.Add(spawnObj);
                }                
            }

            // Only one entry is placed per pass: the highest Priority. The strict comparison keeps
            // the earliest entry among equal priorities.
            if(wantToSpawn.Count > 0)
            {
                SpawnObj chosenOne = null;
                int currentPriority = -1;
                
                for(int i = 0; i < wantToSpawn.Count; ++i)
                {
                    SpawnObj spawnObj = wantToSpawn[i];
                    if(spawnObj.Priority > currentPriority)
                    {
                        currentPriority = spawnObj.Priority;
                        chosenOne = spawnObj;
                    }                
                }

                // Checkpoints always go in the middle lane, coins as a random pattern, and ramps
                // with lead-in coins. Other types take the lane the pool returns.
                if(chosenOne.type == PoolObjType.Checkpoint)
                {
                    spawn(chosenOne, spawnPos, 0f, ref lastSpawnPos, Lane.Middle);
                }
                else if(chosenOne.type == PoolObjType.Coin)
                {
                    spawnPattern(chosenOne, spawnPos);
                }
                else if(chosenOne.type == PoolObjType.Ramp)
                {   
                    spawnRamp(chosenOne, spawnPos);
                }
                else
                {
                    spawn(chosenOne, spawnPos, 0f, ref lastSpawnPos);
                }

                wantToSpawn.Clear();
            }
        }
    }

    /// <summary>
    /// Walks the patterns with a running sum of odds. Example: odds 30, 50 and 20 with dice 65.
    /// Index 0 fails since 30 &lt; 65, and the sum becomes 30; index 1 passes since 80 &gt;= 65, so
    /// 1 is returned.
    /// </summary>
    private int getRandomPattern()
    {
        float dice = Random.Range(0f, 100f);
        float diceSum = 0f;

        for (int i=0; i < patternList.Count; ++i)
        {   
            if ((patternList[i].oddsPerCent + diceSum) >= dice)
            {
                return i;
            }
            else
            {
                diceSum += patternList[i].oddsPerCent;
            }
        }

        // Reached only when the dice exceeds the total odds, such as odds summing to 90 with dice
        // 95.
        return patternList.Count -1;
    }

    /// <summary>
    /// Every element uses the coin entry at spawnPos plus its own offset and lane. Each spawn call
    /// sets lastSpawnPos to that element's z, so it ends at the last element's z. The extra 10 then
    /// shrinks the gap, which delays the next regular spawn.
    /// </summary>
    private void spawnPattern(SpawnObj chosenOne, float spawnPos)
    {
        int index = getRandomPattern();
        
        for(int i = 0; i < patternList[index].elements.Count; ++i)
            spawn(chosenOne, spawnPos + patternList[index].elements[i].pos, 0f, ref lastSpawnPos, patternList[index].elements[i].lane);

        lastSpawnPos += 10f;
    }
    
    /// <summary>
    /// The pool picks the ramp's lane, and three ramp coins are placed 9, 6 and 3 before it in that
    /// lane. Example: spawnPos 600 gives coins at 591, 594 and 597. nextPos is local, so the coins
    /// leave lastSpawnPos at the ramp's z. If the ramp got no object, spawnLane is null and each
    /// coin takes its pool lane.
    /// </summary>
    private void spawnRamp(SpawnObj chosenOne, float spawnPos)
    {
        Lane spawnLane = spawn(chosenOne, spawnPos, 0f, ref lastSpawnPos);

        float nextPos = 0f;
        spawn(getSpawnObj(PoolObjType.RampCoin), spawnPos - 9f, 0f, ref nextPos, spawnLane);
        spawn(getSpawnObj(PoolObjType.RampCoin), spawnPos - 6f, 0f, ref nextPos, spawnLane);
        spawn(getSpawnObj(PoolObjType.RampCoin), spawnPos - 3f, 0f, ref nextPos, spawnLane);
    }

    /// <summary>
    /// Returns the lane used, or null when the pool has no free object; in that case nothing is
    /// moved, counted or notified.
    /// </summary>
    private Lane spawn(SpawnObj spawnObj, float spawnPos, float spawnHeight, ref float lastPos, Lane forceSpawnLane = null)
    {
        PoolObj pobj = onAskForFreeObj(spawnObj.type);

        if(pobj != null)
        {
            // The pool's starting lane is used unless the caller forces one.
            Lane spawnLane = onSpawnFreeObj(pobj);

            if(forceSpawnLane != null)
                spawnLane = forceSpawnLane;

            // x comes from the lane, y from spawnHeight, and z from spawnPos.
            pobj.Obj.transform.position = new Vector3(spawnLane.Pos, spawnHeight, spawnPos);
            pobj.Obj.transform.rotation = Quaternion.identity;

            pobj.Obj.SetActive(true);

            // For an opponent during active, non-ending turbo, the trigger is left as is. Every
            // other spawn redraws the trigger from the player's z plus the current range.
            bool disableTurboSpawn = GameplayData.IsTurboEnabled && !GameplayData.IsTurboEnding && spawnObj.type == PoolObjType.Opponent;
            if(!disableTurboSpawn)
                spawnObj.UpdateNextSpawn(GameplayData.Player.transform.position.z);

            // Ramps and ramp coins raise no spawn event.
            if(spawnObj.type == PoolObjType.Opponent || spawnObj.type == PoolObjType.Opponent_Slow)
                EventManager.OnSpawnOpponent(spawnLane);
            else if(spawnObj.type == PoolObjType.Turbo || spawnObj.type == PoolObjType.Coin)
                EventManager.OnSpawnItem();
            else if(spawnObj.type == PoolObjType.Checkpoint)
                EventManager.OnSpawnCheckpoint(spawnPos);

            // Tracked from here on for checkRelease, releaseAll and releaseSaveMe.
            spawnedObjs.Add(pobj);

            // Written only on success, so a failed spawn leaves the caller's position untouched.
            lastPos = spawnPos;

            return spawnLane;            
        }

        return null;
    }

    /// <summary>
    /// The pool answers through the returned event args; null args mean no free object.
    /// </summary>
    private PoolObj onAskForFreeObj(PoolObjType type)
    {
        AskForFreeObjEventArgs eargs = EventManager.OnAskForFreeObj(type);
        return (eargs != null) ? eargs.Obj : null;
    }

    /// <summary>
    /// Falls back to Middle when nobody answers the event.
    /// </summary>
    private Lane onSpawnFreeObj(PoolObj pobj)
    {
        SpawnFreeObjEventArgs eargs = EventManager.OnSpawnFreeObj(pobj);
        return (eargs != null) ? eargs.LaneIni : Lane.Middle;
    }

    /// <summary>
    /// A checkpoint whose trigger the player has passed forces true and bypasses the gap rule.
    /// Otherwise the gap between spawnPos and lastSpawnPos must exceed 8 during active, non-ending
    /// turbo, or 20 at other times.
    /// </summary>
    private bool canSpawn(float spawnPos)
    {
        for(int i = 0; i < checkpointList.Count; ++i)
        {
            SpawnObj chkObj = checkpointList[i];

            if(GameplayData.Player.transform.position.z > chkObj.NextSpawnPos)
                return true;
        }

        if(GameplayData.IsTurboEnabled && !GameplayData.IsTurboEnding)
            return ((spawnPos - lastSpawnPos) > 8f);
        else return ((spawnPos - lastSpawnPos) > 20f);
    }
    
    /// <summary>
    /// Each Reset restores the start range and draws a first trigger as an absolute z.
    /// </summary>
    private void resetSpawnList()
    {
        for(int i = 0; i < spawnList.Count; ++i)
        {
            spawnList[i].Reset();
        }
    }
    #endregion
    
    #region Release Spawn
    private void Update()
    {
        if(GameplayData.Playing && !GameplayData.Pause)
        {
            checkRelease();
        }
    }

    /// <summary>
    /// The --i after a removal makes the loop revisit the index the next object has shifted into.
    /// </summary>
    private void checkRelease()
    {
        if(spawnedObjs.Count > 0)
        {
            for(int i = 0; i < spawnedObjs.Count; ++i)
            {
                PoolObj pobj = spawnedObjs[i];

                // Objects more than 25 behind the player's z are released.
                bool toRelease = (GameplayData.Player.transform.position.z - pobj.Obj.transform.position.z) > 25f;
                bool toForceRelease = (forceReleaseObjs.Contains(pobj.Obj));
                // Any placed turbo pickup is released while turbo is enabled.
                bool turboCrashRelease = GameplayData.IsTurboEnabled && pobj.Type == PoolObjType.Turbo;

                if(toRelease || toForceRelease || turboCrashRelease)
                {
                    release(pobj);
                    removeReleasedObj(pobj);
                    --i;
                }               
            }
        }
    }

    /// <summary>
    /// Notifies the pool before parking the object off-track and deactivating it.
    /// </summary>
    private void release(PoolObj pobj)
    {
        onRelease(pobj);

        pobj.Obj.transform.position = defaultPos;
        pobj.Obj.SetActive(false);
    }

    /// <summary>
    /// Also drops the forced-release entry, so forceReleaseObjs holds only objects still waiting.
    /// </summary>
    private void removeReleasedObj(PoolObj pobj)
    {
        spawnedObjs.Remove(pobj);
        if(forceReleaseObjs.Contains(pobj.Obj)) forceReleaseObjs.Remove(pobj.Obj);        
    }

    private void onRelease(PoolObj pobj)
    {
        EventManager.OnReleaseObj(pobj);
    }    

    /// <summary>
    /// Runs at race end; both lists are cleared only when something was placed.
    /// </summary>
    private void releaseAll()
    {
        if(spawnedObjs.Count > 0)
        {
            for(int i = 0; i < spawnedObjs.Count; ++i)
            {
                release(spawnedObjs[i]);
            }

            spawnedObjs.Clear();
            forceReleaseObjs.Clear();
        }
    }

    /// <summary>
    /// Collects the objects first, then releases them, so spawnedObjs is not changed while it is
    /// being scanned. Checkpoints stay on the track.
    /// </summary>
    private void releaseSaveMe()
    {
        if(spawnedObjs.Count > 0)
        {
            List<PoolObj> toRelease = new List<PoolObj>();

            for(int i = 0; i < spawnedObjs.Count; ++i)
            {
                if(spawnedObjs[i].Type != PoolObjType.Checkpoint)
                    toRelease.Add(spawnedObjs[i]);
            }

            for(int i = 0; i < toRelease.Count; ++i)
            {
                release(toRelease[i]);
                removeReleasedObj(toRelease[i]);
            }
        }
    }
    #endregion

    #region Handlers
    /// <summary>
    /// Stops regular spawning; objects already placed stay tracked.
    /// </summary>
    private void raceDeadHandler(System.Object sender, RaceDeadEventArgs e)
    {
        startIgnoreSpawn();
    }

    /// <summary>
    /// Resumes spawning with the old triggers and clears everything except checkpoints from the
    /// track.
    /// </summary>
    private void saveMeHandler(System.Object sender, System.EventArgs e)
    {
        cancelIgnoreSpawn(false);        
        releaseSaveMe();
    }
    #endregion

    #region Opponent Exploded Handlers
    /// <summary>
    /// Only the instance id is passed on; the object itself is looked up again after the delay.
    /// </summary>
    private void opponentExplosionHandler(System.Object sender, OpponentExplosionEventArgs e)
    {
        StartCoroutine(releaseExplodedOpponent(e.MyTransform.gameObject.GetInstanceID()));    
    }

    /// <summary>
    /// After one second and the end of a frame, the first placed object with this id is released.
    /// If it was already released by then, the loop finds nothing and the coroutine ends.
    /// </summary>
    private IEnumerator releaseExplodedOpponent(int explodedGameObjectID)
    {
        yield return new WaitForSeconds(1);

        yield return new WaitForEndOfFrame();
        
        int i = 0;
        bool found = false;
        while(i < spawnedObjs.Count && !found)
        {
            if(spawnedObjs[i].Obj.GetInstanceID() == explodedGameObjectID)
            {
                found = true;
                release(spawnedObjs[i]);
                removeReleasedObj(spawnedObjs[i]);
            }
            i++;
        }
    }
    #endregion
}

/// <summary>
/// Holds spawn settings for one pool type. Forward reads the _F fields, while Backward and Static
/// share the _BS fields. Its running range and trigger are kept in private fields.
/// </summary>
[System.Serializable]
public class SpawnObj
{
    public PoolObjType type;
    public int priority;
    public bool ignore;
    [Header("Forward")]
    public float startDistMin_F;
    public float startDistMax_F;
    public float endDistMin_F;
    public float endDistMax_F;    
    public float distDelta_F;
    [Header("Backward - Static")]
    public float startDistMin_BS;
    public float startDistMax_BS;
    public float endDistMin_BS;
    public float endDistMax_BS;
    public float distDelta_BS;

    private float distMin;
    private float distMax;
    private float nextSpawnPos;

    /// <summary>
    /// ignore is true for any nonzero value. distMin, distMax and nextSpawnPos stay 0 until Reset.
    /// </summary>
    public SpawnObj(PoolObjType type, int priority, int ignore, float startDistMin_F, float startDistMax_F, float endDistMin_F, float endDistMax_F, float distDelta_F, float startDistMin_BS, float startDistMax_BS, float endDistMin_BS, float endDistMax_BS, float distDelta_BS)
    {
        this.type = type;
        this.priority = priority;
        this.ignore = ignore != 0;
        this.startDistMin_F = startDistMin_F;
        this.startDistMax_F = startDistMax_F;
        this.endDistMin_F = endDistMin_F;
        this.endDistMax_F = endDistMax_F;
        this.distDelta_F = distDelta_F;
        this.startDistMin_BS = startDistMin_BS;
        this.startDistMax_BS = startDistMax_BS;
        this.endDistMin_BS = endDistMin_BS;
        this.endDistMax_BS = endDistMax_BS;
        this.distDelta_BS = distDelta_BS;
    }

    /// <summary>
    /// Only Forward selects the _F value; every other direction uses _BS, as do the four properties
    /// below.
    /// </summary>
    public float StartDistMin
    {
        get {
            return (CoreConfig.Instance.gameDirection == GameDirection.Forward) ? startDistMin_F : startDistMin_BS;
        }
    }

    public float StartDistMax
    {
        get {
            return (CoreConfig.Instance.gameDirection == GameDirection.Forward) ? startDistMax_F : startDistMax_BS;
        }
    }

    public float EndDistMin
    {
        get {
            return (CoreConfig.Instance.gameDirection == GameDirection.Forward) ? endDistMin_F : endDistMin_BS;
        }
    }

    public float EndDistMax
    {
        get {
            return (CoreConfig.Instance.gameDirection == GameDirection.Forward) ? endDistMax_F : endDistMax_BS;
        }
    }

    public float DistDelta
    {
        get {
            return (CoreConfig.Instance.gameDirection == GameDirection.Forward) ? distDelta_F : distDelta_BS;
        }
    }

    public int Priority
    {
        get {
            return priority;
        }
    }
    
    public float NextSpawnPos
    {
        get {
            return nextSpawnPos;
        }
    }
    
    /// <summary>
    /// Example: start range 50 to 80 places the first trigger at some z between 50 and 80, counted
    /// from 0 and not from the player.
    /// </summary>
    public void Reset()
    {
        distMin = StartDistMin;
        distMax = StartDistMax;

        nextSpawnPos = Random.Range(distMin, distMax);
    }
    
    /// <summary>
    /// The trigger is measured from initPos using the current range, not the start range.
    /// </summary>
    public void InitAfterIgnore(float initPos)
    {        
        nextSpawnPos = initPos + Random.Range(distMin, distMax);
    }

    /// <summary>
    /// A DistDelta of zero leaves the range unchanged.
    /// </summary>
    public void UpdateDist()
    {
        if(DistDelta < 0)
        {
            updateDistDecrease();
        }
        else if(DistDelta > 0)
        {
            updateDistIncrease();
        }
    }

    /// <summary>
    /// Example: distMin 50, DistDelta 10, EndDistMin 65. It becomes 60, then 65, because 70 would
    /// exceed 65 and is clamped; further calls keep 65.
    /// </summary>
    private void updateDistIncrease()
    {
        if(distMin + DistDelta <= EndDistMin)
            distMin += DistDelta;
        else distMin = EndDistMin;

        if(distMax + DistDelta <= EndDistMax)
            distMax += DistDelta;
        else distMax = EndDistMax;
    }

    /// <summary>
    /// Example: distMin 50, DistDelta -10, EndDistMin 35. It becomes 40, then 35, because 30 would
    /// pass 35 and is clamped.
    /// </summary>
    private void updateDistDecrease()
    {
        if(distMin + DistDelta >= EndDistMin)
            distMin += DistDelta;
        else distMin = EndDistMin;

        if(distMax + DistDelta >= EndDistMax)
            distMax += DistDelta;
        else distMax = EndDistMax;
    }

    /// <summary>
    /// Advances from the current trigger, so repeated skips keep moving it forward.
    /// </summary>
    public void UpdateNextSpawn()
    {
        nextSpawnPos += Random.Range(distMin, distMax);
    }

    /// <summary>
    /// Rebases the trigger on lastPos, which spawn passes as the player's z.
    /// </summary>
    public void UpdateNextSpawn(float lastPos)
    {
        nextSpawnPos = lastPos + Random.Range(distMin, distMax);
    }
}

/// <summary>
/// oddsPerCent weights the pick in getRandomPattern, and each element's pos is an offset from the
/// spawn z.
/// </summary>
[System.Serializable]
public class SpawnPattern
{
    public string name;
    
    [Range(0,100)]
    public float oddsPerCent;
    
    public List<PatternElement> elements;

    public SpawnPattern() {}
}

[System.Serializable]
public class PatternElement
{
    public enum LaneID {Left, MiddleLeft, Middle, MiddleRight, Right};
    public float pos;
    public LaneID laneId;

    /// <summary>
    /// Maps the inspector enum to the matching Lane instance; any other value falls back to Middle.
    /// </summary>
    public Lane lane
    {
        get
        {
            switch(laneId)
            {
                case LaneID.Left: return Lane.Left;
                case LaneID.MiddleLeft: return Lane.MiddleLeft;
                case LaneID.Right: return Lane.Right;
                case LaneID.MiddleRight: return Lane.MiddleRight;
                case LaneID.Middle: return Lane.Middle;
                default: return Lane.Middle;
            }
        }
    }

    public PatternElement() {}
}
