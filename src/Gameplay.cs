/*
 * Runs one race as a state machine driven by Update and by EventManager events. startRaceHandler
 * copies the race settings from its event args into the static GameplayData fields, resets the
 * counters and then sets Racing. Each Racing frame advances race time, immunity, turbo, slipstream
 * combos, theme changes and the meter score. When race time passes the checkpoint deadline without
 * turbo, the race enters TimeOut, then after three seconds Dead or a direct dead end; a checkpoint
 * crossing or SaveMe returns it to Racing. endRaceHandler writes coins and scores to Database.
 */
using System;
using System.Collections.Generic;
using AlleTro;
using UnityEngine;

public sealed class Gameplay : MonoBehaviour {
    /// <summary>
    /// Offgame and Pause make Update return early; DeadEnd matches none of its branches, so
    /// per-frame updating also stops there until another state is set.
    /// </summary>
    public enum State {
        Offgame,
        Racing,
        Pause,
        TimeOut,
        Dead,
        DeadEnd
    }
    /// <summary>
    /// Seconds added to the deadline at each checkpoint, indexed by numCheckpoints; indices past
    /// the end reuse the last entry.
    /// </summary>
    private List<float> checkpointTimes;
    /// <summary>
    /// Index of the checkpoint whose time is in effect; logged as level L(n+1).
    /// </summary>
    private int numCheckpoints;
    /// <summary>
    /// These start times are race times compared against RaceTime, so they stop aging whenever
    /// RaceTime is frozen.
    /// </summary>
    private float immuneTime;
    private float turboTime;
    private float comboTime;
    private float themeTime;
    /// <summary>
    /// Time.time when TimeOut began; it uses frame time because RaceTime stops outside Racing.
    /// </summary>
    private float timeOutStateT;
    /// <summary>
    /// Length in seconds of the Dead countdown.
    /// </summary>
    private readonly float deadCounter = 4;
    /// <summary>
    /// Time.time when Dead began, pushed forward while the countdown is paused.
    /// </summary>
    private float deadStateT;
    /// <summary>
    /// Player z in the previous and current frame; their difference is the distance scored each
    /// frame.
    /// </summary>
    float playerPos;
    float playerPrevPos;
    /// <summary>
    /// Scale applied to distance meters only.
    /// </summary>
    float metersFactor;
    /// <summary>
    /// Set by PauseSaveMeTimer and cleared on each entry into Dead.
    /// </summary>
    bool pauseDeadCounter;
    /// <summary>
    /// Meter totals at the last checkpoint crossing, so analytics report only what was earned since
    /// then.
    /// </summary>
    float checkpointDistanceMeters;
    float checkpointExplosionsMeters;
    float checkpointComboMeters;
    float checkpointTurboMeters;
    /// <summary>
    /// Largest combo this race, reported in analytics.
    /// </summary>
    int highestCombo;

    /// <summary>
    /// Multiplier for distance, explosion and combo meters: the current combo count, or 1 with no
    /// combo, so combo 3 triples each gain.
    /// </summary>
    int MetersMultiplier
    {
        get
        {
            if (GameplayData.ComboAmount == 0)
                return 1;
            
            return GameplayData.ComboAmount;
        }
    }

    // Just used here to start / stop listen. Remove events in editor too.
    void OnEnable(){ addListeners(); }
    void OnDisable(){ removeListeners(); }

    // Events
    void addListeners()
    {
        // Outside race start, the turbo and immunity flags change only in their Enable/Disable
        // handlers; other methods raise the EventManager events instead of calling enableTurbo or
        // disableImmune directly.
        EventManager.StartRace += startRaceHandler;
        EventManager.EndRace += endRaceHandler;
        EventManager.CheckpointCrossing += checkpointCrossingHandler;
        EventManager.TakeTurbo += takeTurboHandler;
        EventManager.AddCombo += addComboHandler;
        EventManager.PlayerHit += playerHitHandler;
        EventManager.OpponentExplosion += opponentExplosionHandler;
        EventManager.SaveMe += saveMeHandler;
        EventManager.DeadEnd += deadEndHandler;
        EventManager.PauseSaveMeTimer += pauseSaveMeTimerHandler;
        EventManager.TakeCoin += takeCoinHandler;
        EventManager.DoubleScoreCoins += doubleScoreCoinsHandler;
        EventManager.EnableTurbo += enableTurboHandler;
        EventManager.DisableTurbo += disableTurboHandler;
        EventManager.EnableImmune += enableImmuneHandler;
        EventManager.DisableImmune += disableImmuneHandler;
    }

