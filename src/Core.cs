/*
 * Starts and ends races for the player chosen on the select screen. SelectToPlay stores the chosen
 * index. After the given wait, onStartRace activates that player's gameplay object, moves the race
 * event subscriptions to it from the previous racer and resets its position. It then raises
 * StartRace with the player's upgraded values and the shared settings from CoreConfig, and EndRace
 * deactivates the racer again. The indices refer to CoreConfig.Instance.players, with -1 meaning
 * none.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public sealed class Core : MonoBehaviour {
	
	#region Private
	/// <summary>
	/// Stays -1 until the first SelectToPlay; onStartRace does nothing while it is -1.
	/// </summary>
	int selectedPlayer = -1;
	/// <summary>
	/// Index of the player whose handlers are attached to EventManager, so they can be removed
	/// before another player's handlers are added.
	/// </summary>
	int lastRacePlayer = -1;
	#endregion

	#region Unity Inheritance
	
	void Start() {
		Application.targetFrameRate = 60;
		// Seeds Unity's random generator from the clock ticks cast to int, so each launch gets a
		// different sequence.
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
		// Caches each Player component before any race, so the getters can return it.
		initPlayers();
		disableAllGameplayPlayers();
	}
	
	/// <summary>
	/// Listeners follow the enabled state: while Core is disabled it ignores SelectToPlay and
	/// EndRace.
	/// </summary>
	void OnEnable() {
		addListeners();
	}

	void OnDisable() {
		removeListeners();
	}
	
	#region Handlers
	
	#endregion

	void addListeners() {
		EventManager.SelectToPlay += new EventManager.SelectToPlayEventHandler(selectToPlayHandler);
		EventManager.EndRace += new EventManager.EndRaceEventHandler(endRaceHandler);
	}
	
	void removeListeners() {
		EventManager.SelectToPlay -= new EventManager.SelectToPlayEventHandler(selectToPlayHandler);
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(endRaceHandler);
	}
	
	#endregion
	
	void initPlayers() {
		for (int i=0;i<CoreConfig.Instance.players.Count;i++) {
			CoreConfig.PlayerData data = CoreConfig.Instance.players[i];
			// Stores the component on the shared config entry, where getSelectedPlayer and
			// getLastRacePlayer read it.
			data.Player = data.playerGameplay.GetComponent<Player>();
		}
	}

	/// <summary>
	/// Runs through Invoke from selectToPlayHandler. The player is activated and subscribed before
	/// StartRace is raised, so its StartRunningHandler receives this same event. selectedPlayer
	/// must be a valid index into CoreConfig.Instance.players, because each per-player value is
	/// read with it directly.
	/// </summary>
	void onStartRace() {
		if (isPlayerSelected()) {
			enableSelectedPlayer();
			updatePlayerListeners();
			setPlayersIniPosRace();	
			EventManager.OnStartRace(getSelectedPlayer(), 
									 selectedPlayer, 
									 CoreConfig.Instance.checkpointTimes,
									 CoreConfig.Instance.players[selectedPlayer].speed.SpeedPlayerUpgraded,
									 CoreConfig.Instance.players[selectedPlayer].speed.SpeedPlayerMaxUpgraded,
									 CoreConfig.Instance.speedTraffic, 
									 CoreConfig.Instance.speedSlowTraffic, 
									 CoreConfig.Instance.immuneDuration,
									 CoreConfig.Instance.turbosToEnable,
									 CoreConfig.Instance.players[selectedPlayer].turbo.TurboSpeedIncUpgraded,
									 CoreConfig.Instance.players[selectedPlayer].turbo.TurboDurationUpgraded,
									 CoreConfig.Instance.players[selectedPlayer].combo.ComboSpeedIncUpgraded,
									 CoreConfig.Instance.players[selectedPlayer].combo.ComboDurationUpgraded,
									 CoreConfig.Instance.players[selectedPlayer].hit.HitSpeedDecUpgraded,
									 CoreConfig.Instance.players[selectedPlayer].hit.HitDurationUpgraded,
									 CoreConfig.Instance.themeIni,
									 CoreConfig.Instance.themeChangeTimeMin, 
									 CoreConfig.Instance.themeChangeTimeMax,
									 CoreConfig.Instance.accelPlayerFw, 
									 CoreConfig.Instance.accelPlayerBw,
									 CoreConfig.Instance.accelOpponentFw, 
									 CoreConfig.Instance.accelOpponentBw,
									 CoreConfig.Instance.metersFactor,
									 CoreConfig.Instance.addMetersTurbo,
									 CoreConfig.Instance.addTimeSaveMe,
									 CoreConfig.Instance.addTimeCombos,
									 CoreConfig.Instance.numCombosAddTime,
									 CoreConfig.Instance.addMetersExplosion,
									 CoreConfig.Instance.addMetersCombo,
									 CoreConfig.Instance.gameDirection,
									 CoreConfig.Instance.gameStaticType,
									 CoreConfig.Instance.playersCategory,
									 CoreConfig.Instance.gameShots,
									 CoreConfig.Instance.distSlipsteam,
									 CoreConfig.Instance.maxCombos
									);
		}
	}
	
	/// <summary>
	/// Removes the previous racer's handlers before adding the new one's, so only one player reacts
	/// to race events. Selecting the same player again removes and re-adds its handlers, leaving a
	/// single subscription. Example: racing player 2 and then player 0 detaches player 2, attaches
	/// player 0 and sets lastRacePlayer to 0.
	/// </summary>
	void updatePlayerListeners() {
		if (lastRacePlayerExists()) removePlayerListeners(getLastRacePlayer()); 
		addPlayerListeners(getSelectedPlayer());  
		lastRacePlayer = selectedPlayer;	
	}
	
	void addPlayerListeners(Player player) {
		EventManager.StartRace += new EventManager.StartRaceEventHandler(player.StartRunningHandler);
		EventManager.EndRace += new EventManager.EndRaceEventHandler(player.EndRunningHandler);
		EventManager.RaceTimeOut += new EventManager.RaceTimeOutEventHandler(player.RaceTimeOutHandler);
		EventManager.AbortRaceTimeOut += new EventManager.AbortRaceTimeOutEventHandler(player.AbortRaceTimeOutHandler);
		
		EventManager.SaveMe += new EventManager.SaveMeEventHandler(player.SaveMeHandler);
		EventManager.PlayerChangeLane += new EventManager.PlayerChangeLaneEventHandler(player.ChangeLaneHandler);
		EventManager.Pause += new EventManager.PauseEventHandler(player.PauseHandler);
		EventManager.Resume += new EventManager.ResumeEventHandler(player.ResumeHandler);
		
		//TUTORIAL
		EventManager.StartTutorialStep += new EventManager.StartTutorialStepEventHandler(player.StartTutorialStepHandler);
		EventManager.StartTutorial += new EventManager.StartTutorialEventHandler(player.StartTutorialHandler);
		EventManager.EndTutorial += new EventManager.EndTutorialEventHandler(player.EndTutorialHandler);
		
		EventManager.ShotHitPlayer += new EventManager.ShotHitPlayerEventHandler(player.ShotHitPlayerHandler);
		
		EventManager.JumpRamp += new EventManager.JumpRampEventHandler(player.JumpRampHandler);
	}
	
	/// <summary>
	/// Must mirror addPlayerListeners event for event; an event left out here keeps the old player
	/// subscribed after a switch.
	/// </summary>
	void removePlayerListeners(Player player) {
		EventManager.StartRace -= new EventManager.StartRaceEventHandler(player.StartRunningHandler);
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(player.EndRunningHandler);
		EventManager.RaceTimeOut -= new EventManager.RaceTimeOutEventHandler(player.RaceTimeOutHandler);
		EventManager.AbortRaceTimeOut -= new EventManager.AbortRaceTimeOutEventHandler(player.AbortRaceTimeOutHandler);
		
		EventManager.SaveMe -= new EventManager.SaveMeEventHandler(player.SaveMeHandler);
		EventManager.PlayerChangeLane -= new EventManager.PlayerChangeLaneEventHandler(player.ChangeLaneHandler);
		EventManager.Pause -= new EventManager.PauseEventHandler(player.PauseHandler);
		EventManager.Resume -= new EventManager.ResumeEventHandler(player.ResumeHandler);
		
		//TUTORIAL
		EventManager.StartTutorialStep -= new EventManager.StartTutorialStepEventHandler(player.StartTutorialStepHandler);
		EventManager.StartTutorial -= new EventManager.StartTutorialEventHandler(player.StartTutorialHandler);
		EventManager.EndTutorial -= new EventManager.EndTutorialEventHandler(player.EndTutorialHandler);
		
		EventManager.ShotHitPlayer -= new EventManager.ShotHitPlayerEventHandler(player.ShotHitPlayerHandler);
		
		EventManager.JumpRamp -= new EventManager.JumpRampEventHandler(player.JumpRampHandler);
	}
	
	/// <summary>
	/// Only the selected player is moved back to its stored start position.
	/// </summary>
	void setPlayersIniPosRace() {
		CoreConfig.Instance.players[selectedPlayer].playerGameplay.transform.position = CoreConfig.Instance.players[selectedPlayer].iniGameplayPosition;
	}
	
	void disableAllGameplayPlayers() {
		for (int i=0;i<CoreConfig.Instance.players.Count;i++) CoreConfig.Instance.players[i].playerGameplay.SetActive(false);
	}
	
	void enableSelectedPlayer() {
		CoreConfig.Instance.players[selectedPlayer].playerGameplay.SetActive(true);
	}
	
	void disableSelectedPlayer() {
		CoreConfig.Instance.players[selectedPlayer].playerGameplay.SetActive(false);
	}
	
	#region Handlers	
	
	/// <summary>
	/// The index is stored now, and onStartRace reads it once e.WaitTime seconds have passed.
	/// </summary>
	void selectToPlayHandler(object sender, SelectToPlayEventArgs e) {
		selectedPlayer = e.SelectedPlayer;
		Invoke("onStartRace", e.WaitTime);
	}
	
	/// <summary>
	/// Deactivates the racer but keeps its handlers attached; they are removed only when a
	/// different race starts.
	/// </summary>
	void endRaceHandler(object sender, EventArgs e) {
		disableSelectedPlayer();
	}
	
	#endregion
	
	#region Get/Set
	
	/// <summary>
	/// Returns null instead of throwing for -1 or any index outside the player list.
	/// </summary>
	Player getSelectedPlayer() {
		if (selectedPlayer >= 0 && selectedPlayer < CoreConfig.Instance.players.Count) return CoreConfig.Instance.players[selectedPlayer].Player;
		return null;
	}
	
	Player getLastRacePlayer() {
		if (lastRacePlayer >= 0 && lastRacePlayer < CoreConfig.Instance.players.Count) return CoreConfig.Instance.players[lastRacePlayer].Player;
		return null;
	}
	
	bool isPlayerSelected() {
		return selectedPlayer != -1;
	}
	
	bool lastRacePlayerExists() {
		return lastRacePlayer != -1;
	}
	#endregion
}
