/*
 * Shows a promotion icon in a UI texture once the promotion list arrives through an asynchronous
 * callback, and moves to the next icon on each EndRace event. Start subscribes to EndRace, hides
 * the widget and starts the download; OnDestroy unsubscribes. The index field points into
 * iconPromotions and is shared by the getters, which return an empty string until a list has
 * arrived.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Parse;

using AlleTro;

public class CrossPromotion : MonoBehaviour {

	private static CrossPromotion instance;
	
	public UISprite crossPromotion;
	public UITexture crossPromotionTexture;
	
	private List<IconPromotion> iconPromotions;
	private int index;

	public static CrossPromotion Instance
	{ 
		get{ return instance;}
	}

	void Awake()
	{
		instance = this;
	}

	void Start () {
		EventManager.EndRace += new EventManager.EndRaceEventHandler(endRaceHandler);
		
		initCrossPromotion();
	}

	void OnDestroy () {
		// Removal works with a new delegate instance because delegates compare equal by target and
		// method.
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(endRaceHandler);
	}

	void endRaceHandler (object sender, EventArgs e) {
		changeCrossPromotion();
	}

	void initCrossPromotion(){
		// Stays hidden until the download callback succeeds; a null or invalid result leaves it
		// hidden.
		DisableCrossPromotion();

		gameObject.AddComponent<ParseInitializeBehaviour>();
		ParseClient.Initialize ("YOUR_PARSE_APPLICATION_ID", string.Empty, "https://parse.example/parse/");
		DownloadCrossPromotion();
	}

	void DownloadCrossPromotion()
	{
		CrossPromotionsController.GetPromotions("DodgePro", delegate(Promotions promotions) {
			if (promotions != null && promotions.IsValidPromotion<IconPromotion>())
			{
				iconPromotions = promotions.GetPromotionList<IconPromotion>();
				if (iconPromotions.Count >= 0)
				{
					// Random order
					for (int i = 0; i < iconPromotions.Count; i++) {
						IconPromotion temp = iconPromotions[i];
						int randomIndex = UnityEngine.Random.Range(i, iconPromotions.Count);
						iconPromotions[i] = iconPromotions[randomIndex];
						iconPromotions[randomIndex] = temp;
					}
					// Order by user definition
					iconPromotions.Sort(delegate(IconPromotion iPromo1, IconPromotion iPromo2) {
						return iPromo1.order.CompareTo(iPromo2.order);
					});
					index = 0;
					setIcon();
					ShowCrossPromotion();
				}
			}
		});
	}

	public void DisableCrossPromotion(){
		crossPromotion.enabled = false;
		crossPromotionTexture.gameObject.SetActive(false);
	}

	public bool IsCrossPromotionEnabled(){
		return crossPromotion.enabled;
	}

	public void ShowCrossPromotion(){
		crossPromotionTexture.gameObject.SetActive(true);
		crossPromotion.enabled = true;
	}

	public void changeCrossPromotion(){
		if(iconPromotions != null && iconPromotions.Count > 0){
			// Wraps around: with 3 promotions, index 2 becomes 0.
			index = (index + 1) % iconPromotions.Count;
			setIcon();
		}
	}

	public int GetIndex(){
		return index;
	}

	public string GetUrl(){
		if(iconPromotions != null && iconPromotions.Count > 0){
			return iconPromotions[index].url;
		}
		return string.Empty;
	}

	public string GetTitle(){
		if(iconPromotions != null && iconPromotions.Count > 0){
			return iconPromotions[index].title;
		}
		return string.Empty;
	}
	
	private void setIcon(){
		if(iconPromotions != null && iconPromotions.Count > 0){
			crossPromotionTexture.mainTexture = iconPromotions[index].icon;
		}
	}
}