    void removeListeners()
    {
        EventManager.StartRace -= startRaceHandler;
        EventManager.EndRace -= endRaceHandler;
        EventManager.CheckpointCrossing -= checkpointCrossingHandler;
        EventManager.TakeTurbo -= takeTurboHandler;
        EventManager.AddCombo -= addComboHandler;
        EventManager.PlayerHit -= playerHitHandler;
        EventManager.OpponentExplosion -= opponentExplosionHandler;
        EventManager.SaveMe -= saveMeHandler;
        EventManager.DeadEnd -= deadEndHandler;
        EventManager.PauseSaveMeTimer -= pauseSaveMeTimerHandler;
        EventManager.TakeCoin -= takeCoinHandler;
        EventManager.DoubleScoreCoins -= doubleScoreCoinsHandler;
        EventManager.EnableTurbo -= enableTurboHandler;
        EventManager.DisableTurbo -= disableTurboHandler;
        EventManager.EnableImmune -= enableImmuneHandler;
        EventManager.DisableImmune -= disableImmuneHandler;
    }

    void startRaceHandler(object sender, StartRaceEventArgs e)
    {
        // Base
        GameplayData.PlayersCategory = e.PlayersCategory;
        GameplayData.GameDirection = e.GameDirection;
        GameplayData.GameStaticType = e.GameStaticType;
        GameplayData.Shots = e.Shots;
        
        // RaceTime must be zeroed before initCheckpoint builds the first deadline from it; with
        // CheckpointTime also zeroed, that deadline is just checkpointTimes[0].
        GameplayData.RaceTime = 0;
        GameplayData.Coins = 0;
        GameplayData.SaveMeCount = 0;
        GameplayData.TutorialTime = 0;
        
        // Player
        GameplayData.Player = e.SelectedPlayer;
        GameplayData.PlayerInd = e.SelectedPlayerInd;

        initMeters(e.AddMetersTurbo, e.AddMetersExplosion, e.AddMetersCombo, e.MetersFactor);
        initSpeeds(e.SpeedPlayer, e.SpeedPlayerMax, e.SpeedTraffic, e.SpeedSlowTraffic);
        initAccelerations(e.AccelPlayerFw, e.AccelPlayerBw, e.AccelOpponentFw, e.AccelOpponentBw);
        initSlipStream(e.ComboSpeedInc, e.ComboDuration, e.DistSlipsteam, e.MaxCombos, e.AddTimeCombos, e.NumCombosAddTime);
        initImmune(e.ImmuneDuration);
        initTurbo(e.TurbosToEnable, e.TurboSpeedInc, e.TurboDuration);
        initHit(e.HitSpeedDec, e.HitDuration);
        initCheckpoint(e.CheckpointTimes);
        initTheme(e.ThemeIni, e.ThemeChangeTimeMin, e.ThemeChangeTimeMax);
        initSaveMe(e.AddTimeSaveMe);
        
        // Set only after every init, so the first Racing frame sees complete settings.
        GameplayData.GameplayState = State.Racing;

        if (!Database.LoadTutorialDone()) {
            EventManager.OnStartTutorial();
        }
        // The label is the 1-based player number padded to two digits (index 4 gives Player05,
        // index 9 gives Player10), with _ftue appended until the first race is saved as done.
        AlleTro.Bridge.logEventGoogleAnalytics("CheckPoint", "L0", "Player" + (e.SelectedPlayerInd + 1 < 10 ? "0" : "") + (e.SelectedPlayerInd + 1) + (Database.LoadFirstRaceDone() ? "" : "_ftue"));
    }

