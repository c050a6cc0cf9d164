/*
 * Serves as a global publish-subscribe hub for the game. Each kind of event is a static event with
 * its own delegate type and a static raiser method, so publishers and listeners never hold
 * references to each other. Every raiser first checks for subscribers and does nothing when there
 * are none. Otherwise it builds its argument object and invokes the event with a null sender. Most
 * raisers are fire-and-forget, but four (next lane, free pool object, spawn free object, free
 * block) return the argument instance the handlers received, so state handlers set on it reaches
 * the caller. The three argument classes at the end carry values fixed in their constructors and
 * expose them through getter-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;

/// <summary>
/// All members are static, so subscriptions survive scene loads and each subscriber's target stays
/// referenced until its handler is removed with -=. A component that subscribes when enabled should
/// unsubscribe when disabled or destroyed, or it keeps being called.
/// </summary>
public sealed class EventManager
{

	/// <summary>
	/// Each event declares its own delegate type with the (object sender, args) shape of
	/// EventHandler. They are distinct types, so subscribers attach with a method group or lambda
	/// whose parameters match, not by assigning a delegate of another type.
	/// </summary>
	public delegate void ClickToPlayEventHandler (object sender, System.EventArgs e);

	public static event ClickToPlayEventHandler ClickToPlay;

	/// <summary>
	/// Raisers pass null as sender, so handlers cannot use sender to learn who raised the event.
	/// Handlers run synchronously on the caller's thread in subscription order, and an exception
	/// thrown by one skips the rest and propagates out of this call.
	/// </summary>
	public static void OnClickToPlay ()
	{
		// Skips invocation when nobody has subscribed, since invoking a null event field would
		// throw NullReferenceException.
		if (ClickToPlay != null) {
			ClickToPlay (null, System.EventArgs.Empty);
		}
	}

	public delegate void CheckpointCrossingEventHandler (object sender, System.EventArgs e);

	public static event CheckpointCrossingEventHandler CheckpointCrossing;

	/// <summary>
	/// Like every parameterless raiser here, this passes the single shared EventArgs.Empty
	/// instance, so handlers learn only that the event fired.
	/// </summary>
	public static void OnCheckpointCrossing ()
	{
		if (CheckpointCrossing != null) {
			CheckpointCrossing (null, System.EventArgs.Empty);
		}
	}

	public delegate void EnableImmuneEventHandler (object sender, System.EventArgs e);

	public static event EnableImmuneEventHandler EnableImmune;

	/// <summary>
	/// The enable and disable events are independent and this class stores no flag between them, so
	/// raising DisableImmune without a prior EnableImmune still reaches every DisableImmune
	/// handler. The turbo and slipstream events below follow the same rule.
	/// </summary>
	public static void OnEnableImmune ()
	{
		if (EnableImmune != null) {
			EnableImmune (null, System.EventArgs.Empty);
		}
	}

	public delegate void DisableImmuneEventHandler (object sender, System.EventArgs e);

	public static event DisableImmuneEventHandler DisableImmune;

	public static void OnDisableImmune ()
	{
		if (DisableImmune != null) {
			DisableImmune (null, System.EventArgs.Empty);
		}
	}

	public delegate void EnableTurboEventHandler (object sender, System.EventArgs e);

	public static event EnableTurboEventHandler EnableTurbo;

	public static void OnEnableTurbo ()
	{
		if (EnableTurbo != null) {
			EnableTurbo (null, System.EventArgs.Empty);
		}
	}

	public delegate void DisableTurboEventHandler (object sender, System.EventArgs e);

	public static event DisableTurboEventHandler DisableTurbo;

	public static void OnDisableTurbo ()
	{
		if (DisableTurbo != null) {
			DisableTurbo (null, System.EventArgs.Empty);
		}
	}

	public delegate void TakeTurboEventHandler (object sender, TakeTurboEventArgs e);

	public static event TakeTurboEventHandler TakeTurbo;

	/// <summary>
	/// The argument object is allocated only when at least one handler is attached, so raising an
	/// event nobody listens to costs no allocation. The same instance goes to every handler.
	/// </summary>
	public static void OnTakeTurbo (GameObject turboObj)
	{
		if (TakeTurbo != null) {
			TakeTurbo (null, new TakeTurboEventArgs (turboObj));
		}
	}

	public delegate void TakeCoinEventHandler (object sender, TakeCoinEventArgs e);

	public static event TakeCoinEventHandler TakeCoin;

	/// <summary>
	/// coinObj is forwarded as the same GameObject reference, not cloned, so a handler that
	/// destroys or deactivates it acts on the caller's object.
	/// </summary>
	public static void OnTakeCoin (GameObject coinObj)
	{
		if (TakeCoin != null) {
			TakeCoin (null, new TakeCoinEventArgs (coinObj));
		}
	}

	public delegate void PlayerFallEventHandler (object sender, System.EventArgs e);

	public static event PlayerFallEventHandler PlayerFall;

	public static void OnPlayerFall ()
	{
		if (PlayerFall != null) {
			PlayerFall (null, System.EventArgs.Empty);
		}
	}

	public delegate void EnableSlipSteamEventHandler (object sender, System.EventArgs e);

	public static event EnableSlipSteamEventHandler EnableSlipSteam;

	/// <summary>
	/// EnableSlipSteam, AddSlipSteam and DisableSlipSteam are three separate events; the order in
	/// which they are raised is entirely up to the callers.
	/// </summary>
	public static void OnEnableSlipSteam ()
	{
		if (EnableSlipSteam != null) {
			EnableSlipSteam (null, System.EventArgs.Empty);
		}
	}

	public delegate void AddSlipSteamEventHandler (object sender, System.EventArgs e);

	public static event AddSlipSteamEventHandler AddSlipSteam;

	public static void OnAddSlipSteam ()
	{
		if (AddSlipSteam != null) {
			AddSlipSteam (null, System.EventArgs.Empty);
		}
	}

	public delegate void DisableSlipSteamEventHandler (object sender, System.EventArgs e);

	public static event DisableSlipSteamEventHandler DisableSlipSteam;

	public static void OnDisableSlipSteam ()
	{
		if (DisableSlipSteam != null) {
			DisableSlipSteam (null, System.EventArgs.Empty);
		}
	}

	public delegate void AddComboEventHandler (object sender, AddComboEventArgs e);

	public static event AddComboEventHandler AddCombo;

	/// <summary>
	/// With no argument, amount defaults to 1, so OnAddCombo() builds AddComboEventArgs(1), while
	/// OnAddCombo(3) builds AddComboEventArgs(3).
	/// </summary>
	public static void OnAddCombo (int amount = 1)
	{
		if (AddCombo != null) {
			AddCombo (null, new AddComboEventArgs (amount));
		}
	}

	public delegate void PlayerHitEventHandler (object sender, PlayerHitEventArgs e);

	public static event PlayerHitEventHandler PlayerHit;

	/// <summary>
	/// The two flags, the contact point and the transform are forwarded unchanged in the order the
	/// args constructor takes them; nothing here checks that they agree with each other.
	/// </summary>
	public static void OnPlayerHit (bool frontHit, bool leftHit, Vector3 contactPoint, Transform myTransform)
	{
		if (PlayerHit != null) {
			PlayerHit (null, new PlayerHitEventArgs (frontHit, leftHit, contactPoint, myTransform));
		}
	}

	public delegate void PlayerHitEndedEventHandler (object sender, System.EventArgs e);

	public static event PlayerHitEndedEventHandler PlayerHitEnded;

	/// <summary>
	/// PlayerHitEnded carries no data, so a listener that needs the hit details must keep them from
	/// the earlier PlayerHit event.
	/// </summary>
	public static void OnPlayerHitEnded ()
	{
		if (PlayerHitEnded != null) {
			PlayerHitEnded (null, System.EventArgs.Empty);
		}
	}

	public delegate void OpponentHitEventHandler (object sender, OpponentHitEventArgs e);

	public static event OpponentHitEventHandler OpponentHit;

	public static void OnOpponentHit (bool backHit, Vector3 contactPoint, Transform myTransform)
	{
		if (OpponentHit != null) {
			OpponentHit (null, new OpponentHitEventArgs (backHit, contactPoint, myTransform));
		}
	}

	public delegate void OpponentExplosionEventHandler (object sender, OpponentExplosionEventArgs e);

	public static event OpponentExplosionEventHandler OpponentExplosion;

	/// <summary>
	/// The parameter order is transform first, then flag, while OnOpponentHit takes its flag first;
	/// each passes its arguments to its own args constructor in its own order.
	/// </summary>
	public static void OnOpponentExplosion (Transform myTransform, bool otherIsPlayer)
	{
		if (OpponentExplosion != null) {
			OpponentExplosion (null, new OpponentExplosionEventArgs (myTransform, otherIsPlayer));
		}
	}

	public delegate void EndScoreCountingEventHandler (object sender, System.EventArgs e);

	public static event EndScoreCountingEventHandler EndScoreCounting;

	public static void OnEndScoreCounting ()
	{
		if (EndScoreCounting != null) {
			EndScoreCounting (null, System.EventArgs.Empty);
		}
	}

	/// <summary>
	/// The three meter events each wrap addScore in their own args type, so a listener attached to
	/// one never hears the other two.
	/// </summary>
	public delegate void AddExplosionMetersEventHandler (object sender, AddExplosionMetersEventArgs e);

	public static event AddExplosionMetersEventHandler AddExplosionMeters;

	public static void OnAddExplosionMeters (float addScore)
	{
		if (AddExplosionMeters != null) {
			AddExplosionMeters (null, new AddExplosionMetersEventArgs (addScore));
		}
	}

	public delegate void AddComboMetersEventHandler (object sender, AddComboMetersEventArgs e);

	public static event AddComboMetersEventHandler AddComboMeters;
	
	public static void OnAddComboMeters (float addScore)
	{
		if (AddComboMeters != null) {
			AddComboMeters (null, new AddComboMetersEventArgs (addScore));
		}
	}
	
	public delegate void AddTurboMetersEventHandler (object sender, AddTurboMetersEventArgs e);
	
	public static event AddTurboMetersEventHandler AddTurboMeters;
	
	public static void OnAddTurboMeters (float addScore)
	{
		if (AddTurboMeters != null) {
			AddTurboMeters (null, new AddTurboMetersEventArgs (addScore));
		}
	}
	
	public delegate void AddTimeEventHandler (object sender, AddTimeEventArgs e);

	public static event AddTimeEventHandler AddTime;

	/// <summary>
	/// addTime is passed on as given; a zero or negative value is not rejected here.
	/// </summary>
	public static void OnAddTime (float addTime)
	{
		if (AddTime != null) {
			AddTime (null, new AddTimeEventArgs (addTime));
		}
	}

	public delegate void GetItemSlipSteamEventHandler (object sender, GetItemSlipSteamEventArgs e);

	public static event GetItemSlipSteamEventHandler GetItemSlipSteam;

	/// <summary>
	/// enemyID is stored by GetItemSlipSteamEventArgs below and read back through its EnemyID
	/// property.
	/// </summary>
	public static void OnGetItemSlipSteam (int enemyID)
	{
		if (GetItemSlipSteam != null) {
			GetItemSlipSteam (null, new GetItemSlipSteamEventArgs (enemyID));
		}
	}

	public delegate void OpponentShotEventHandler (object sender, OpponentShotEventArgs e);

	public static event OpponentShotEventHandler OpponentShot;

	/// <summary>
	/// particleParent is forwarded as is; this method does not check it for null.
	/// </summary>
	public static void OnOpponentShot (Transform particleParent)
	{
		if (OpponentShot != null) {
			OpponentShot (null, new OpponentShotEventArgs (particleParent));
		}
	}

	public delegate void ShotHitPlayerEventHandler (object sender, ShotHitPlayerEventArgs e);

	public static event ShotHitPlayerEventHandler ShotHitPlayer;

	public static void OnShotHitPlayer (GameObject shotGO)
	{
		if (ShotHitPlayer != null) {
			ShotHitPlayer (null, new ShotHitPlayerEventArgs (shotGO));
		}
	}

	public delegate void JumpRampEventHandler (object sender, System.EventArgs e);

	public static event JumpRampEventHandler JumpRamp;

	public static void OnJumpRamp ()
	{
		if (JumpRamp != null) {
			JumpRamp (null, System.EventArgs.Empty);
		}
	}

	public delegate void CameraShakeEventHandler (object sender, System.EventArgs e);

	public static event CameraShakeEventHandler CameraShake;

	public static void OnCameraShake ()
	{
		if (CameraShake != null) {
			CameraShake (null, System.EventArgs.Empty);
		}
	}

	public delegate void RampStartEventHandler (object sender, System.EventArgs e);

	public static event RampStartEventHandler RampStart;

	/// <summary>
	/// The ramp and jump start/end events are independent; nothing here ensures that an end follows
	/// its start or that starts do not repeat.
	/// </summary>
	public static void OnRampStart (){
		if (RampStart != null) {
			RampStart (null, System.EventArgs.Empty);
		}
	}

	public delegate void RampEndEventHandler (object sender, System.EventArgs e);
	
	public static event RampEndEventHandler RampEnd;
	
	public static void OnRampEnd (){
		if (RampEnd != null) {
			RampEnd (null, System.EventArgs.Empty);
		}
	}

	public delegate void JumpStartEventHandler (object sender, System.EventArgs e);
	
	public static event JumpStartEventHandler JumpStart;
	
	public static void OnJumpStart (){
		if (JumpStart != null) {
			JumpStart (null, System.EventArgs.Empty);
		}
	}
	
	public delegate void JumpEndEventHandler (object sender, System.EventArgs e);
	
	public static event JumpEndEventHandler JumpEnd;
	
	public static void OnJumpEnd (){
		if (JumpEnd != null) {
			JumpEnd (null, System.EventArgs.Empty);
		}
	}

	#region Tutorial

	public delegate void StartTutorialEventHandler (object sender, System.EventArgs e);

	public static event StartTutorialEventHandler StartTutorial;

	/// <summary>
	/// Tutorial start and end are separate events, and nothing here prevents step or state events
	/// from being raised outside a StartTutorial/EndTutorial span.
	/// </summary>
	public static void OnStartTutorial ()
	{
		if (StartTutorial != null) {
			StartTutorial (null, System.EventArgs.Empty);
		}
	}

	public delegate void EndTutorialEventHandler (object sender, System.EventArgs e);

	public static event EndTutorialEventHandler EndTutorial;

	public static void OnEndTutorial ()
	{
		if (EndTutorial != null) {
			EndTutorial (null, System.EventArgs.Empty);
		}
	}

	public delegate void TutorialCowntDownEventHandler (object sender, TutorialCowntDownEventArgs e);

	public static event TutorialCowntDownEventHandler TutorialCowntDown;

	/// <summary>
	/// cowntDown is forwarded unchanged as a float, with no clamping or rounding.
	/// </summary>
	public static void OnTutorialCowntDown (float cowntDown)
	{
		if (TutorialCowntDown != null) {
			TutorialCowntDown (null, new TutorialCowntDownEventArgs (cowntDown));
		}
	}

	public delegate void StartTutorialStepEventHandler (object sender, StartTutorialStepEventArgs e);

	public static event StartTutorialStepEventHandler StartTutorialStep;

	/// <summary>
	/// step is a value of the type nested in Tutorial and is wrapped as given.
	/// </summary>
	public static void OnStartTutorialStep (Tutorial.TutorialStep step)
	{
		if (StartTutorialStep != null) {
			StartTutorialStep (null, new StartTutorialStepEventArgs (step));
		}
	}

	public delegate void StartTutorialStateEventHandler (object sender, StartTutorialStateEventArgs e);

	public static event StartTutorialStateEventHandler StartTutorialState;

	public static void OnStartTutorialState (Tutorial.TutorialState state)
	{
		if (StartTutorialState != null) {
			StartTutorialState (null, new StartTutorialStateEventArgs (state));
		}
	}

	#endregion

	public delegate void PlayerChangeLaneEventHandler (object sender, PlayerChangeLaneEventArgs e);

	public static event PlayerChangeLaneEventHandler PlayerChangeLane;

	/// <summary>
	/// PlayerChangeLane and OpponentRandomChangeLane carry the same kind of Lane payload but are
	/// distinct events, so a player-lane listener never hears opponent changes.
	/// </summary>
	public static void OnPlayerChangeLane (Lane newLane)
	{
		if (PlayerChangeLane != null) {
			PlayerChangeLane (null, new PlayerChangeLaneEventArgs (newLane));
		}
	}

	public delegate void OpponentRandomChangeLaneEventHandler (object sender, OpponentRandomChangeLaneEventArgs e);

	public static event OpponentRandomChangeLaneEventHandler OpponentRandomChangeLane;

	public static void OnOpponentRandomChangeLane (Lane newLane)
	{
		if (OpponentRandomChangeLane != null) {
			OpponentRandomChangeLane (null, new OpponentRandomChangeLaneEventArgs (newLane));
		}
	}

	public delegate void NextLaneEventHandler (object sender, NextLaneEventArgs e);

	public static event NextLaneEventHandler NextLane;

	/// <summary>
	/// Returns the very instance passed to the handlers, so state they set on it is visible to the
	/// caller afterwards. With several subscribers, each sees what earlier ones wrote and the last
	/// writer wins. With none, the result is null rather than an empty args object, so callers must
	/// check before reading it.
	/// </summary>
	public static NextLaneEventArgs OnNextLane (Lane currentLane, InputAction action)
	{
		if (NextLane != null) {
			// Kept in a local so the same object can be returned after every handler has run.
			NextLaneEventArgs nextLaneEA = new NextLaneEventArgs (currentLane, action);
			NextLane (null, nextLaneEA);
			return nextLaneEA;
		}
		return null;
	}

	public delegate void LoadingEventHandler (object sender, LoadingEventArgs e);

	public static event LoadingEventHandler Loading;

	/// <summary>
	/// progress is forwarded without clamping to any range. LoadingEnded is a separate event that
	/// callers raise themselves.
	/// </summary>
	public static void OnLoading (float progress)
	{
		if (Loading != null) {
			Loading (null, new LoadingEventArgs (progress));
		}
	}

	public delegate void LoadingEndedEventHandler (object sender, System.EventArgs e);

	public static event LoadingEndedEventHandler LoadingEnded;

	public static void OnLoadingEnded ()
	{
		if (LoadingEnded != null) {
			LoadingEnded (null, System.EventArgs.Empty);
		}
	}

	public delegate void StartRaceEventHandler (object sender, StartRaceEventArgs e);

	public static event StartRaceEventHandler StartRace;
	
	/// <summary>
	/// Takes every race setting as a separate parameter and packs them into one StartRaceEventArgs,
	/// so listeners receive the whole configuration in a single event.
	/// </summary>
	public static void OnStartRace (
                            Player player,
                            int playerInd,
                            List<float> checkpointTimes, 
                            float speedPlayer,
                            float speedPlayerMax,
                            float speedTraffic,
                            float speedSlowTraffic,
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
                            int maxCombos
                            )
	{
		if (StartRace != null)
		{
			// All 35 values are passed by position in declaration order. Many neighbours are
			// floats, so swapping two of them here or in the args constructor still compiles but
			// exchanges their values. checkpointTimes is not copied here; the caller's list
			// reference goes straight to the constructor.
			StartRace (null, new StartRaceEventArgs (
                            player, playerInd, checkpointTimes, speedPlayer, speedPlayerMax, speedTraffic, speedSlowTraffic, immuneDuration,
                            turbosToEnable, turboSpeedInc, turboDuration, comboSpeedInc, comboDuration,
                            hitSpeedDec, hitDuration, themeIni, themeChangeTimeMin, themeChangeTimeMax, accelPlayerFw, accelPlayerBw, accelOpponentFw, accelOpponentBw, metersFactor, addMetersTurbo, addTimeSaveMe,
                            addTimeCombos, numCombosAddTime, addMetersExplosion, addMetersCombo, gameDirection, gameStaticType, 
                            playersCategory, gameShots, distSlipsteam, maxCombos));
		}
	}

	public delegate void EndRaceEventHandler (object sender, System.EventArgs e);

	public static event EndRaceEventHandler EndRace;
	
	public static void OnEndRace ()
	{
		if (EndRace != null)
		{
			EndRace (null, System.EventArgs.Empty);
		}
	}

	public delegate void RaceDeadEventHandler (object sender, RaceDeadEventArgs e);

	public static event RaceDeadEventHandler RaceDead;

	/// <summary>
	/// deadCounter is forwarded unchanged; this class keeps no countdown of its own.
	/// </summary>
	public static void OnRaceDead (float deadCounter)
	{
		if (RaceDead != null) {
			RaceDead (null, new RaceDeadEventArgs (deadCounter));
		}
	}

	public delegate void DeadEndEventHandler (object sender, System.EventArgs e);

	public static event DeadEndEventHandler DeadEnd;

	public static void OnDeadEnd ()
	{
		if (DeadEnd != null) {
			DeadEnd (null, System.EventArgs.Empty);
		}
	}
	
	public delegate void RaceTimeOutEventHandler (object sender, System.EventArgs e);
	
	public static event RaceTimeOutEventHandler RaceTimeOut;
	
	/// <summary>
	/// RaceTimeOut and AbortRaceTimeOut are independent events; this class holds no timer and does
	/// not pair them.
	/// </summary>
	public static void OnRaceTimeOut ()
	{
		if (RaceTimeOut != null) {
			RaceTimeOut (null, System.EventArgs.Empty);
		}
	}
	
	public delegate void AbortRaceTimeOutEventHandler (object sender, System.EventArgs e);
	
	public static event AbortRaceTimeOutEventHandler AbortRaceTimeOut;
	
	public static void OnAbortRaceTimeOut ()
	{
		if (AbortRaceTimeOut != null) {
			AbortRaceTimeOut (null, System.EventArgs.Empty);
		}
	}

	public delegate void SaveMeEventHandler (object sender, System.EventArgs e);
	
	public static event SaveMeEventHandler SaveMe;
	
	public static void OnSaveMe ()
	{
		if (SaveMe != null) {
			SaveMe (null, System.EventArgs.Empty);
		}
	}

	public delegate void PauseEventHandler (object sender, PauseEventArgs e);

	public static event PauseEventHandler Pause;

	/// <summary>
	/// With no argument, smoothPause defaults to false, so OnPause() builds PauseEventArgs(false).
	/// </summary>
	public static void OnPause (bool smoothPause = false)
	{
		if (Pause != null) {
			Pause (null, new PauseEventArgs (smoothPause));
		}
	}

	public delegate void ResumeEventHandler (object sender, System.EventArgs e);

	public static event ResumeEventHandler Resume;

	/// <summary>
	/// Resume and UnSuspend carry no data, so a listener that needs to know how the earlier pause
	/// was requested must keep the value it received with Pause.
	/// </summary>
	public static void OnResume ()
	{
		if (Resume != null) {
			Resume (null, System.EventArgs.Empty);
		}
	}

	public delegate void UnSuspendEventHandler (object sender, System.EventArgs e);

	public static event UnSuspendEventHandler UnSuspend;
	
	public static void OnUnSuspend ()
	{
		if (UnSuspend != null) {
			UnSuspend (null, System.EventArgs.Empty);
		}
	}

	public delegate void SwitchSoundEventHandler (object sender, System.EventArgs e);

	public static event SwitchSoundEventHandler SwitchSound;

	public static void OnSwitchSound ()
	{
		if (SwitchSound != null) {
			SwitchSound (null, System.EventArgs.Empty);
		}
	}

	public delegate void UpdateUIHighscoreEventHandler (object sender, System.EventArgs e);

	public static event UpdateUIHighscoreEventHandler UpdateUIHighscore;

	public static void OnUpdateUIHighscore ()
	{
		if (UpdateUIHighscore != null) {
			UpdateUIHighscore (null, System.EventArgs.Empty);
		}
	}

	public delegate void PauseSaveMeTimerEventHandler (object sender, System.EventArgs e);

	public static event PauseSaveMeTimerEventHandler PauseSaveMeTimer;

	public static void OnPauseSaveMeTimer ()
	{
		if (PauseSaveMeTimer != null) {
			PauseSaveMeTimer (null, System.EventArgs.Empty);
		}
	}

	public delegate void InitGameCenterEventHandler (object sender, System.EventArgs e);

	public static event InitGameCenterEventHandler InitGameCenter;

	public static void OnInitGameCenter ()
	{
		if (InitGameCenter != null) {
			InitGameCenter (null, System.EventArgs.Empty);
		}
	}

	/// <summary>
	/// The pause and unpause audio listener events are a separate pair from Pause and Resume, so
	/// raising one pair does not raise the other.
	/// </summary>
	public delegate void PauseAudioListenerEventHandler (object sender, System.EventArgs e);

	public static event PauseAudioListenerEventHandler PauseAudioListener;
	
	public static void OnPauseAudioListener ()
	{
		if (PauseAudioListener != null) {
			PauseAudioListener (null, System.EventArgs.Empty);
		}
	}

	public delegate void UnpauseAudioListenerEventHandler (object sender, System.EventArgs e);

	public static event UnpauseAudioListenerEventHandler UnpauseAudioListener;
	
	public static void OnUnpauseAudioListener ()
	{
		if (UnpauseAudioListener != null) {
			UnpauseAudioListener (null, System.EventArgs.Empty);
		}
	}

	public delegate void RevMobFailedEventHandler (object sender, System.EventArgs e);

	public static event RevMobFailedEventHandler RevMobFailed;
	
	public static void OnRevMobFailed ()
	{
		if (RevMobFailed != null) {
			RevMobFailed (null, System.EventArgs.Empty);
		}
	}

	public delegate void DoubleScoreCoinsHandler (object sender, System.EventArgs e);

	public static event DoubleScoreCoinsHandler DoubleScoreCoins;
	
	public static void OnDoubleScoreCoins ()
	{
		if (DoubleScoreCoins != null) {
			DoubleScoreCoins (null, System.EventArgs.Empty);
		}
	}

	/// <summary>
	/// The delegate type has the On prefix, but subscribers attach to the InitializeSpawn event;
	/// OnInitializeSpawn is the raiser.
	/// </summary>
	public delegate void OnInitializeSpawnHandler(object sender, InitializeSpawnEventArgs e);

	public static event OnInitializeSpawnHandler InitializeSpawn;
	
	/// <summary>
	/// spawnList is not copied here, so the caller's list reference reaches every handler.
	/// </summary>
	public static void OnInitializeSpawn (List<SpawnObj> spawnList)
	{
		if (InitializeSpawn != null) {
			InitializeSpawn(null, new InitializeSpawnEventArgs (spawnList));
		}
	}

	public delegate void OnInitializeOpponentHandler(object sender, InitializeOpponentEventArgs e);
	
	public static event OnInitializeOpponentHandler InitializeOpponent;
	
	/// <summary>
	/// The five values are forwarded in the order InitializeOpponentEventArgs stores them, with no
	/// check that the minimums are below the maximums.
	/// </summary>
	public static void OnInitializeOpponent (float timeMin, float timeMax, int odds, float distMin, float distMax)
	{
		if (InitializeOpponent != null) {
			InitializeOpponent (null, new InitializeOpponentEventArgs( timeMin, timeMax, odds, distMin, distMax));
		}
	}

	/// <summary>
	/// PlayerInputKey and SelectionInputKey both carry an InputAction but are separate events, so
	/// the caller routes an action to gameplay or to selection by choosing which raiser to call.
	/// </summary>
	public delegate void PlayerInputKeyEventHandler (object sender, PlayerInputKeyEventArgs e);

	public static event PlayerInputKeyEventHandler PlayerInputKey;
	
	public static void OnPlayerInputKey (InputAction action)
	{
		if (PlayerInputKey != null) {
			PlayerInputKey (null, new PlayerInputKeyEventArgs (action));
		}
	}

	public delegate void FocusPlayerEventHandler (object sender, FocusPlayerEventArgs e);

	public static event FocusPlayerEventHandler FocusPlayer;

	public static void OnFocusPlayer (int player)
	{
		if (FocusPlayer != null) {
			FocusPlayer (null, new FocusPlayerEventArgs (player));
		}
	}

	public delegate void SelectToPlayEventHandler (object sender, SelectToPlayEventArgs e);
	
	public static event SelectToPlayEventHandler SelectToPlay;

	/// <summary>
	/// player and waitTime are wrapped as given; waitTime is not checked for zero or negative
	/// values.
	/// </summary>
	public static void OnSelectToPlay (int player, float waitTime)
	{
		if (SelectToPlay != null) {
			SelectToPlay (null, new SelectToPlayEventArgs (player, waitTime));
		}
	}

	public delegate void SelectionInputKeyEventHandler (object sender, SelectionInputKeyEventArgs e);
	
	public static event SelectionInputKeyEventHandler SelectionInputKey;
	
	public static void OnSelectionInputKey (InputAction action)
	{
		if (SelectionInputKey != null) {
			SelectionInputKey (null, new SelectionInputKeyEventArgs (action));
		}
	}

	public delegate void AskForFreeObjEventHandler (object sender, AskForFreeObjEventArgs e);
	
	public static event AskForFreeObjEventHandler AskForFreeObj;

	/// <summary>
	/// Same request pattern as OnNextLane: handlers receive the args keyed by type and the caller
	/// reads the returned instance. A null result means no subscriber was attached, which differs
	/// from an instance that no handler filled in.
	/// </summary>
	public static AskForFreeObjEventArgs OnAskForFreeObj (PoolObjType type)
	{
		if (AskForFreeObj != null) {
			AskForFreeObjEventArgs askForFreeObjEA = new AskForFreeObjEventArgs (type);
			AskForFreeObj (null, askForFreeObjEA);
			return askForFreeObjEA;
		}
		return null;
	}

	public delegate void SpawnFreeObjEventHandler (object sender, SpawnFreeObjEventArgs e);
	
	public static event SpawnFreeObjEventHandler SpawnFreeObj;
	
	/// <summary>
	/// Returns the args instance seen by the handlers, or null when none are attached, following
	/// the same rule as OnAskForFreeObj.
	/// </summary>
	public static SpawnFreeObjEventArgs OnSpawnFreeObj (PoolObj pobj)
	{
		if (SpawnFreeObj != null) {
			SpawnFreeObjEventArgs spawnFreeObjEA = new SpawnFreeObjEventArgs (pobj);
			SpawnFreeObj (null, spawnFreeObjEA);
			return spawnFreeObjEA;
		}
		return null;
	}

	public delegate void SpawnCheckpointEventHandler (object sender, SpawnCheckpointEventArgs e);

	public static event SpawnCheckpointEventHandler SpawnCheckpoint;

	public static void OnSpawnCheckpoint (float pos)
	{
		if (SpawnCheckpoint != null) {
			SpawnCheckpoint (null, new SpawnCheckpointEventArgs (pos));
		}
	}

	public delegate void SpawnOpponentEventHandler (object sender, SpawnOpponentEventArgs e);	
	
	public static event SpawnOpponentEventHandler SpawnOpponent;
	
	public static void OnSpawnOpponent (Lane lane)
	{
		if (SpawnOpponent != null) {
			SpawnOpponent (null, new SpawnOpponentEventArgs (lane));
		}
	}

	public delegate void SpawnItemEventHandler (object sender, System.EventArgs e);
	
	public static event SpawnItemEventHandler SpawnItem;
	
	public static void OnSpawnItem ()
	{
		if (SpawnItem != null) {
			SpawnItem (null, System.EventArgs.Empty);
		}
	}

	public delegate void ReleaseObjEventHandler (object sender, ReleaseObjEventArgs e);

	public static event ReleaseObjEventHandler ReleaseObj;

	/// <summary>
	/// Fire-and-forget: the caller gets no result and cannot tell from this call whether any
	/// handler took the object back.
	/// </summary>
	public static void OnReleaseObj (PoolObj pobj)
	{
		if (ReleaseObj != null) {
			ReleaseObj (null, new ReleaseObjEventArgs(pobj));
		}
	}

	public delegate void AskForFreeBlockEventHandler (object sender, AskForFreeBlockEventArgs e);
	
	public static event AskForFreeBlockEventHandler AskForFreeBlock;
	
	/// <summary>
	/// Same request pattern keyed by theme: a null return means no subscriber, not an empty answer.
	/// </summary>
	public static AskForFreeBlockEventArgs OnAskForFreeBlock (ThemeId themeID)
	{
		if (AskForFreeBlock != null) {
			AskForFreeBlockEventArgs askForFreeBlockEA = new AskForFreeBlockEventArgs (themeID);
			AskForFreeBlock (null, askForFreeBlockEA);
			return askForFreeBlockEA;
		}
		return null;
	}

	public delegate void PlaceBlockEventHandler (object sender, PlaceBlockEventArgs e);

	public static event PlaceBlockEventHandler PlaceBlock;

	/// <summary>
	/// PlaceBlock and ReleaseBlock pass the same Block reference, not a copy, to their handlers.
	/// </summary>
	public static void OnPlaceBlock (Block block)
	{
		if (PlaceBlock != null) {
			PlaceBlock (null, new PlaceBlockEventArgs(block));
		}
	}

	public delegate void ReleaseBlockEventHandler (object sender, ReleaseBlockEventArgs e);
	
	public static event ReleaseBlockEventHandler ReleaseBlock;
	
	public static void OnReleaseBlock (Block block)
	{
		if (ReleaseBlock != null) {
			ReleaseBlock (null, new ReleaseBlockEventArgs(block));
		}
	}

	public delegate void ChangeThemeEventHandler (object sender, System.EventArgs e);
	
	public static event ChangeThemeEventHandler ChangeTheme;
	
	/// <summary>
	/// ChangeTheme carries no theme value, so listeners must obtain the new theme some other way.
	/// </summary>
	public static void OnChangeTheme ()
	{
		if (ChangeTheme != null) {
			ChangeTheme (null, System.EventArgs.Empty);
		}
	}

	public delegate void UnlockPlayerEventHandler (object sender, UnlockPlayerEventArgs e);
	
	public static event UnlockPlayerEventHandler UnlockPlayer;
	
	/// <summary>
	/// UnlockPlayer carries a single player number, while UnlockAll has no payload; they are
	/// separate events, so a listener for one does not receive the other.
	/// </summary>
	public static void OnUnlockPlayer (int nPlayer)
	{
		if (UnlockPlayer != null) {
			UnlockPlayer (null, new UnlockPlayerEventArgs (nPlayer));
		}
	}

	public delegate void UnlockAllEventHandler (object sender, System.EventArgs e);
	
	public static event UnlockAllEventHandler UnlockAll;
	
	public static void OnUnlockAll ()
	{
		if (UnlockAll != null) {
			UnlockAll (null, System.EventArgs.Empty);
		}
	}

	public delegate void NoAdsEventHandler (object sender, System.EventArgs e);

	public static event NoAdsEventHandler NoAds;

	public static void OnNoAds ()
	{
		if (NoAds != null) {
			NoAds (null, System.EventArgs.Empty);
		}
	}

	public delegate void BuyPlayerWithCoinsEventHandler (object sender, BuyPlayerWithCoinsEventArgs e);

	public static event BuyPlayerWithCoinsEventHandler BuyPlayerWithCoins;
	
	/// <summary>
	/// nplayer is forwarded as given; this class does not check coins or whether the player is
	/// already owned.
	/// </summary>
	public static void OnBuyPlayerWithCoins (int nplayer)
	{
		if (BuyPlayerWithCoins != null) {
			BuyPlayerWithCoins (null, new BuyPlayerWithCoinsEventArgs (nplayer));
		}
	}

	public delegate void SaveCoinsEventHandler (object sender, System.EventArgs e);
	
	public static event SaveCoinsEventHandler SaveCoins;
	
	public static void OnSaveCoins ()
	{
		if (SaveCoins != null) {
			SaveCoins (null, System.EventArgs.Empty);
		}
	}
	
	/// <summary>
	/// The four upgrade events share UpgradeEventArgs built from focusedPlayer but are distinct
	/// events, so a listener for speed upgrades never hears turbo, combo or hit upgrades.
	/// </summary>
	public delegate void UpgradeSpeedEventHandler (object sender, UpgradeEventArgs e);
	
	public static event UpgradeSpeedEventHandler UpgradeSpeed;
	
	public static void OnUpgradeSpeed (int focusedPlayer)
	{
		if (UpgradeSpeed != null) {
			UpgradeSpeed (null, new UpgradeEventArgs (focusedPlayer));
		}
	}
	
	public delegate void UpgradeTurboEventHandler (object sender, UpgradeEventArgs e);
	
	public static event UpgradeTurboEventHandler UpgradeTurbo;
	
	public static void OnUpgradeTurbo (int focusedPlayer)
	{
		if (UpgradeTurbo != null) {
			UpgradeTurbo (null, new UpgradeEventArgs (focusedPlayer));
		}
	}

	public delegate void UpgradeComboEventHandler (object sender, UpgradeEventArgs e);
	
	public static event UpgradeComboEventHandler UpgradeCombo;
	
	public static void OnUpgradeCombo (int focusedPlayer)
	{
		if (UpgradeCombo != null) {
			UpgradeCombo (null, new UpgradeEventArgs (focusedPlayer));
		}
	}
	
	public delegate void UpgradeHitEventHandler (object sender, UpgradeEventArgs e);
	
	public static event UpgradeHitEventHandler UpgradeHit;
	
	public static void OnUpgradeHit (int focusedPlayer)
	{
		if (UpgradeHit != null) {
			UpgradeHit (null, new UpgradeEventArgs (focusedPlayer));
		}
	}
}





/************** CUSTOM ARGS ***************/

