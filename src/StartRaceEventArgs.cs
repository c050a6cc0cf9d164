/*
 * Bundles the settings for a race into one payload: the chosen player and its index, checkpoint
 * times, speeds, accelerations, turbo, combo and hit tuning, theme timing, meter and time bonuses,
 * and game-mode enums. The constructor copies each argument into a private field, and each
 * property only reads its field. Nothing can be reassigned after the event is raised. The one
 * exception is the checkpoint list, which is shared by reference, so its contents can still
 * change.
 */
using System.Collections.Generic;

public class StartRaceEventArgs:System.EventArgs
{
	private Player selectedPlayer;
	private int selectedPlayerInd;
	/// <summary>
	/// Holds the caller's list reference rather than a copy, so later edits by the caller show
	/// through CheckpointTimes.
	/// </summary>
	private List<float> checkpointTimes;
	/// <summary>
	/// These four acceleration fields sit near the top, but their constructor arguments come after
	/// the theme-change times. Follow the constructor signature, not this field order.
	/// </summary>
	private float accelPlayerFw;
	private float accelPlayerBw;
	private float accelOpponentFw;
	private float accelOpponentBw;
	private float speedPlayer;
	private float speedPlayerMax;
	private float speedTraffic;
	private float speedSlowTraffic;
	private float immuneDuration;
	/// <summary>
	/// turbosToEnable, selectedPlayerInd, numCombosAddTime and maxCombos are the four int settings.
	/// All other tuning values are floats, except the reference and enum fields.
	/// </summary>
	private int turbosToEnable;
	private float turboSpeedInc;
	private float turboDuration;
	private float comboSpeedInc;
	private float comboDuration;
	private float hitSpeedDec;
	private float hitDuration;
	private ThemeId themeIni;
	/// <summary>
	/// Stored exactly as given. The constructor never compares min with max, so whatever pair the
	/// caller passes reaches the handlers.
	/// </summary>
	private float themeChangeTimeMin;
	private float themeChangeTimeMax;
	private float metersFactor;
	private float addMetersTurbo;
	private float addTimeSaveMe;
	private float addTimeCombos;
	private int numCombosAddTime;
	private float addMetersExplosion;
	private float addMetersCombo;
	/// <summary>
	/// playersCategory is declared before gameDirection and gameStaticType, but the constructor
	/// takes it after both.
	/// </summary>
	private GameCategory playersCategory;
	private GameDirection gameDirection;
	private GameStaticType gameStaticType;
	/// <summary>
	/// The field is named shots, the constructor parameter is gameShots and the property is Shots.
	/// All three are the same value.
	/// </summary>
	private GameShots shots;
	private float distSlipsteam;
	private int maxCombos;

	/// <summary>
	/// Many neighbouring parameters are floats, so swapping two of them compiles without error and
	/// silently feeds the wrong value. For example, passing comboDuration where comboSpeedInc
	/// belongs would go unnoticed. Named arguments at the call site make the mapping explicit.
	/// Direction and static type also come before category here, unlike the field order.
	/// </summary>
	public StartRaceEventArgs(Player player, 
		int playerInd,
		List<float> times,
		float spPlayer, 
		float spPlayerMax, 
		float spTraffic, 
		float spSlowTraffic, 
		float immuneDuration, 
		int turbosToEnable,
		float turboSpeedInc, 
		float turboDuration, 
		float comboSpeedInc, 
		float comboDuration, 
		float hitSpeedDec, 
		float hitDuration, 
		ThemeId themeIni, 
		float themeChangeTimeMin, 
		float themeChangeTimeMax, 
		float accelPlayerFw,
		float accelPlayerBw, 
		float accelOpponentFw,
		float accelOpponentBw, 
		float metersFactor, 
		float addMetersTurbo,
		float addTimeSaveMe,
		float addTimeCombos,
		int numCombosAddTime,
		float addMetersExplosion,
		float addMetersCombo,
		GameDirection gameDirection,
		GameStaticType gameStaticType,
		GameCategory playersCategory,
		GameShots gameShots,
		float distSlipsteam,
		int maxCombos) {
		// The this. prefix is required because most parameters share their field's name. Without
		// it, a line such as immuneDuration = immuneDuration would assign the parameter to itself
		// and leave the field at its default.
		this.selectedPlayer = player;
		this.selectedPlayerInd = playerInd;
		this.checkpointTimes = times;
		// Parameters prefixed with sp map to the speed fields: spPlayer to speedPlayer,
		// spPlayerMax to speedPlayerMax, spTraffic to speedTraffic and spSlowTraffic to
		// speedSlowTraffic.
		this.speedPlayer = spPlayer;
		this.speedPlayerMax = spPlayerMax;
		this.speedTraffic = spTraffic;
		this.speedSlowTraffic = spSlowTraffic;
		this.immuneDuration = immuneDuration;
		this.turbosToEnable = turbosToEnable;
		this.turboSpeedInc = turboSpeedInc;
		this.turboDuration = turboDuration;
		this.comboSpeedInc = comboSpeedInc;
		this.comboDuration = comboDuration;
		this.hitSpeedDec = hitSpeedDec;
		this.hitDuration = hitDuration;
		this.themeIni = themeIni;
		this.themeChangeTimeMin = themeChangeTimeMin;
		this.themeChangeTimeMax = themeChangeTimeMax;
		this.accelPlayerFw = accelPlayerFw;
		this.accelPlayerBw = accelPlayerBw;
		this.accelOpponentFw = accelOpponentFw;
		this.accelOpponentBw = accelOpponentBw;
		this.metersFactor = metersFactor;
		this.addMetersTurbo = addMetersTurbo;
		this.addTimeSaveMe = addTimeSaveMe;
		this.addTimeCombos = addTimeCombos;
		this.numCombosAddTime = numCombosAddTime;
		this.addMetersExplosion = addMetersExplosion;
		this.addMetersCombo = addMetersCombo;
		this.playersCategory = playersCategory;
		this.gameDirection = gameDirection;
		this.gameStaticType = gameStaticType;
		this.shots = gameShots;
		this.distSlipsteam = distSlipsteam;
		this.maxCombos = maxCombos;
	}

