/*
 * Opens the Facebook page matching the configured account when clicked, then sets the social
 * network reward flag by whether the device reports a network connection.
 */
using UnityEngine;

public class UIFacebook : MonoBehaviour
{
	
	void OnClick()
	{
		if( AppEventHandlerData.Instance.account == AppEventHandlerData.Account.AlleTro )
		{
			AlleTro.Bridge.openUrl("https://www.facebook.com/StudioAlphaExample");
		}
		else if( AppEventHandlerData.Instance.account == AppEventHandlerData.Account.Wellanor )
		{
			AlleTro.Bridge.openUrl("https://www.facebook.com/StudioBetaExample");
		}
		else if( AppEventHandlerData.Instance.account == AppEventHandlerData.Account.Dradarel )
		{
			AlleTro.Bridge.openUrl("https://www.facebook.com/StudioGammaExample");
		}
		else if( AppEventHandlerData.Instance.account == AppEventHandlerData.Account.JalviTra )
		{
			AlleTro.Bridge.openUrl("https://www.facebook.com/StudioDeltaExample");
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