    /// <summary>
    /// Database.SaveToDisk runs last so every value written above is included.
    /// </summary>
    void endRaceHandler(object sender, EventArgs e)
    {
        GameplayData.Player = null;
        GameplayData.GameplayState = State.Offgame;

        // This race's coins, possibly doubled, are added to the stored balance.
        Database.SaveCoins(Database.LoadCoins() + GameplayData.Coins);
        Database.SaveLastScore(GameplayData.TotalMeters);

        // Only a new best is saved and reported; the leaderboard receives the meters truncated to
        // a whole number by the long cast.
        if (GameplayData.TotalMeters > Database.LoadHighscore()) {         
            Database.SaveHighscore(GameplayData.TotalMeters);
            if (AppEventHandler.IsPlayerGameCenterAuthenticated())
                AlleTro.Bridge.reportScore((long)GameplayData.TotalMeters, AppEventHandlerData.Instance.LeaderboardId);
        }
        if (!Database.LoadFirstRaceDone()) {
            Database.SaveFirstRaceDone(true);
        }
        Database.SaveToDisk();
    }

    /// <summary>
    /// No Update branch handles DeadEnd, so all per-frame work stops here.
    /// </summary>
    void deadEndHandler(object sender, EventArgs e)
    {
        GameplayData.GameplayState = State.DeadEnd;
    }

    void pauseSaveMeTimerHandler(object sender, EventArgs e)
    {
        // Freezes the Dead countdown from now until the next SetDeadState.
        pauseDeadCounter = true;
    }

    void initSpeeds(float speedNormalPlayer, float speedMaxPlayer, float speedIniTraffic, float speedIniSlowTraffic)
    {
        GameplayData.SpeedNormalPlayer = speedNormalPlayer;
        GameplayData.SpeedMaxPlayer = speedMaxPlayer;
        GameplayData.SpeedIniTraffic = speedIniTraffic;
        GameplayData.SpeedIniSlowTraffic = speedIniSlowTraffic;
    }

    void initAccelerations(float accelPlayerFw, float accelPlayerBw, float accelOpponentFw, float accelOpponentBw)
    {
        GameplayData.AccelPlayerFw = accelPlayerFw;
        GameplayData.AccelPlayerBw = accelPlayerBw;
        GameplayData.AccelOpponentFw = accelOpponentFw;
        GameplayData.AccelOpponentBw = accelOpponentBw;
    }

    // Update
    void Update()
    {
        if(GameplayData.GameplayState == State.Offgame || GameplayData.GameplayState == State.Pause)
            return;
        
        if (GameplayData.GameplayState == State.Racing) {
            updateRacingState();
        } else if (GameplayData.GameplayState == State.TimeOut) {
            updateTimeOutState();
        } else if (GameplayData.GameplayState == State.Dead) {
            updateDeadState();
        }
    }
    /// <summary>
    /// Timers update before meters and the deadline check, so a deadline passed this frame is acted
    /// on in the same frame.
    /// </summary>
    void updateRacingState()
    {
        // During the tutorial only TutorialTime advances; RaceTime stands still, so deadlines,
        // turbo, immunity, combos and theme changes all hold.
        if (GameplayData.TutorialActive) {
            updateTutorialTime();
        } else {
            updateRaceTime();
        }
        updateImmune();
        updateTurbo();
        updateSlipStream();
        updateTheme();
        
        updateMeters();
        
        // Immunity is dropped here because updateImmune runs only in Racing.
        if (raceTimeExeeded()){
            if (GameplayData.IsImmuneEnabled)
                EventManager.OnDisableImmune();

            SetStateTimeOut();
        }
    }
    void updateRaceTime()
    {
        GameplayData.RaceTime += Time.deltaTime;
    }
    void updateTutorialTime()
    {
        GameplayData.TutorialTime += Time.deltaTime;
    }
    bool raceTimeExeeded()
    {
        // Turbo suspends the deadline: a run can be past CheckpointTime while turbo lasts and
        // times out once turbo ends.
        return GameplayData.RaceTime > GameplayData.CheckpointTime && !GameplayData.IsTurboEnabled;
    }
    void opponentExplosionHandler(object sender, OpponentExplosionEventArgs e)
    {
        // Only explosions caused by the player score.
        if(e.OtherIsPlayer)
            addExplosionsMeters(GameplayData.AddMetersExplosion);
    }

