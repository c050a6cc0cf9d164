/*
 * Drains a fill bar from 1 to 0 over ComboDuration, starting from the race (or tutorial) time of
 * the last slipstream, and empties it when there is no combo.
 */
using UnityEngine;

public class UIComboBar : MonoBehaviour {
	
	private UISprite sprite;
	
	private float comboTime;
	
	private void OnEnable()
	{
		sprite = GetComponent<UISprite>();
		sprite.fillAmount = 1;
		updateComboTime();
	
		EventManager.AddSlipSteam += addSlipSteamHandler;
	}
	
	private void addSlipSteamHandler(object sender, System.EventArgs e)
	{
		updateComboTime();
	}
	
	private void OnDisable()
	{
		EventManager.AddSlipSteam -= addSlipSteamHandler;
		
		sprite.fillAmount = 1;
	}
	
	private void updateComboTime()	{
		// Uses the tutorial clock while the tutorial is active, matching the clock used in Update.
		comboTime = GameplayData.TutorialActive ? GameplayData.TutorialTime : GameplayData.RaceTime;
	}
	
	private void Update()
	{
		if (GameplayData.ComboAmount > 0)
		{
			// E.g. a slipstream at 10, duration 3 and a clock of 11.5 give (10 + 3 - 11.5) / 3 =
			// 0.5.
			sprite.fillAmount = (comboTime+GameplayData.ComboDuration-(GameplayData.TutorialActive ? GameplayData.TutorialTime : GameplayData.RaceTime))/GameplayData.ComboDuration;
		}
		else
		{		
			sprite.fillAmount = 0;
		}
		
	}
}
