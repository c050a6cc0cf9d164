/*
 * Starts the RevMob ad SDK with the app id from AdsManagerData, keeps its GameObject alive across
 * scene loads, and exposes OpenLink for other code to call. It implements IRevMobListener. Of its
 * callbacks, only AdDidFail does anything: it raises EventManager.OnRevMobFailed. The rest are
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class RevMobAds : MonoBehaviour,  IRevMobListener {
	
	RevMob revMob;
	
	string platform = "Android";
	
	/// <summary>
	/// The id dictionary has a single entry, keyed by the platform field, which is always "Android"
	/// here.
	/// </summary>
	void Awake(){
		// Initialize RevMob SDK
		Dictionary<string,string> appId = new Dictionary<string, string>
		{
			{ platform , AdsManagerData.Instance.RevmobId }
		};
		// revMob is assigned only here, so openLink called before this Awake would dereference a
		// null field.
		revMob = RevMob.Start(appId, gameObject.name);
		
		// Do not destroy the GameObject
		DontDestroyOnLoad (gameObject);
	}
	
	public void openLink(){
		revMob.OpenLink();
	}
	
	// Session callbacks
	public void SessionIsStarted(){
	}
	public void SessionNotStarted(string message){
	}
	
	// Ad callbacks
	public void AdDidReceive(string revMobAdType){
	}
	/// <summary>
	/// Fires for a failure of any ad type, and the type string is not forwarded to listeners.
	/// </summary>
	public void AdDidFail(string revMobAdType){
		EventManager.OnRevMobFailed();
	}
	public void AdDisplayed(string revMobAdType){
	}
	public void UserClickedInTheAd(string revMobAdType){
	}
	public void UserClosedTheAd(string revMobAdType){
	}
	
	//Video callbacks
	public void VideoLoaded(){
	}
	public void VideoNotCompletelyLoaded(){
	}
	public void VideoStarted(){
	}
	public void VideoFinished(){
	}
	
	//Rewarded Video callbacks
	public void RewardedVideoLoaded(){
	}
	public void RewardedVideoNotCompletelyLoaded(){
	}
	public void RewardedVideoStarted(){
	}
	public void RewardedVideoFinished(){
	}
	public void RewardedVideoCompleted(){
	}
	public void RewardedPreRollDisplayed(){
	}
	
	//InstallReceiver callbacks
	public void InstallDidReceive(string message){
	}
	public void InstallDidFail(string message){
	}
	
	public void EulaIsShown(){
	}
	public void EulaAccepted(){
	}
	public void EulaRejected(){
	}
}