    void doubleScoreCoinsHandler(object sender, EventArgs e)
    {
        // Doubles only this race's coins, before endRaceHandler adds them to the balance.
        GameplayData.Coins *= 2;
    }

    void OnApplicationPause(bool paused)
    {
        // On returning to the app mid-race, play is held in Pause for two seconds; tutorial runs
        // are left alone.
        if(GameplayData.GameplayState == State.Racing && !paused && !GameplayData.TutorialActive) {
            StartCoroutine(unSuspend(2));
            EventManager.OnUnSuspend();
        }
    }
    System.Collections.IEnumerator unSuspend(float countDown)
    {
        Pause();
        yield return new WaitForSeconds(countDown);
        Resume();
    }
    public void Pause()
    {
        // Update returns early in Pause, so every timer and meter stops.
        GameplayData.GameplayState = State.Pause;
        EventManager.OnPause(false);
    }
    public void Resume()
    {
        GameplayData.GameplayState = State.Racing;
        EventManager.OnResume();
    }
    
    // Meters
    void initMeters(float metersTurbo, float metersExplosion, float metersCombo, float metersFactor)
    {
        // All meter totals and both player positions start at zero.
        GameplayData.TotalMeters = 0;
        GameplayData.DistanceMeters = 0;
        GameplayData.ExplosionsMeters = 0;
        GameplayData.ComboMeters = 0;
        GameplayData.TurboMeters = 0;
        this.metersFactor = metersFactor;
        GameplayData.AddMetersTurbo = metersTurbo;
        GameplayData.AddMetersExplosion = metersExplosion;
        GameplayData.AddMetersCombo = metersCombo;
        
        playerPos = 0;
        playerPrevPos = 0;
    }

    /// <summary>
    /// Needs GameplayData.Player set; runs in Racing and TimeOut, so distance still counts during
    /// the TimeOut grace period.
    /// </summary>
    void updateMeters()
    {
        playerPrevPos = playerPos;
        playerPos = GameplayData.Player.transform.position.z;
        addDistanceMeters(playerPos-playerPrevPos);
        
        updateAchievements();
    }

    /// <summary>
    /// Starts from the stored achievement count so saved achievements are not checked again; each
    /// threshold at or below TotalMeters unlocks the achievement at the same index when signed in
    /// and stores i+1 as the new count, every frame.
    /// </summary>
    void updateAchievements()
    {
        // Unlock Achievements
        for (int i = Database.LoadPlayerAchievements(); i < AppEventHandlerData.Instance.AchievementPoints.Length; i++) {
            if (GameplayData.TotalMeters >= AppEventHandlerData.Instance.AchievementPoints[i]) {
                if(AppEventHandler.IsPlayerGameCenterAuthenticated())
                    AlleTro.Bridge.UnlockAchievement(AppEventHandlerData.Instance.Achievements[i]);
                Database.SavePlayerAchievements(i+1);
            }
        }
    }
    void addDistanceMeters(float meters)
    {
        if(!GameplayData.TutorialActive) {
            // Moving 0.5 units along z with combo 3 and metersFactor 2 adds 3 meters.
            GameplayData.DistanceMeters += meters * MetersMultiplier * metersFactor;
            GameplayData.TotalMeters += meters * MetersMultiplier * metersFactor;
        }
    }
    void addExplosionsMeters(float meters)
    {
        if(!GameplayData.TutorialActive) {
            // Explosion meters use the combo but not metersFactor; the event carries the
            // unmultiplied amount.
            GameplayData.ExplosionsMeters += meters*MetersMultiplier;
            GameplayData.TotalMeters += meters*MetersMultiplier;
            EventManager.OnAddExplosionMeters(meters);
        }
    }
    void addComboMeters(float meters)
    {
        if(!GameplayData.TutorialActive) {
            // Called after the combo rises, so the new count applies: AddMetersCombo 10 with the
            // combo going from 2 to 3 adds 30. The event carries the multiplied amount.
            GameplayData.ComboMeters += meters*MetersMultiplier;
            GameplayData.TotalMeters += meters*MetersMultiplier;
            EventManager.OnAddComboMeters(meters * MetersMultiplier);
        }
    }
    void addTurboMeters(float meters)
    {
        if(!GameplayData.TutorialActive) {
            // Turbo meters ignore both the combo and metersFactor.
            GameplayData.TurboMeters += meters;
            GameplayData.TotalMeters += meters;
            EventManager.OnAddTurboMeters(meters);
        }
    }

