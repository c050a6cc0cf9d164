/*
 * Handles app lifecycle and platform services. In Awake it records whether the app runs on iPhone
 * or Android, sets up the bridge listeners and starts game-center sign-in; it retries sign-in
 * whenever EventManager.InitGameCenter fires. A successful sign-in opens a pending leaderboard
 * request, then loads the player's score, merges it with the local high score and unlocks
 * achievements. Start wires purchases to unlock events and unlocks free players. Pausing or
 * quitting saves data and schedules reminder notifications, which are cleared on resume, and
 * Escape asks before quitting.
 */
using UnityEngine;
using System;
using AlleTro;

public class AppEventHandler : MonoBehaviour {
	
	#region Public
	
	#endregion
	
	#region Private
	
	static bool enterBackground = false;
	/// <summary>
	/// Limits sign-in attempts while the stored connected flag is false; once that flag is set,
	/// attempts are unlimited.
	/// </summary>
	int maxConnectionAttemps=3;
	
	#endregion
	
	#region Static Private
	
	static bool isiOSorAndroid=false;
	
	#endregion
	
	#region Get/Set
	
	public static bool IsiOSorAndroid
	{
		get{
			return isiOSorAndroid;
		}
	}
	
	public static bool EnterBackground
	{
		get{
			return enterBackground;
		}
	}
	
	#endregion
	
	#region Unity Inheritance
	
	// Use this for initialization
	void Awake () {
		isiOSorAndroid = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		
		InitIOS();
		InitAndroid();	
		
		EventManager.InitGameCenter += new EventManager.InitGameCenterEventHandler(initGameCenterHandler);
		
		
	}
	
	void OnDestroy () {
		EventManager.InitGameCenter -= new EventManager.InitGameCenterEventHandler(initGameCenterHandler);
	}
	
	#endregion
	
	#region Private Methods
	
	void InitIOS(){
	}
	/// <summary>
	/// Awake calls this on every platform. It enables immersive mode and routes disconnect, sign-in
	/// and score-load callbacks to this class, then attempts sign-in.
	/// </summary>
	void InitAndroid(){
		Bridge.EnableImmersiveMode();
		Bridge.addEventListener("PLAYER_DISCONNECTED");
		Bridge.OnPlayerDisconnected+=OnPlayerDisconnected;
		Bridge.addEventListener("GAME_CENTER_PLAYER_AUTHENTICATED");

		Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");

		Bridge.OnGameCenterAuth += OnGameCenterAuth;

		Bridge.OnScoreLoaded += OnScoreLoaded;
		
		initGameCenter();
		
	}
	
	/// <summary>
	/// Clears the stored connected flag and saves at once, so the attempt limit in initGameCenter
	/// applies again.
	/// </summary>
	void OnPlayerDisconnected() {
		Database.SavePlayerConnected(false);
		Database.SaveToDisk();
	}
	
	#endregion	
	
	#region Events
	
	void initGameCenterHandler(object sender, EventArgs e) {
		initGameCenter();
	}
	
	#endregion
	
	/// <summary>
	/// If the bridge already reports a connected player, the auth result is applied at once.
	/// Sign-in is then requested while the stored flag is set or fewer than maxConnectionAttemps
	/// attempts have been counted, and each request adds one to the stored count. Example: a player
	/// who never connects gets requests at counts 0, 1 and 2, and none once the count reaches 3.
	/// </summary>
	void initGameCenter() {
		if (Bridge.IsPlayerConnected) 
		{
			OnGameCenterAuth(true);
		}
		int attemps = Database.LoadPlayerConnectionAttemps();
		if(Database.LoadPlayerConnected() || attemps<maxConnectionAttemps) 
		{
			attemps++;
			Database.SavePlayerConnectionAttemps(attemps);
			Database.SaveToDisk();
			Bridge.initGameCenterManager();
		}
	}

	void initPurchases() {
		Bridge.OnPurchaseSucceeded += onPurchaseSucceeded;
	}

	/// <summary>
	/// Raises OnUnlockPlayer for each player product whose id matches, passing its index. It also
	/// checks the unlock-all and no-ads products; an id that matches none raises nothing.
	/// </summary>
	void onPurchaseSucceeded(string productId) {
		for (int i=0;i<AppEventHandlerData.Instance.PlayerProducts.Length;i++) if (AppEventHandlerData.Instance.PlayerProducts[i].productId == productId) EventManager.OnUnlockPlayer(i);
		if (AppEventHandlerData.Instance.unlockAllProduct.productId == productId) EventManager.OnUnlockAll();
		if (AppEventHandlerData.Instance.noAdsProduct.productId == productId) EventManager.OnNoAds();
	}
	