public class FocusPlayerEventArgs : System.EventArgs
{
	/// <summary>
	/// Written only by the constructor, and the property below has no setter, so all handlers
	/// sharing one instance read the same value.
	/// </summary>
	private int focusedPlayer;
	public FocusPlayerEventArgs (int player)
	{
		focusedPlayer = player;
	}
	public int FocusedPlayer {
		get { return focusedPlayer; }
	}
}

public class GetItemSlipSteamEventArgs : System.EventArgs
{
	/// <summary>
	/// Set once from the id given to OnGetItemSlipSteam and exposed read-only through EnemyID.
	/// </summary>
	private int enemyID;
	public GetItemSlipSteamEventArgs (int id)
	{
		enemyID = id;
	}
	public int EnemyID {
		get { return enemyID; }
	}
}

public class InitializeOpponentEventArgs : System.EventArgs
{
	/// <summary>
	/// The five fields are stored exactly as passed to OnInitializeOpponent, with no range check,
	/// so a TimeMin above TimeMax or a negative odds reaches handlers unchanged.
	/// </summary>
	private float timeMin;
	private float timeMax;
	private int odds;
	private float distMin;
	private float distMax;
	public InitializeOpponentEventArgs (float timeMin, float timeMax, int odds, float distMin, float distMax)
	{
		// this. is needed because the parameters share the fields' names. Without it, each line
		// would assign a parameter to itself and every field would stay 0.
		this.timeMin = timeMin;
		this.timeMax = timeMax;
		this.odds = odds;
		this.distMin = distMin;
		this.distMax = distMax;
	}
	/// <summary>
	/// Getter-only properties, so handlers can read these values but not change them for handlers
	/// that run after them.
	/// </summary>
	public float TimeMin {
		get { return timeMin; }
	}
	
	public float TimeMax {
		get { return timeMax; }
	}
	
	public int Odds {
		get { return odds; }
	}
	
	public float DistMin {
		get { return distMin; }
	}
	
	public float DistMax {
		get { return distMax; }
	}
}