    // State TimeOut
    void SetStateTimeOut()
    {
        // Time.time is stored because RaceTime stops advancing outside Racing.
        GameplayData.GameplayState = State.TimeOut;
        timeOutStateT = Time.time;
        EventManager.OnRaceTimeOut();
    }

    /// <summary>
    /// Three-second grace period in which meters keep counting and a checkpoint crossing can still
    /// return the race to Racing. After it, the level summary and coin balance are logged, then the
    /// race ends directly when ads are off, otherwise it enters Dead.
    /// </summary>
    void updateTimeOutState()
    {
        updateMeters();
        if(Time.time - timeOutStateT > 3.0f) {
            
            // Summary: explosion, turbo, combo and distance meters since the last checkpoint,
            // highest combo, and CheckpointEnd minus the player's z, joined with underscores.
            AlleTro.Bridge.logEventGoogleAnalytics("Dead", "L" + (numCheckpoints+1), ((int)(GameplayData.ExplosionsMeters - checkpointExplosionsMeters)).ToString() + "_" +
                ((int)(GameplayData.TurboMeters - checkpointTurboMeters)).ToString() + "_" + ((int)(GameplayData.ComboMeters - checkpointComboMeters)).ToString() + "_" +
                highestCombo + "_" + ((int)(GameplayData.DistanceMeters - checkpointDistanceMeters)).ToString() + "_" + ((int)(GameplayData.CheckpointEnd - GameplayData.Player.transform.position.z)).ToString() +
                (Database.LoadFirstRaceDone() ? "" : "_ftue"));
            
            AlleTro.Bridge.logEventGoogleAnalytics("CoinsBalanceChange", "Gameplay+" + GameplayData.Coins, (Database.LoadCoins() + GameplayData.Coins).ToString());
            
            if(Database.LoadNoAds()) {
                EventManager.OnDeadEnd();
            } else {
                SetDeadState();
            }
        }
    }

    // State Dead
    void SetDeadState()
    {
        // Resetting the flag makes each Dead period start with a running countdown.
        GameplayData.GameplayState = State.Dead;
        deadStateT = Time.time;
        pauseDeadCounter = false;
        EventManager.OnRaceDead(deadCounter);
    }
    /// <summary>
    /// While paused, deadStateT moves forward by deltaTime each frame, so DeadCounter stays put.
    /// DeadCounter is time elapsed, not remaining: after 1.5 s it holds 1.5 of the 4.
    /// </summary>
    void updateDeadState()
    {
        if(pauseDeadCounter)
            deadStateT += Time.deltaTime;

        GameplayData.DeadCounter = Time.time - deadStateT;

        if (deadTimeExceeded()) {
            EventManager.OnDeadEnd();
        }
    }
    bool deadTimeExceeded()
    {
        return Time.time - deadStateT > deadCounter;
    }

    // SaveMe
    void initSaveMe(float time)
    {
        GameplayData.AddTimeSaveMe = time;
    }
    /// <summary>
    /// Continues a failed race: logs the same summary as TimeOut, grants a new deadline, clears the
    /// combo and returns to Racing.
    /// </summary>
    void saveMeHandler(object sender, EventArgs e)
    {
        AlleTro.Bridge.logEventGoogleAnalytics("SaveMe", "L" + (numCheckpoints+1), ((int)(GameplayData.ExplosionsMeters - checkpointExplosionsMeters)).ToString() + "_" +
            ((int)(GameplayData.TurboMeters - checkpointTurboMeters)).ToString() + "_" + ((int)(GameplayData.ComboMeters - checkpointComboMeters)).ToString() + "_" +
            highestCombo + "_" + ((int)(GameplayData.DistanceMeters - checkpointDistanceMeters)).ToString() + "_" + ((int)(GameplayData.CheckpointEnd - GameplayData.Player.transform.position.z)).ToString() +
            (Database.LoadFirstRaceDone() ? "" : "_ftue"));
        
        // Must follow the log, which reads numCheckpoints and the checkpoint snapshots.
        initCheckpointSaveMe();
        resetSlipStream();
        GameplayData.GameplayState = State.Racing;
        GameplayData.SaveMeCount++;
    }

