/*
 * Persists progress, purchases, settings and per-player upgrade levels through static wrappers
 * over PlayerPrefs. The setters for coins, scores, tutorial, sound, purchases, unlocks and upgrade
 * levels call PlayerPrefs.Save at once. The social-button, install, connection, achievement and
 * sync-time setters only set values, which Unity writes on a later save or when the application
 * quits. Per-player keys are built from a player's index in CoreConfig.Instance.players, so the
 * loops over that list need CoreConfig's Awake to have run. Flags are stored either as 0/1 ints or
 * as "True"/"False" strings read back with Boolean.Parse.
 */
using UnityEngine;
using System;

public class Database : MonoBehaviour {

	public static bool Buying = false;

	// Save/Load data
	public static void SaveToDisk(){
		// Flushes values from the setters that do not save on their own, such as ResetUpgrades.
		PlayerPrefs.Save();
	}
	
	public static void SaveCoins(int coins){
		PlayerPrefs.SetInt("Coins", coins);
		PlayerPrefs.Save();
		// The event fires after the value is written, so a listener that calls LoadCoins sees the
		// new total.
		EventManager.OnSaveCoins();
	}
	
	public static int LoadCoins(){
		return PlayerPrefs.GetInt("Coins", 0);
	}

	public static void SaveHighscore(float meters){
		PlayerPrefs.SetFloat("HighScoreUser", meters);
		PlayerPrefs.Save();
	}
	
	public static float LoadHighscore(){
		return PlayerPrefs.GetFloat("HighScoreUser", 0f);
	}

	public static void SaveLastScore(float meters){
		PlayerPrefs.SetFloat("ScoreUser", meters);
		PlayerPrefs.Save();
	}
	
	public static float LoadLastScore(){
		return PlayerPrefs.GetFloat("ScoreUser", 0f);
	}

