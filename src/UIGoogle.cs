/*
 * Opens the Google+ page matching the configured account when clicked, then sets the social
 * network reward flag by whether the device reports a network connection.
 */
using UnityEngine;

public class UIGoogle : MonoBehaviour
{
	void OnClick()
	{
		if( AppEventHandlerData.Instance.account == AppEventHandlerData.Account.AlleTro )
		{
			AlleTro.Bridge.openUrl("https://plus.google.com/+StudioAlphaExample/posts");
		}
		else if( AppEventHandlerData.Instance.account == AppEventHandlerData.Account.Wellanor )
		{
			AlleTro.Bridge.openUrl("https://plus.google.com/+StudioBetaExample/posts");
		}
		else if( AppEventHandlerData.Instance.account == AppEventHandlerData.Account.Dradarel )
		{
			AlleTro.Bridge.openUrl("https://plus.google.com/+StudioGammaExample");
		}
		else if( AppEventHandlerData.Instance.account == AppEventHandlerData.Account.JalviTra )
		{
			AlleTro.Bridge.openUrl("https://plus.google.com/+StudioDeltaExample/posts");
		}
		
		// The flag is set on every click, even when no account matched and no page opened; local
		// network and carrier data both count as connected.
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
			Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			UIManager.Instance.SocialNetworkReward = true;
		}
		else
		{
			UIManager.Instance.SocialNetworkReward = false;
		}
	}
}