    // Theme
    void initTheme(ThemeId themeIni, float themeChangeTimeMin, float themeChangeTimeMax)
    {
        GameplayData.ThemeIni = themeIni;
        GameplayData.ThemeChangeTimeMin = themeChangeTimeMin;
        GameplayData.ThemeChangeTimeMax = themeChangeTimeMax;
        themeTime = 0;
    }
    /// <summary>
    /// Changes theme once more than ThemeChangeTimeMax race seconds have passed since the last
    /// change, or past ThemeChangeTimeMin with a 5-in-1000 chance per frame (the int Range excludes
    /// 1000), so the chance per second grows with frame rate.
    /// </summary>
    void updateTheme()
    {
        if (GameplayData.RaceTime - themeTime > GameplayData.ThemeChangeTimeMax || (GameplayData.RaceTime - themeTime > GameplayData.ThemeChangeTimeMin && UnityEngine.Random.Range(0, 1000) < 5)) {
            EventManager.OnChangeTheme();
            themeTime = GameplayData.RaceTime;
        }
    }

    // Checkpoint
    void initCheckpoint(List<float> times)
    {
        // The list is kept by reference and must not be empty, since out-of-range indices fall
        // back to its last entry.
        checkpointTimes = times;
        GameplayData.CheckpointTime = 0;
        updateCheckpoint(0);
        
        checkpointDistanceMeters = 0.0f;
        checkpointExplosionsMeters = 0.0f;
        checkpointComboMeters = 0.0f;
        checkpointTurboMeters = 0.0f;
    }
    /// <summary>
    /// Setting CheckpointTime to RaceTime first drops any overrun, so the new deadline is RaceTime
    /// plus this checkpoint's entry plus AddTimeSaveMe: RaceTime 80, entry 30, AddTimeSaveMe 10
    /// gives 120.
    /// </summary>
    void initCheckpointSaveMe()
    {
        GameplayData.CheckpointTime = GameplayData.RaceTime;
        updateCheckpoint(numCheckpoints, GameplayData.AddTimeSaveMe);
    }
    void updateCheckpoint(int currentCheckpoint, float extraTime = 0)
    {
        numCheckpoints = currentCheckpoint;
        setCheckpointTime(extraTime);
    }
    void setCheckpointTime(float extraTime)
    {
        // Both branches reduce to old CheckpointTime plus the entry plus extraTime, so leftover
        // time carries over and overrun is subtracted: old deadline 55 and entry 30 give 85
        // whatever RaceTime is.
        if (numCheckpoints >= 0 && numCheckpoints < checkpointTimes.Count)
            GameplayData.CheckpointTime = GameplayData.RaceTime + checkpointTimes[numCheckpoints] + (GameplayData.CheckpointTime-GameplayData.RaceTime) + extraTime;
        else
            GameplayData.CheckpointTime = GameplayData.RaceTime + checkpointTimes[checkpointTimes.Count-1] + (GameplayData.CheckpointTime-GameplayData.RaceTime) + extraTime;
    }
    void addExtraTime(float time)
    {
        GameplayData.CheckpointTime += time;
    }
    /// <summary>
    /// Logs the finished level, snapshots meter totals for the next level's deltas, cancels a
    /// running TimeOut, then moves to the next checkpoint's deadline.
    /// </summary>
    void checkpointCrossingHandler(object sender, EventArgs e)
    {
        AlleTro.Bridge.logEventGoogleAnalytics("CheckPoint", "L" + (numCheckpoints+1),
            ((int)(GameplayData.ExplosionsMeters-checkpointExplosionsMeters)).ToString() + "_" +
            ((int)(GameplayData.TurboMeters-checkpointTurboMeters)).ToString() + "_" +
            ((int)(GameplayData.ComboMeters-checkpointComboMeters)).ToString() + "_" +
            highestCombo + "_" +
            ((int)(GameplayData.DistanceMeters-checkpointDistanceMeters)).ToString() + "_" +
            (GameplayData.IsTurboEnabled ? "1" : "0") + "_" +
            Mathf.Ceil(GameplayData.CheckpointTime-GameplayData.RaceTime < 0 ? 0 : GameplayData.CheckpointTime-GameplayData.RaceTime) +
            (Database.LoadFirstRaceDone() ? "" : "_ftue"));

        checkpointDistanceMeters = GameplayData.DistanceMeters;
        checkpointExplosionsMeters = GameplayData.ExplosionsMeters;
        checkpointComboMeters = GameplayData.ComboMeters;
        checkpointTurboMeters = GameplayData.TurboMeters;
        // Checked before updateCheckpoint extends the deadline, which could make it false;
        // crossing at RaceTime 62 with deadline 60 and next entry 30 yields deadline 90.
        if (raceTimeExeeded()) {
            GameplayData.GameplayState = State.Racing;
            EventManager.OnAbortRaceTimeOut();
        }
        updateCheckpoint(numCheckpoints+1, 0);
    }
    
