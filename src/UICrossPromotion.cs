/*
 * Opens the store page for the current cross-promotion entry and logs an analytics event with its
 * title. OnProductViewDismissed removes itself from the dismissal event and turns the promotion
 * texture's collider back on.
 */
using UnityEngine;

public class UICrossPromotion : MonoBehaviour
{

	//For Tracking
	public void OnClick ()
	{
		AlleTro.Bridge.viewStoreProduct(CrossPromotion.Instance.GetUrl());
		// The index is logged one-based, so the first entry is reported as 1.
		AlleTro.Bridge.logEventGoogleAnalytics("CrossPromotion",CrossPromotion.Instance.GetTitle(),(CrossPromotion.Instance.GetIndex()+1).ToString());		
		
		DisableButton();		
	}
	
	public void OnDestroy()
	{		
	}
	
	public void OnProductViewDismissed()
	{
		AlleTro.Bridge.OnProductViewDismissed -= OnProductViewDismissed;
		CrossPromotion.Instance.crossPromotionTexture.GetComponent<BoxCollider>().enabled = true;
	}
	
	void DisableButton()
	{				
	}
}
