/*
 * Holds game settings tuned in the Unity inspector and exposes them through a static Instance that
 * Awake assigns. Getters such as accelOpponentFw, speedTraffic and checkpointTimes pick between
 * tuned variants by reading the runtime mode fields gameDirection and gameShots. The nested
 * per-player data classes compute each upgraded value as a base value plus the player's upgraded
 * level count times a per-level delta from the global upgrade configs. They read those deltas
 * through CoreConfig.instance, so their getters need Awake to have run. Awake then loads each
 * player's saved upgrade counts from Database, keyed by the player's index in players.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CoreConfig: MonoBehaviour
{
	public enum UpgradeType
	{
		Speed,
		Combo,
		Turbo,
		Hit
	};

	/// <summary>
	/// These mode fields are hidden from the inspector and set at runtime; the direction and shots
	/// getters further down read them on every call, so a change takes effect on the next read.
	/// </summary>
	[HideInInspector]
	public GameDirection									gameDirection				= GameDirection.Forward;
	[HideInInspector]
	public GameStaticType 									gameStaticType;
	[HideInInspector]
	public GameRamps 										gameRamps;
	[HideInInspector]
	public GameEnvironment 									gameEnvironment 			= GameEnvironment.Land;
	[HideInInspector]
	public GameDaytime 										gameDaytime;
	[HideInInspector]
	public GameCategory 									playersCategory;
	[HideInInspector]
	public GameAnimation 									playersAnimation;
	[HideInInspector]
	public GameShots 										gameShots					= GameShots.Off;
	/// <summary>
	/// A player's position in this list is the index used for its saved Database keys, so
	/// reordering entries makes players pick up each other's saved unlocks and upgrade levels.
	/// </summary>
	public List<PlayerData>									players;

	#region CHECKPOINTS
	[Header("CHECKPOINTS"), Space(10)]
	public List<float>										checkpointTimes_ShotsOn;
	public List<float>										checkpointTimes_ShotsOff;
	#endregion

	#region UPGRADES
	[Space(10), Header("UPGRADES")]

	public UpgradeSpeedGlobalConfig 						speedUpgrade;
	public UpgradeGlobalConfig 								turboUpgrade;
	public UpgradeGlobalConfig 								comboUpgrade;
	public UpgradeGlobalConfig 								hitUpgrade;

	[Serializable]
	public class UpgradeSpeedGlobalConfig
	{
		public float										levelDeltaSpeed				= 0.0f;		// Delta speed by upgrade level
		public float										levelDeltaSpeedMax			= 0.0f;		// Delta max speed by upgrade level
	}

	[Serializable]
	public class UpgradeGlobalConfig
	{
		public float										levelDeltaSpeed				= 0.0f;		// Delta speed by upgrade level
		public float										levelDeltaDuration			= 0.0f;		// Delta duration by upgrade level
	}

	/// <summary>
	/// Describes one upgrade track for one player: startLevel is where the track begins, and the
	/// levels reachable above it are capped both by upgradeableLevels and by totalLevels.
	/// </summary>
	[Serializable]
	public class UpgradePlayerConfig
	{
		public int											startLevel;								// Start point (level) where the upgrade function apply
		public int											totalLevels					= 10;		// Total levels for the set
		/// <summary>
		/// Private without SerializeField, so Unity does not serialize it and it starts at 0;
		/// initPlayersUpgrade fills it from saved data during Awake.
		/// </summary>
		private int											upgradedLevels				= 0;
		public int											upgradeableLevels;						// Number of upgradeable levels to start Level

		public int StartLevel {
			get {
				return startLevel;
			}
		}

		public int MaxUpgradeableLevel {
			get {
				// Clamps startLevel plus upgradeableLevels to totalLevels: startLevel 3,
				// upgradeableLevels 9 and totalLevels 10 give 12, which exceeds 10, so the result
				// is 10.
				return (startLevel + upgradeableLevels) <= totalLevels ? (startLevel + upgradeableLevels) : totalLevels;
			}
		}

		public int CurrentLevel {
			get {
				// Applies the same clamp to upgraded progress: startLevel 3 with 5 upgraded levels
				// and a maximum of 6 gives 6. The Upgraded getters in the data classes multiply
				// UpgradededLevels itself, not this clamped level.
				return (startLevel + UpgradededLevels) <= MaxUpgradeableLevel ? (startLevel + UpgradededLevels) : MaxUpgradeableLevel;
			}
		}

		public int UpgradededLevels {
			// Stores the value as given, including negatives or counts beyond the cap; only
			// CurrentLevel clamps.
			set {
				upgradedLevels = value;
			}
			get {
				return upgradedLevels;
			}
		}
	}
	#endregion
	#region THEMES
	[Space(10), Header("THEMES (future feature)")]

	public ThemeId											themeIni;
	#endregion
	#region ACCELERATION
	[Header("ACCELERATION"), Space(10)]

	public float											accelPlayerFw				= 20f;
	public float											accelPlayerBw				= -50f;

	[Space(10)]

	public float											accelOpponentFw_GameDirectionFW	= 20f;
	public float											accelOpponentBw_GameDirectionFW	= -40f;
	public float											accelOpponentFw_GameDirectionBW	= -7f;
	public float											accelOpponentBw_GameDirectionBW	= -150f;
	#endregion
	#region TRAFFIC
	[Space(10), Header("TRAFFIC")]

	public float											speedTraffic_GameDirectionFW = 15.0f;
	public float											speedSlowTraffic_GameDirectionFW = 5.0f;
	public float											speedTraffic_GameDirectionBW = 7.0f;
	public float											speedSlowTraffic_GameDirectionBW = 1.0f;
	#endregion
	#region TURBO
	[Space(10), Header("TURBO")]

	public int												turbosToEnable = 3;
	#endregion
	#region IMMUNE
	[Space(10), Header("IMMUNE")]

	public float											immuneDuration = 6.0f;							// Times in immune mode
	#endregion
	#region CAR TRAFFIC
	public float											themeChangeTimeMin	= 20.0f;
	public float											themeChangeTimeMax = 30.0f;
	#endregion
	#region EXTRA METERS
	#region METERS EXTRA
	[Space(10), Header("EXTRA METERS")]

	public float											metersFactor = 15.0f;						// Factor meters/speed
	public float											addMetersTurbo = 100.0f;					// Extra meters for a turbo

	public float											addMetersExplosion = 10.0f;					// Extra meters for a explotion

	public float											addMetersCombo = 10.0f;						// Extra meters for a combo
	#endregion
	#region TIMES EXTRA
	[Space(10), Header("EXTRA TIME")]

	public float											addTimeSaveMe = 10.0f;						// Add time to the time line when a save actions are made

	public float											addTimeCombos = 2.0f;						// Add time to the time line when a new X combos are made
	public int												numCombosAddTime = 5;						// New X combos to add X times
	#endregion
	#region SLIP STEAM
	[Space(10), Header("SLIP STEAM")]

	public int												maxCombos = 20;								// Max combos (SLIP1 || SLIP2 || SLIP3)
	public float											distSlipsteam_GameDirectionFW = 10.0f;		// COMBO, distance to the rival to be inside
	public float											distSlipsteam_GameDirectionBW = 15.0f;		// COMBO, distance to the rival to be inside
	#endregion
	#endregion

	/// <summary>
	/// Null until Awake runs; if several CoreConfig objects wake, the last one assigned wins.
	/// </summary>
	private static CoreConfig instance = null;
	public static CoreConfig Instance
	{ 
		get{return instance;} 
	}

	/// <summary>
	/// Any gameShots value other than On falls through to the shots-off list.
	/// </summary>
	public List<float> checkpointTimes {
		get{ 
			if(gameShots == GameShots.On) return checkpointTimes_ShotsOn;
			if(gameShots == GameShots.Off) return checkpointTimes_ShotsOff;
			// default
			return checkpointTimes_ShotsOff;
		}
	}

	/// <summary>
	/// Returns 0 for any direction other than Forward or Backward, including Static, so callers get
	/// an acceleration of 0 in Static mode.
	/// </summary>
	public float accelOpponentFw {
		get { 
			if(this.gameDirection == GameDirection.Forward) return accelOpponentFw_GameDirectionFW;
			if(this.gameDirection == GameDirection.Backward) return accelOpponentFw_GameDirectionBW;
			return 0.0f;
		}
	}

	public float accelOpponentBw {
		get { 
			if(this.gameDirection == GameDirection.Forward) return accelOpponentBw_GameDirectionFW;
			if(this.gameDirection == GameDirection.Backward) return accelOpponentBw_GameDirectionBW;
			return 0.0f;
		}
	}

	public float speedTraffic {
		get { 
			if(this.gameDirection == GameDirection.Forward) return speedTraffic_GameDirectionFW;
			if(this.gameDirection == GameDirection.Backward) return speedTraffic_GameDirectionBW;
			return 0.0f;
		}
	}

	public float speedSlowTraffic {
		get { 
			if(this.gameDirection == GameDirection.Forward) return speedSlowTraffic_GameDirectionFW;
			if(this.gameDirection == GameDirection.Backward) return speedSlowTraffic_GameDirectionBW;
			return 0.0f;
		}
	}

	/// <summary>
	/// Unlike the other direction getters, an unmatched direction such as Static falls back to the
	/// forward distance instead of 0.
	/// </summary>
	public float distSlipsteam {
		get { 
			if(this.gameDirection == GameDirection.Forward)
				return this.distSlipsteam_GameDirectionFW;
			if(this.gameDirection == GameDirection.Backward) 
				return this.distSlipsteam_GameDirectionBW;
			return this.distSlipsteam_GameDirectionFW;
		}
	}

	[Serializable]
	public class SpeedData
	{
		public UpgradePlayerConfig									upgrade;

		public float												speedPlayer_GameDirectionFW	= 50.0f; 		// Velocidad del jugador en el modo FORWARD
		public float												speedPlayer_GameDirectionBW	= 50.0f;		// Velocidad del jugador en el modo BACKWARD
		public float												speedPlayer_GameDirectionST	= 50.0f;		// Velocidad del jugador en el modo STATIC
		public float												speedPlayer_GameShots		= 50.0f;		// Velocidad del jugador en el modo SHOTS
		public float												speedPlayerMax				= 100.0f;		// Velocidad máxima que puede alcanzar el jugador en Metros/seg
		
		public float 												SpeedPlayerUpgraded
		{ 
			get
			{ 
				// Shots mode is checked first and overrides the direction; otherwise the base
				// speed for Forward, Backward or Static is used. With base 50, three upgraded
				// levels and levelDeltaSpeed 2 the result is 50 + 3 × 2 = 56.
				if(CoreConfig.instance.gameShots == GameShots.On) 
					return speedPlayer_GameShots + upgrade.UpgradededLevels * CoreConfig.instance.speedUpgrade.levelDeltaSpeed;
				
				if(CoreConfig.instance.gameDirection == GameDirection.Forward) 
					return speedPlayer_GameDirectionFW + upgrade.UpgradededLevels * CoreConfig.instance.speedUpgrade.levelDeltaSpeed;

				if(CoreConfig.instance.gameDirection == GameDirection.Backward) 
					return speedPlayer_GameDirectionBW + upgrade.UpgradededLevels * CoreConfig.instance.speedUpgrade.levelDeltaSpeed;

				if(CoreConfig.instance.gameDirection == GameDirection.Static) 
					return speedPlayer_GameDirectionST + upgrade.UpgradededLevels * CoreConfig.instance.speedUpgrade.levelDeltaSpeed;
				
				// Reached only for a direction that matches none of the three checks.
				return 0.0f;
			}
		}

		public float 												SpeedPlayerMaxUpgraded
		{ 
			get
			{ 
				// Independent of mode: speedPlayerMax 100 with three levels and levelDeltaSpeedMax
				// 5 gives 115.
				return speedPlayerMax + upgrade.UpgradededLevels * CoreConfig.instance.speedUpgrade.levelDeltaSpeedMax;
			}
		}
	}

	[Serializable]
	public class TurboData
	{
		public UpgradePlayerConfig									upgrade;

		public float											turboSpeedInc				= 40.0f;		// Incremento de velocidad para TURBO
		public float											turboDuration				= 10.0f;		// Duración del TURBO

		public float											TurboSpeedIncUpgraded
		{ 
			get
			{ 
				// Turbo values scale linearly with levels: turboSpeedInc 40 with two levels and a
				// delta of 5 gives 50, and the duration grows the same way using
				// levelDeltaDuration.
				return turboSpeedInc + upgrade.UpgradededLevels * CoreConfig.instance.turboUpgrade.levelDeltaSpeed;
			}
		}
		
		public float											TurboDurationUpgraded
		{ 
			get
			{ 
				return turboDuration + upgrade.UpgradededLevels * CoreConfig.instance.turboUpgrade.levelDeltaDuration;
			}
		}
	}

	[Serializable]
	public class ComboData
	{
		public UpgradePlayerConfig									upgrade;

		public float											comboSpeedInc				= 4.0f;			// Incremento de velocidad para COMBO
		public float											comboDuration				= 2.0f;			// Duración del COMBO

		public float											ComboSpeedIncUpgraded
		{ 
			get
			{ 
				// The same linear rule with the combo deltas: comboSpeedInc 4, two levels and a
				// delta of 1 give 6.
				return comboSpeedInc + upgrade.UpgradededLevels * CoreConfig.instance.comboUpgrade.levelDeltaSpeed;
			}
		}
		
		public float											ComboDurationUpgraded
		{ 
			get
			{ 
				return comboDuration + upgrade.UpgradededLevels * CoreConfig.instance.comboUpgrade.levelDeltaDuration;
			}
		}
	}

	[Serializable]
	public class HitData
	{
		public UpgradePlayerConfig									upgrade;

		public float											hitSpeedDec					= -10.0f;	// Decremento de velocidad para HIT
		public float											hitDuration					= 0.5f;		// Duración del HIT

		public float											HitSpeedDecUpgraded
		{ 
			get
			{ 
				// hitSpeedDec is negative, so a positive delta shrinks the penalty: -10 + 3 × 2
				// gives -4, and a large enough level count makes the result positive.
				return hitSpeedDec + upgrade.UpgradededLevels * CoreConfig.instance.hitUpgrade.levelDeltaSpeed;
			}
		}
		
		public float											HitDurationUpgraded
		{ 
			get
			{ 
				return hitDuration + upgrade.UpgradededLevels * CoreConfig.instance.hitUpgrade.levelDeltaDuration;
			}
		}
	}

	[Serializable]
	public class PlayerData
	{
		#region SCENE DATA
		public GameObject											playerSelection;
		public GameObject											playerGameplay;

		public Vector3												iniSelectionPositionLand 		= new Vector3(0.0f, -10000.0f, -16.0f);
		public Vector3												iniSelectionPositionAir 		= new Vector3(0.0f, -10000.0f, -16.0f);
		public Vector3												iniGameplayPosition		 		= new Vector3(0.0f, 0.0f, -16.0f);

		public Vector3 												iniSelectionPosition
		{ 
			get
			{ 
				// Any environment other than Land uses the Air position.
				if(CoreConfig.Instance.gameEnvironment == GameEnvironment.Land) return iniSelectionPositionLand;
				else return iniSelectionPositionAir;
			}
		}
		#endregion

		#region PLAYER UPGRADES

		public SpeedData											speed;
		public TurboData											turbo;
		public ComboData											combo;
		public HitData												hit;

		#endregion

		#region PRIVATE DATA
		/// <summary>
		/// Runtime link to the scene Player, set from outside through the Player property; because
		/// it is private, Unity does not serialize it.
		/// </summary>
		private Player												player					= null;

		public Player 												Player
		{ 
			get{ return player;}
			set{ player = value;}
		}
		#endregion
	}
	
	void Awake()
	{
		// Assigned before the upgrades are loaded, because the nested data getters read
		// CoreConfig.instance and throw NullReferenceException while it is null. Unity does not
		// order Awake across scripts by default, so other scripts' Awake may run before this one.
		instance = this;

		initPlayersUpgrade();
	}

	void initPlayersUpgrade()
	{
		// Index i reads the keys Database stores for player i, and a player with nothing saved
		// gets 0 levels. Each entry's speed, turbo, combo and hit objects must be non-null, or the
		// loop throws.
		for(int index = 0; index < players.Count; index++) {
			players[index].speed.upgrade.UpgradededLevels = Database.LoadSpeedUpgradedLevels(index); 
			players[index].turbo.upgrade.UpgradededLevels = Database.LoadTurboUpgradedLevels(index); 
			players[index].combo.upgrade.UpgradededLevels = Database.LoadComboUpgradedLevels(index); 
			players[index].hit.upgrade.UpgradededLevels = Database.LoadHitUpgradedLevels(index); 
		}
	}
}
