/*
 * Static fields holding the race in progress: settings copied at race start, the current state,
 * timers, score totals and power-up flags. Every reader shares one copy, and values stay from one
 * race to the next until startRaceHandler overwrites them.
 */
using UnityEngine;

public sealed class GameplayData {

    // Initialised when start race
    public static GameCategory PlayersCategory;
    public static GameDirection GameDirection;
    public static GameStaticType GameStaticType;
    public static GameShots Shots;

    // Initialised when pull happens or by debug
    public static Player Player;
    public static int PlayerInd;
    
    /// <summary>
    /// Starts Offgame so Gameplay.Update does nothing before the first race.
    /// </summary>
    public static Gameplay.State GameplayState = Gameplay.State.Offgame;
    public static bool Offgame {
        get {
            return GameplayState == Gameplay.State.Offgame;
        }
    }
    /// <summary>
    /// True for every state but Offgame, including Pause, Dead and DeadEnd.
    /// </summary>
    public static bool Playing {
        get {
            return GameplayState != Gameplay.State.Offgame;
        }
    }
    public static bool Pause {
        get {
            return GameplayState == Gameplay.State.Pause;
        }
    }
    public static bool Dead {
        get {
            return GameplayState == Gameplay.State.Dead;
        }
    }
    public static Tutorial.TutorialStep TutorialStep = Tutorial.TutorialStep.None;

    // Coins
    public static int Coins;

    // Metres
    public static float TotalMeters;
    /// <summary>
    /// Each of these parts is added to TotalMeters at the same time it grows, so TotalMeters equals
    /// their sum.
    /// </summary>
    public static float DistanceMeters;
    public static float ExplosionsMeters;
    public static float ComboMeters;
    public static float TurboMeters;

    // RaceTime
    public static float RaceTime;
    public static float TutorialTime;

    // Turbo
    public static int TurboAmount;
    public static int TurboMax;

    // Immune
    public static bool IsImmuneEnabled;
    public static float ImmuneDuration;
    
    // Turbo
    public static bool IsTurboEnabled;
    public static bool IsTurboEnding;
    public static float TurboSpeedInc;
    public static float TurboDuration;
    
    // CheckPoint
    public static float CheckpointTime;
    public static float CheckpointIni;
    /// <summary>
    /// CheckpointEnd is read as a z position; Gameplay logs its distance from the player.
    /// </summary>
    public static float CheckpointEnd;

    // Fight
    public static float AccelPlayerFw;
    public static float AccelPlayerBw;
    public static float AccelOpponentFw;
    public static float AccelOpponentBw;

    // Speed
    public static float SpeedNormalPlayer;
    public static float SpeedMaxPlayer;
    public static float SpeedIniTraffic;
    public static float SpeedIniSlowTraffic;

    // Slipstream
    public static int ComboAmount;
    public static float ComboSpeedInc;
    public static float ComboDuration;

    // Hit
    public static float HitSpeedDec;
    public static float HitDuration;

    // Theme
    public static ThemeId ThemeIni;
    public static float ThemeChangeTimeMin;
    public static float ThemeChangeTimeMax;

    // Meters
    public static float AddMetersTurbo;
    /// <summary>
    /// AddTimeSaveMe and AddTimeCombos are seconds added to CheckpointTime, not meters.
    /// </summary>
    public static float AddTimeSaveMe;
    public static float AddTimeCombos;
    public static int NumCombosAddTime;
    /// <summary>
    /// Number of SaveMe uses this race, reset at race start.
    /// </summary>
    public static int SaveMeCount;
    public static float AddMetersExplosion;
    public static float AddMetersCombo;
    
    // Tutorial
    public static bool TutorialActive;

    // Dead
    public static float DeadCounter;

    // Slipstream
    public static float DistSlipsteam;
    public static int MaxCombos;
}