    // Turbo
    void initTurbo(int turboMax, float turboSpeedInc, float turboDuration)
    {
        GameplayData.IsTurboEnabled = false;
        GameplayData.IsTurboEnding = false;
        GameplayData.TurboAmount = 0;
        GameplayData.TurboMax = turboMax;
        GameplayData.TurboSpeedInc = turboSpeedInc;
        GameplayData.TurboDuration = turboDuration;
        
        turboTime = 0;
    }
    /// <summary>
    /// Each pickup counts toward TurboMax; the one reaching it resets the count and raises
    /// EnableTurbo. Pickups after the deadline are ignored.
    /// </summary>
    void takeTurboHandler(object sender, TakeTurboEventArgs e)
    {
        if(!raceTimeExeeded()) {
            GameplayData.TurboAmount++;
            if(GameplayData.TurboAmount >= GameplayData.TurboMax) {
                GameplayData.TurboAmount = 0;
                EventManager.OnEnableTurbo();
            }
        }
    }
    /// <summary>
    /// The combo is cleared because addComboHandler refuses combos during turbo.
    /// </summary>
    void enableTurbo()
    {
        GameplayData.IsTurboEnabled = true;
        GameplayData.IsTurboEnding = false;
        turboTime = GameplayData.RaceTime;
        addTurboMeters(GameplayData.AddMetersTurbo);
        resetSlipStream();
    }
    void disableTurbo()
    {
        GameplayData.IsTurboEnabled = false;
        GameplayData.IsTurboEnding = false;
    }
    void updateTurbo()
    {
        if(GameplayData.IsTurboEnabled) {
            // IsTurboEnding marks the last three seconds: start 20 and duration 8 turn it on after
            // 25 and disable turbo after 28.
            if(GameplayData.RaceTime > turboTime + GameplayData.TurboDuration - 3.0f) {
                GameplayData.IsTurboEnding = true;
            }
            if(GameplayData.RaceTime > turboTime + GameplayData.TurboDuration) {
                EventManager.OnDisableTurbo();
            }
        }
    }
    void enableTurboHandler(object sender, EventArgs e)
    {
        enableTurbo();
    }
    void disableTurboHandler(object sender, EventArgs e)
    {
        disableTurbo();
    }
    
