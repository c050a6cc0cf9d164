// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): an interstitial loads at once, prints when shown and is closed right after.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder { public AdRequest Build() { return new AdRequest(); } }
	}

	public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

	public class InterstitialAd
	{
		string adUnitId;
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		/// <summary>
		/// Raises OnAdLoaded synchronously inside LoadAd and never raises OnAdFailedToLoad, unlike
		/// the SDK, which loads over the network.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			Console.WriteLine("[device] admob interstitial loaded: " + adUnitId);
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("[device] ad shown: admob interstitial " + adUnitId);
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() { loaded = false; }
	}
}
