// Stand-in for the game's native bridge (AlleTro.Bridge): sign-in, leaderboard, Heyzap ads, billing (unpaid), notifications, store views and links, printed as a device would show them.
using System;
using System.Collections.Generic;

namespace AlleTro
{
	public static class Bridge
	{
		public static bool SignedIn;
		public static bool IsPlayerConnected { get { return SignedIn; } }
		public static readonly List<string> Notifications = new List<string>();
		public static int BadgeNumber;
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		static readonly HashSet<string> interstitials = new HashSet<string>(), videos = new HashSet<string>();

		public static event Action OnPlayerDisconnected, OnProductViewDismissed;
		public static event Action<bool> OnGameCenterAuth;
		public static event Action<bool, int> OnScoreLoaded;
		public static event Action<string> OnPurchaseSucceeded;
		public static Action<string, string> InterstitialAdDisplayListenerDelegate, IncentivizedAdDisplayListenerDelegate;

		public static void Reset()
		{
			SignedIn = false; BadgeNumber = 0;
			Notifications.Clear(); scores.Clear(); interstitials.Clear(); videos.Clear();
			OnPlayerDisconnected = OnProductViewDismissed = null; OnGameCenterAuth = null; OnScoreLoaded = null; OnPurchaseSucceeded = null;
			InterstitialAdDisplayListenerDelegate = IncentivizedAdDisplayListenerDelegate = null;
		}

		static void Device(string what) { Console.WriteLine("[device] " + what); }

		public static void EnableImmersiveMode() { }
		public static void addEventListener(string eventName) { }
		public static void logEventGoogleAnalytics(string category, string action, string label) { }
		public static void openUrl(string url) { Device("open url: " + url); }
		public static void showMessage(string title, string message) { Device("message: " + title + " - " + message); }

		public static void viewStoreProduct(string url)
		{
			Device("store product shown: " + url);
			OnProductViewDismissed?.Invoke();
		}

		public static void initGameCenterManager()
		{
			Device("sign-in asked: " + (SignedIn ? "signed in" : "not signed in"));
			if (SignedIn) OnGameCenterAuth?.Invoke(true);
		}

		public static void showLeaderboard(string leaderboardId) { Device("leaderboard shown: " + leaderboardId); }
		public static void UnlockAchievement(string achievementId) { Device("achievement unlocked: " + achievementId); }

		public static void reportScore(long score, string leaderboardId)
		{
			Device("score reported: " + score + " to " + leaderboardId);
			scores[leaderboardId] = Math.Max(score, scores.GetValueOrDefault(leaderboardId));
		}

		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			if (SignedIn) OnScoreLoaded?.Invoke(true, (int)scores.GetValueOrDefault(leaderboardId));
		}

		public static void startHeyzapAds(string publisherId, string flags) { }
		public static void setDisplayListenerHeyzapAds(string listener) { }
		public static void showMediationTestSuiteHeyzapAds() { Device("heyzap test suite shown"); }
		public static void fetchHZInterstitialAd(string tag) { interstitials.Add(tag); }
		public static void fetchHZIncentivizedAd(string tag) { videos.Add(tag); }
		public static bool isAvailableHZIncentivizedAd(string tag) { return videos.Contains(tag); }

		public static void showHZInterstitialAd(string tag)
		{
			if (!interstitials.Remove(tag)) { InterstitialAdDisplayListenerDelegate?.Invoke("failed", tag); return; }
			Device("ad shown: heyzap interstitial " + tag);
			InterstitialAdDisplayListenerDelegate?.Invoke("show", tag);
			InterstitialAdDisplayListenerDelegate?.Invoke("hide", tag);
		}

		public static void showHZIncentivizedAd(string tag)
		{
			if (!videos.Remove(tag)) { IncentivizedAdDisplayListenerDelegate?.Invoke("failed", tag); return; }
			Device("ad shown: heyzap rewarded video " + tag);
			IncentivizedAdDisplayListenerDelegate?.Invoke("show", tag);
			IncentivizedAdDisplayListenerDelegate?.Invoke("incentivized_result_complete", tag);
			IncentivizedAdDisplayListenerDelegate?.Invoke("hide", tag);
		}

		public static void buyProduct(string productId) { Device("purchase asked: " + productId + " (unpaid)"); }
		public static void restorePurchases() { Device("restore purchases: nothing restored"); }

		public static void TestCompletePurchase(string productId)
		{
			Device("purchase completed: " + productId);
			OnPurchaseSucceeded?.Invoke(productId);
		}

		public static void RequestNotificationPermissions() { Device("notification permissions asked"); }

		public static void ScheduleNotification(int time, string text, bool sound, int badge)
		{
			Notifications.Add(text);
			Device("notification scheduled in " + time + ": " + text);
		}

		public static void CancelAllLocalNotifications()
		{
			Notifications.Clear();
			Device("notifications cancelled");
		}

		public static void ApplicationIconBadgeNumber(int number) { BadgeNumber = number; }
	}
}