    // Immune
    void initImmune(float immuneDuration)
    {
        GameplayData.IsImmuneEnabled = false;
        GameplayData.ImmuneDuration = immuneDuration;
        immuneTime = 0;
    }
    void enableImmune()
    {
        // Immunity is refused once the deadline has passed.
        if(!raceTimeExeeded()) {
            GameplayData.IsImmuneEnabled = true;
            immuneTime = GameplayData.RaceTime;
        }
    }
    void disableImmune()
    {
        GameplayData.IsImmuneEnabled = false;
    }
    void updateImmune()
    {
        if(GameplayData.IsImmuneEnabled) {
            // Ends after ImmuneDuration race seconds or as soon as the deadline passes.
            if(GameplayData.RaceTime > (immuneTime + GameplayData.ImmuneDuration) || raceTimeExeeded()) {
                EventManager.OnDisableImmune();
            }
        }
    }
    void enableImmuneHandler(object sender, EventArgs e)
    {
        enableImmune();
    }
    void disableImmuneHandler(object sender, EventArgs e)
    {
        disableImmune();
    }

    // SlipStream
    void initSlipStream(float speedInc, float duration, float distSlipsteam, int maxCombos, float addTimeCombos, int numCombosAddTime)
    {
        // Also raises DisableSlipSteam, even at race start.
        resetComboAmount();
        GameplayData.ComboSpeedInc = speedInc;
        GameplayData.ComboDuration = duration;
        highestCombo = 0;
        GameplayData.DistSlipsteam = distSlipsteam;
        GameplayData.MaxCombos = maxCombos;
        GameplayData.AddTimeCombos = addTimeCombos;
        GameplayData.NumCombosAddTime = numCombosAddTime;
    }
    void resetSlipStream()
    {
        resetComboAmount();
    }
    void resetComboAmount()
    {
        GameplayData.ComboAmount = 0;
        EventManager.OnDisableSlipSteam();
    }
    /// <summary>
    /// Combos are refused during turbo and past the deadline.
    /// </summary>
    void addComboHandler(object sender, AddComboEventArgs e)
    {
        if(!GameplayData.IsTurboEnabled && !raceTimeExeeded()) {
            if(GameplayData.ComboAmount == 0) {
                EventManager.OnEnableSlipSteam();
            } else {
                EventManager.OnAddSlipSteam();
            }
            
            int addedCombos = e.Amount;
            // Clamped to MaxCombos: combo 4, amount 3, max 5 adds 1. At the max addedCombos
            // becomes 0, yet combo meters are still added below.
            if(GameplayData.ComboAmount + addedCombos >= GameplayData.MaxCombos) {
                addedCombos = GameplayData.MaxCombos - GameplayData.ComboAmount;
            }
            GameplayData.ComboAmount += addedCombos;
            if(GameplayData.ComboAmount > highestCombo) {
                highestCombo = GameplayData.ComboAmount;
            }
            // Refreshes the combo timeout.
            comboTime = GameplayData.RaceTime;
            
            addComboMeters(GameplayData.AddMetersCombo);
            // Bonus time only when exactly one combo was added and the new count is a multiple of
            // NumCombosAddTime: with 3, reaching 3 or 6 adds AddTimeCombos. NumCombosAddTime must
            // be nonzero when this is reached.
            if (addedCombos == 1 && GameplayData.ComboAmount % GameplayData.NumCombosAddTime == 0) {
                addExtraTime(GameplayData.AddTimeCombos);
                EventManager.OnAddTime(GameplayData.AddTimeCombos);
            }
        }
    }
    void updateSlipStream()
    {
        if(GameplayData.ComboAmount > 0) {
            // A combo lapses ComboDuration race seconds after the last one, or when the deadline
            // passes.
            if(GameplayData.RaceTime - comboTime > GameplayData.ComboDuration || raceTimeExeeded()) {
                resetComboAmount();
            }
        }
    }
    void playerHitHandler(object sender, PlayerHitEventArgs e)
    {
        // A hit drops the whole combo.
        resetComboAmount();
    }
    
    // Hit
    void initHit(float hitSpeedDec, float hitDuration)
    {
        GameplayData.HitSpeedDec = hitSpeedDec;
        GameplayData.HitDuration = hitDuration;
    }

    // Coins
    void takeCoinHandler(object sender, TakeCoinEventArgs e)
    {
        // Counts this race's coins only; the stored balance changes in endRaceHandler.
        GameplayData.Coins++;
    }
}
