/*
 * Drives the game's full-screen ads. On mobile it starts the ad bridge, prefetches one
 * interstitial placement and two rewarded placements, and loads one AdMob premium ad. Two seconds
 * after that ad loads, it is shown if the tutorial is done and Database.LoadNoAds is false. While
 * a bridge ad is up, the display callbacks pause audio and freeze Time.timeScale; when it ends
 * they restore both and refetch the used placement. The static showingAd flag keeps ShowPromotion
 * from stacking an interstitial on another ad, and doubleCoins lets a granted double-coins reward
 * skip the interstitial at the next race end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AlleTro;
using System;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {
	
	#region Static Public
	
	/// <summary>
	/// Static so the static ShowPromotion can read it. It is set while an ad is on screen or an
	/// AdMob ad is queued to show, and cleared when an ad hides or fails or the AdMob ad closes.
	/// </summary>
	static bool showingAd = false;
	/// <summary>
	/// Set when a rewarded double-coins result is granted; endRaceHandler reads it to skip one
	/// interstitial and then resets it.
	/// </summary>
	static bool doubleCoins;
	
	#endregion
	
	#region Public
	
	#endregion
	
	#region Private
	
	AdMobAds admobAds;
	/// <summary>
	/// Lets the interstitial listener raise OnInitGameCenter only for the first interstitial that
	/// ends. The AdMob close handler raises that event unconditionally and also clears this flag.
	/// </summary>
	bool firstAd = true;
	
	#endregion
	
	#region Unity Inheritance
	
	void Awake(){
		// Subscribed here and removed in OnDestroy, so the static EndRace event keeps no handler
		// for a destroyed object.
		EventManager.EndRace += new EventManager.EndRaceEventHandler(endRaceHandler);
	}
	
	void OnDestroy(){
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(endRaceHandler);
	}
	
	// Use this for initialization
	void Start () {
		// AppEventHandler sets this flag in its Awake; ads are set up only on iPhone or Android
		// players.
		if(AppEventHandler.IsiOSorAndroid)
		{	
			Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_NO_OPTIONS");
			
			// The bridge reports display state for each ad type through these listener names; the
			// delegates attached below route those reports to the two listener methods of this
			// class.
			Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
			Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");
			
			Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
			Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
			
			
			Bridge.fetchHZInterstitialAd("main-menu");
			Bridge.fetchHZIncentivizedAd("save-me");
			Bridge.fetchHZIncentivizedAd("double-coins");
			
			doubleCoins = false;
		
			// Uses the iPhone ad unit on iPhone and the Android one otherwise. This class requests
			// the AdMob ad only here, and its close and load-failure handlers destroy it.
			admobAds = AdMobAds.Create(Application.platform == RuntimePlatform.IPhonePlayer ? AdsManagerData.Instance.iOS_admobPremiumAdUnit : AdsManagerData.Instance.android_admobPremiumAdUnit);
			admobAds.OnAdClosed += HandleOnAdClosed;
			admobAds.OnAdFailedToLoad += HandleOnAdFailedLoaded;
			admobAds.OnAdOpening += HandleOnAdOpened;
			admobAds.OnAdLoaded += HandleOnAdLoaded;
			admobAds.requestAdmobAd();
		}
	}
	
	#endregion
	
	#region Handlers

	
	/// <summary>
	/// Sets showingAd before the two-second Invoke, so a ShowPromotion call in the gap does not put
	/// an interstitial over the AdMob ad.
	/// </summary>
	private void HandleOnAdLoaded(object sender, EventArgs args)
    {
		if(AppEventHandler.IsiOSorAndroid && !Database.LoadNoAds() && Database.LoadTutorialDone())
			{
				showingAd = true;
				Invoke("showAdMobPremium", 2.0f);
			}
    }

    /// <summary>
    /// On a load failure the interstitial is shown instead after two seconds. The AdMob ad is
    /// destroyed and its handlers are detached, so no later callback runs against it.
    /// </summary>
    private void HandleOnAdFailedLoaded(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
		StartCoroutine(showPromotionDelayed());
		admobAds.destroyAdMobAd();
		admobAds.OnAdClosed -= HandleOnAdClosed;
		admobAds.OnAdFailedToLoad -= HandleOnAdFailedLoaded;
		admobAds.OnAdLoaded -= HandleOnAdLoaded;
		admobAds.OnAdOpening -= HandleOnAdOpened;
		
    }
	
	private void HandleOnAdOpened(object sender, EventArgs args)
    {
		if(Database.LoadSound())
		EventManager.OnPauseAudioListener();
    }

    /// <summary>
    /// Raises OnInitGameCenter, then frees the AdMob ad and detaches its handlers. Audio resumes
    /// only when sound is on, which matches the pause done in HandleOnAdOpened.
    /// </summary>
    private void HandleOnAdClosed(object sender, EventArgs args)
    {
		EventManager.OnInitGameCenter();
		firstAd = false;
		
		showingAd = false;
        admobAds.destroyAdMobAd();
		admobAds.OnAdClosed -= HandleOnAdClosed;
		admobAds.OnAdFailedToLoad -= HandleOnAdFailedLoaded;
		admobAds.OnAdLoaded -= HandleOnAdLoaded;
		admobAds.OnAdOpening -= HandleOnAdOpened;
		
		if(Database.LoadSound())
		EventManager.OnUnpauseAudioListener();

    }
	
	/// <summary>
	/// Resetting the flag here means only one race end is skipped. Example: a completed
	/// double-coins video sets doubleCoins, the next EndRace skips the interstitial and clears the
	/// flag, and the race end after that shows one again.
	/// </summary>
	void endRaceHandler(object sender, EventArgs e) {
		if (!doubleCoins) ShowPromotion();
		doubleCoins = false;
	}
	
	#endregion
	
	#region Get/Set
	#endregion
	
	#region Private Methods
	
	void showAdMobPremium()
	{
		admobAds.showAdmobAd();
	}
	#endregion
	
	#region Public Methods
	
	#endregion
	
	#region Protected Methods
	
	void OnApplicationDidBecomeActive(){
	}
	#endregion
	
	#region Coroutines
	
	IEnumerator showPromotionDelayed() {
		yield return new WaitForSeconds(2.0f);
		ShowPromotion();
	}
	
	#endregion	
	
	#region Static Public Methods
	
	/// <summary>
	/// Does nothing unless it runs on mobile, LoadNoAds is false, the tutorial is done or
	/// showBeforeTutorial is true, and no other ad is showing.
	/// </summary>
	public static void ShowPromotion(bool showBeforeTutorial=false){
		if(AppEventHandler.IsiOSorAndroid && !Database.LoadNoAds()) {
			if(showBeforeTutorial || Database.LoadTutorialDone())
			{
				if (!showingAd) Bridge.showHZInterstitialAd("main-menu");
			}
		}
	}
	
	/// <summary>
	/// If the rewarded placement is ready, this pauses the save-me timer and shows it. Otherwise it
	/// requests the placement again and tells the player to retry, so a later call may find it
	/// ready.
	/// </summary>
	public static void ShowIncentiviced(string id) {
		if (Bridge.isAvailableHZIncentivizedAd(id)) {
			EventManager.OnPauseSaveMeTimer();
			Bridge.showHZIncentivizedAd(id);
		}
		else {
			Bridge.fetchHZIncentivizedAd(id);
			Bridge.showMessage("Video not available","Oops, sorry but we are out of videos. Please try again later.");
		}
	}
	
	
	#endregion
	
	#region Unity Inheritance
	#endregion
	
	#region Navite Events
	
	void badgeCountRequestSucceededEvent(int badgeCount)
    {
		
    }
	
	void badgeCountRequestFailedEvent(string error)
    {
		
    }
	
	/// <summary>
	/// Handles interstitial display states from the bridge and ignores unknown states. 'show' logs
	/// an analytics event, adding an _ftue suffix to the label before the first race is done, then
	/// pauses audio and freezes the game with timeScale 0. 'hide' and 'failed' both undo the
	/// freeze, but only 'hide' resumes audio and refetches the placement.
	/// </summary>
	void InterstitialAdDisplayListener(string state, string tag) {
		if (state.Equals("show")) {
			Bridge.logEventGoogleAnalytics("Ads","Show Static",tag+(Database.LoadFirstRaceDone()?"":"_ftue"));
			if(Database.LoadSound())
				EventManager.OnPauseAudioListener();
			showingAd = true;	
			Time.timeScale = 0f;
        }
        else if (state.Equals("hide")) {
			if (firstAd) {
				EventManager.OnInitGameCenter();
				firstAd = false;
			}
			showingAd = false;
			if(Database.LoadSound())
				EventManager.OnUnpauseAudioListener();
            Bridge.fetchHZInterstitialAd("main-menu");
			Time.timeScale = 1f;
        }
        else if (state.Equals("failed")) {
			if (firstAd) {
				EventManager.OnInitGameCenter();
				firstAd = false;
			}
			showingAd = false;
			Time.timeScale = 1f;
        }
        else if (state.Equals("audio_starting")) {
            if(Database.LoadSound())
				EventManager.OnPauseAudioListener();
        }
        else if (state.Equals("audio_finished")) {
			if(Database.LoadSound())
				EventManager.OnUnpauseAudioListener();
        }
	}
	
	/// <summary>
	/// Uses the same state scheme for rewarded ads. After 'hide', the placement to refetch depends
	/// on the open panel: double-coins on the score panel, save-me otherwise. A failed or
	/// incomplete video while the save-me panel is open raises OnDeadEnd. A complete video raises
	/// OnSaveMe only when GameplayData.Offgame is false, or doubles the coins on the score panel.
	/// </summary>
	void IncentivizedAdDisplayListener(string state, string tag) {
		if (state.Equals("show")) {
			Bridge.logEventGoogleAnalytics("Ads","Show Rewarded",tag+(Database.LoadFirstRaceDone()?"":"_ftue"));
			if(Database.LoadSound())
				EventManager.OnPauseAudioListener();
			showingAd = true;
			Time.timeScale = 0f;
        }
        else if (state.Equals("hide")) {
			if(Database.LoadSound())
				EventManager.OnUnpauseAudioListener();
			if (UIManager.Instance.IsPanelScore())
			{
				Bridge.fetchHZIncentivizedAd("double-coins");
			}
			else
			{
				Bridge.fetchHZIncentivizedAd("save-me");
			}
            showingAd = false;
			Time.timeScale = 1f;
        }
        else if (state.Equals("failed")) {
            showingAd = false;
			Time.timeScale = 1f;
			Bridge.showMessage("Video not available","Oops, sorry but we are out of videos. Please try again later.");
			
			if (UIManager.Instance.IsPanelSaveMe()) EventManager.OnDeadEnd();
			if(Database.LoadSound())
				EventManager.OnUnpauseAudioListener();
        }
        else if (state.Equals("audio_starting")) {
			if(Database.LoadSound())
				EventManager.OnPauseAudioListener();
        }
        else if (state.Equals("audio_finished")) {
            if(Database.LoadSound())
				EventManager.OnUnpauseAudioListener();
        }
		else if (state.Equals("incentivized_result_complete")) {
			if (!GameplayData.Offgame && UIManager.Instance.IsPanelSaveMe()) {
				EventManager.OnSaveMe(); 
				UIManager.Instance.OpenPanelGameplay();
			}
			else if(UIManager.Instance.IsPanelScore())
			{
				EventManager.OnDoubleScoreCoins();
				doubleCoins = true;
			}
			Time.timeScale = 1f;
			if(Database.LoadSound())
				EventManager.OnUnpauseAudioListener();
		}
		else if (state.Equals("incentivized_result_incomplete")) {
			if (UIManager.Instance.IsPanelSaveMe()) EventManager.OnDeadEnd();	
			Time.timeScale = 1f;
			if(Database.LoadSound())
				EventManager.OnUnpauseAudioListener();
		}
	}
	
	#endregion
}