	public Player SelectedPlayer
	{
		get { return this.selectedPlayer; }
	}


	public int SelectedPlayerInd
	{
		get { return this.selectedPlayerInd; }
	}
		
	/// <summary>
	/// Returns the live list, so any holder of this payload that adds or removes times changes it
	/// for every other holder too.
	/// </summary>
	public List<float> CheckpointTimes
	{
		get { return this.checkpointTimes; }
	}

	public float SpeedPlayer
	{
		get { return this.speedPlayer; }
	}

	public float SpeedPlayerMax
	{
		get { return this.speedPlayerMax; }
	}

	public float SpeedTraffic
	{
		get { return this.speedTraffic; }
	}

	public float SpeedSlowTraffic
	{
		get { return this.speedSlowTraffic; }
	}

	public float ImmuneDuration
	{
		get { return this.immuneDuration; }
	}

	public int TurbosToEnable
	{
		get { return this.turbosToEnable; }
	}

	public float TurboSpeedInc
	{
		get { return this.turboSpeedInc; }
	}

	public float TurboDuration
	{
		get { return this.turboDuration; }
	}

	public float ComboSpeedInc
	{
		get { return this.comboSpeedInc; }
	}

	public float ComboDuration
	{
		get { return this.comboDuration; }
	}

	public float HitSpeedDec
	{
		get { return this.hitSpeedDec; }
	}

	public float HitDuration
	{
		get { return this.hitDuration; }
	}

	public ThemeId ThemeIni
	{
		get { return this.themeIni; }
	}

	public float ThemeChangeTimeMin
	{
		get { return this.themeChangeTimeMin; }
	}

	public float ThemeChangeTimeMax
	{
		get { return this.themeChangeTimeMax; }
	}

	public float AccelPlayerFw
	{
		get { return this.accelPlayerFw; }
	}

	public float AccelPlayerBw
	{
		get { return this.accelPlayerBw; }
	}

	public float AccelOpponentFw
	{
		get { return this.accelOpponentFw; }
	}

	public float AccelOpponentBw
	{
		get { return this.accelOpponentBw; }
	}

	public float MetersFactor
	{
		get { return this.metersFactor; }
	}

	public float AddMetersTurbo
	{
		get { return this.addMetersTurbo; }
	}

	public float AddTimeSaveMe
	{
		get { return this.addTimeSaveMe; }
	}

	public float AddTimeCombos
	{
		get { return this.addTimeCombos; }
	}

	public int NumCombosAddTime
	{
		get { return this.numCombosAddTime; }
	}

	public float AddMetersExplosion
	{
		get { return this.addMetersExplosion; }
	}

	public float AddMetersCombo
	{
		get { return this.addMetersCombo; }
	}

	public GameCategory PlayersCategory
	{
		get { return this.playersCategory; }
	}

	public GameDirection GameDirection
	{
		get { return this.gameDirection; }
	}

	public GameStaticType GameStaticType
	{
		get { return this.gameStaticType; }
	}

	public GameShots Shots
	{
		get { return this.shots; }
	}

	public float DistSlipsteam
	{
		get { return this.distSlipsteam; }
	}

	public int MaxCombos
	{
		get { return this.maxCombos; }
	}
}
