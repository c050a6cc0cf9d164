/*
 * Wraps one Google Mobile Ads interstitial. Create builds it for an ad unit id, the four events
 * pass subscriptions straight through to it, and callers request, show and finally destroy it.
 */
using System;
using GoogleMobileAds.Api;

public class AdMobAds
{
	InterstitialAd interstitial;

	public static AdMobAds Create(string adUnitId)
	{
		AdMobAds ads = new AdMobAds();
		ads.interstitial = new InterstitialAd(adUnitId);
		return ads;
	}

	public event EventHandler<EventArgs> OnAdLoaded
	{
		add { interstitial.OnAdLoaded += value; }
		remove { interstitial.OnAdLoaded -= value; }
	}

	public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad
	{
		add { interstitial.OnAdFailedToLoad += value; }
		remove { interstitial.OnAdFailedToLoad -= value; }
	}

	public event EventHandler<EventArgs> OnAdOpening
	{
		add { interstitial.OnAdOpening += value; }
		remove { interstitial.OnAdOpening -= value; }
	}

	public event EventHandler<EventArgs> OnAdClosed
	{
		add { interstitial.OnAdClosed += value; }
		remove { interstitial.OnAdClosed -= value; }
	}

	public void requestAdmobAd()
	{
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public void showAdmobAd()
	{
		// Does nothing until a requested ad has loaded; OnAdLoaded signals when Show will work.
		if (interstitial.IsLoaded()) interstitial.Show();
	}

	public void destroyAdMobAd()
	{
		// Nothing here recreates the interstitial, so after this a new wrapper from Create is
		// needed.
		interstitial.Destroy();
	}
}