	public static void SaveTutorialDone(bool done){
		PlayerPrefs.SetInt("TutorialDone", done ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool LoadTutorialDone(){
		// Any nonzero stored int reads as true.
		return PlayerPrefs.GetInt("TutorialDone", 0) != 0;
	}

	public static void SaveFirstRaceDone(bool done){
		PlayerPrefs.SetInt("FirstRaceDone", done ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool LoadFirstRaceDone(){
		return PlayerPrefs.GetInt("FirstRaceDone", 0) != 0;
	}

	public static void SaveSound(bool soundEnabled){
		PlayerPrefs.SetInt("SoundOptionUser", soundEnabled ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool LoadSound(){
		// Defaults to 1, so sound is on when nothing has been saved.
		return PlayerPrefs.GetInt("SoundOptionUser", 1) != 0;
	}

	/// <summary>
	/// Stops at the first locked player; an empty players list returns true.
	/// </summary>
	public static bool AllPlayersBought() {
		for(int i = 0; i < CoreConfig.Instance.players.Count; i++) {
			if(!LoadUnlockPlayer(i)) {
				return false;
			}
		}
		return true;
	}

	public static void SaveNoAds(bool bought){
		PlayerPrefs.SetInt("NoAdsPurchaseDone", bought ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool LoadNoAds(){
		return PlayerPrefs.GetInt("NoAdsPurchaseDone", 0) != 0;
	}

	public static void SaveUnlockAll(bool bought){
		PlayerPrefs.SetInt("UnlockAllPurchaseDone", bought ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool LoadUnlockAll(){
		return PlayerPrefs.GetInt("UnlockAllPurchaseDone", 0) != 0;
	}

	public static void SaveUnlockPlayer(int player, bool bought){
		// Keys look like Player_2; the upgrade keys extend the same prefix, as in
		// Player_2_SpeedLevel, but are separate entries.
		PlayerPrefs.SetInt("Player_"+player, bought ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool LoadUnlockPlayer(int player){
		return PlayerPrefs.GetInt("Player_" + player, 0) != 0;
	}

	/// <summary>
	/// Kept only in memory: it is not written to PlayerPrefs and starts false on each run.
	/// </summary>
	private static bool showingLeaderboard;

	public static void ResetPlayers(){
		for(int i = 0; i < CoreConfig.Instance.players.Count; i++) {
			// Each call saves, so PlayerPrefs is flushed once per player.
			SaveUnlockPlayer(i, false);
		}
	}

	#region PLAYER UPGRADES

	public static void SaveSpeedUpgradedLevels(int player, int level) {
		PlayerPrefs.SetInt("Player_"+player+"_SpeedLevel", level);
		PlayerPrefs.Save();
	}

	public static int LoadSpeedUpgradedLevels(int player){
		return PlayerPrefs.GetInt("Player_"+player+"_SpeedLevel", 0);
	}

	public static void SaveTurboUpgradedLevels(int player, int level) {
		PlayerPrefs.SetInt("Player_"+player+"_TurboLevel", level);
		PlayerPrefs.Save();
	}

	public static int LoadTurboUpgradedLevels(int player){
		return PlayerPrefs.GetInt("Player_"+player+"_TurboLevel", 0);
	}

	public static void SaveComboUpgradedLevels(int player, int level) {
		PlayerPrefs.SetInt("Player_"+player+"_ComboLevel", level);
		PlayerPrefs.Save();
	}

	public static int LoadComboUpgradedLevels(int player){
		return PlayerPrefs.GetInt("Player_"+player+"_ComboLevel", 0);
	}

	public static void SaveHitUpgradedLevels(int player, int level) {
		PlayerPrefs.SetInt("Player_"+player+"_HitLevel", level);
		PlayerPrefs.Save();
	}
	
	public static int LoadHitUpgradedLevels(int player){
		return PlayerPrefs.GetInt("Player_"+player+"_HitLevel", 0);
	}

	public static void ResetUpgrades(){
		for(int i = 0; i < CoreConfig.Instance.players.Count; i++) {
			// These values are set without PlayerPrefs.Save and reach disk only on a later save.
			PlayerPrefs.SetInt("Player_"+i+"_SpeedLevel", 0);
			PlayerPrefs.SetInt("Player_"+i+"_TurboLevel", 0);
			PlayerPrefs.SetInt("Player_"+i+"_ComboLevel", 0);
			PlayerPrefs.SetInt("Player_"+i+"_HitLevel", 0);
		}
	}

	#endregion

	public static void SaveFacebookButton(bool isEnabled) {
		if (isEnabled) {
			PlayerPrefs.SetString("FacebookButton", "True");
		} 
		else {
			PlayerPrefs.SetString("FacebookButton", "False");
		}
	}
	
	public static bool LoadFacebookButton() {
		// Boolean.Parse accepts "True" or "False" in any case and throws FormatException for any
		// other stored string.
		return Boolean.Parse(PlayerPrefs.GetString("FacebookButton", "False"));
	}

	#region Twitter
	public static void SaveTwitterButton(bool isEnabled) {
		if (isEnabled) {
			PlayerPrefs.SetString("TwitterButton", "True");
		} 
		else {
			PlayerPrefs.SetString("TwitterButton", "False");
		}
	}
	
	public static bool LoadTwitterButton() {
		return Boolean.Parse(PlayerPrefs.GetString("TwitterButton", "False"));
	}
	#endregion
	
	#region Google Plus
	public static void SaveGooglePlusButton(bool isEnabled) {
		if (isEnabled) {
			PlayerPrefs.SetString("GooglePlusButton", "True");
		} 
		else {
			PlayerPrefs.SetString("GooglePlusButton", "False");
		}
	}
	
	public static bool LoadGooglePlusButton() {
		return Boolean.Parse(PlayerPrefs.GetString("GooglePlusButton", "False"));
	}

	#endregion
	
	public static void FirstInstalationDone() {
		PlayerPrefs.SetString("FirstInstalation", "False");
	}

	public static Boolean IsFirstInstalation() {
		// Defaults to "True", so it reports true until FirstInstalationDone has stored "False".
		return Boolean.Parse(PlayerPrefs.GetString("FirstInstalation", "True"));
	}

	public static void SavePlayerConnectionAttemps(int playerConnectionAttemps) {
		PlayerPrefs.SetInt("PlayerConnectionAttemps", playerConnectionAttemps);
	}

	public static int LoadPlayerConnectionAttemps() {
		return PlayerPrefs.GetInt("PlayerConnectionAttemps", 0);
	}

	public static void SavePlayerConnected(bool isPlayerConnected) {
		if (isPlayerConnected) {
			PlayerPrefs.SetString("PlayerConnected", "True");
		} 
		else {
			PlayerPrefs.SetString("PlayerConnected", "False");
		}
	}

	public static Boolean LoadPlayerConnected() {
		return Boolean.Parse(PlayerPrefs.GetString("PlayerConnected", "False"));
	}

	public static void SaveShowingLeaderboard(bool isShowingLeaderboard) {
		showingLeaderboard = isShowingLeaderboard;
	}

	public static Boolean LoadShowingLeaderboard() {
		return showingLeaderboard;
	}

	public static void SavePlayerAchievements(int achievements) {
		PlayerPrefs.SetInt("PlayerAchievements", achievements);
	}

	public static int LoadPlayerAchievements() {
		return PlayerPrefs.GetInt("PlayerAchievements", 0);
	}

	public static void SaveTimeGoogleSync(long time) {
		// Stored as a string because PlayerPrefs holds only int, float and string values, and a
		// long may not fit in an int.
		PlayerPrefs.SetString("GoogleSyncTime", "" + time);
	}

	public static long LoadTimeGoogleSync() {
		string timeString = PlayerPrefs.GetString("GoogleSyncTime", string.Empty);
		// A missing key gives -1; a stored non-numeric string makes long.Parse throw
		// FormatException.
		return timeString == string.Empty ? -1L : long.Parse(timeString);
	}
}