	#region Unity Inheritance
	
	void Start(){
		initPurchases();
		if(isiOSorAndroid)
		{
			Bridge.RequestNotificationPermissions();
			Bridge.CancelAllLocalNotifications();
			Bridge.ApplicationIconBadgeNumber(0);
		}
		// Players whose prize is Free are unlocked again on every start.
		for (int i=0;i<AppEventHandlerData.Instance.PlayerProducts.Length;i++) if (AppEventHandlerData.Instance.PlayerProducts[i].prize == AppEventHandlerData.PrizeType.Free) EventManager.OnUnlockPlayer(i);
	}
	
	
	
	void OnApplicationPause(bool paused) {
		if (paused) 
		{
			Database.SaveToDisk();
			// Schedules one notification for each NotificationsTime entry, using the text at the
			// same index, so NotificationsText needs at least as many entries.
			for (int i=0;i<AppEventHandlerData.Instance.NotificationsTime.Length;i++) Bridge.ScheduleNotification(AppEventHandlerData.Instance.NotificationsTime[i], AppEventHandlerData.Instance.NotificationsText[i], true, 1);
		}
		else
		{
			Bridge.CancelAllLocalNotifications();
			Bridge.ApplicationIconBadgeNumber(0);
		}
	}
	
	void OnApplicationDidEnterBackground(){
	}
	
	void OnApplicationWillResignActive(){
	}
	
	void OnApplicationQuit() {
		Database.SaveToDisk();
	}

	/// <summary>
	/// Unity maps the Android back button to Escape; each release opens a new confirm dialog.
	/// </summary>
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) 
		{
			Dialog dialog = Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
			dialog.OnComplete+=OnQuitDialogComplete;
		}
	}
	
	void OnQuitDialogComplete(bool result) {
		if (result)	
		{
			if(isiOSorAndroid) {
				for (int i=0;i<AppEventHandlerData.Instance.NotificationsTime.Length;i++) Bridge.ScheduleNotification(AppEventHandlerData.Instance.NotificationsTime[i], AppEventHandlerData.Instance.NotificationsText[i], true, 1);
			}
			Application.Quit();
		}
	}
	
	#endregion
	
	#region Game Center
	
	public static bool IsPlayerGameCenterAuthenticated(){
		return Database.LoadPlayerConnected();
	}
	
	/// <summary>
	/// The pending leaderboard flag is cleared before the leaderboard is shown, so a stored request
	/// opens it only once.
	/// </summary>
	void OnGameCenterAuth(bool resultIsSucceeded){
		if(resultIsSucceeded) {
			Database.SavePlayerConnected(true);
			if (Database.LoadShowingLeaderboard()) {
				Database.SaveShowingLeaderboard(false);
				Bridge.showLeaderboard(AppEventHandlerData.Instance.LeaderboardId);
			}
			Bridge.loadCurrentPlayerScore(AppEventHandlerData.Instance.LeaderboardId);
		}
	}
	
	/// <summary>
	/// The higher of the loaded and local scores wins. A larger loaded score replaces the local one
	/// and refreshes the UI; a local score above zero that beats the loaded one is reported.
	/// Achievements unlock for every threshold the high score reaches. Example: a high score of
	/// 20000 unlocks the first two.
	/// </summary>
	void OnScoreLoaded(bool resultIsSucceeded, int loadedScore) {
		if(resultIsSucceeded) {
			if (loadedScore > Database.LoadHighscore()) {
				Database.SaveHighscore(loadedScore);
				Database.SaveToDisk();
				EventManager.OnUpdateUIHighscore();
			}
			if (Database.LoadHighscore() > 0  && Database.LoadHighscore() > loadedScore) Bridge.reportScore((long)Database.LoadHighscore(),AppEventHandlerData.Instance.LeaderboardId);
			
			for (int i=0;i<AppEventHandlerData.Instance.AchievementPoints.Length;i++) if (Database.LoadHighscore() >= AppEventHandlerData.Instance.AchievementPoints[i]) Bridge.UnlockAchievement(AppEventHandlerData.Instance.Achievements[i]);
		}
	}
	
	#endregion
}
