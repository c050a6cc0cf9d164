/*
 * Gift button that opens the link of the ad object named RevMob; while enabled, a failure event
 * from that source shows a promotion instead.
 */
using UnityEngine;
using System;	// <-- EventArgs

public class UIGift : MonoBehaviour
{
	void OnEnable()
	{
		EventManager.RevMobFailed += new EventManager.RevMobFailedEventHandler(this.revMobFailedHandler);
	}
	void OnDisable()
	{
		EventManager.RevMobFailed -= new EventManager.RevMobFailedEventHandler(this.revMobFailedHandler);
	}
	void OnClick()
	{
		// Looked up by name on every click rather than cached.
		RevMobAds revMob = GameObject.Find("RevMob").GetComponent<RevMobAds>();
		
		revMob.openLink();
	}
	public void revMobFailedHandler(object sender, EventArgs e)
	{
		AdsManager.ShowPromotion(true);
	}
}
