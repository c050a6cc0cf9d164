/*
 * Shows the combo count as "x" followed by the number, replaying a scale tween when enabled and
 * after each slipstream. Disabling clears the label.
 */
using UnityEngine;
using System.Collections;

public class UIComboNumber : MonoBehaviour {
	
	private UILabel label;
	private TweenScale tween;
	
	
	void OnEnable()
	{
		label = GetComponent<UILabel>();
		tween = GetComponent<TweenScale>();
		resetCombo();
		EventManager.AddSlipSteam += addSlipSteamHandler;
		StartCoroutine(updateCombo());
	}
	
	void addSlipSteamHandler(object sender, System.EventArgs e)	{
		StartCoroutine(updateCombo());
	}
	
	void OnDisable()	{
		resetCombo();
		EventManager.AddSlipSteam -= addSlipSteamHandler;
		
		label.text = string.Empty;
	}
	
	IEnumerator updateCombo()	{
		// Waits one frame, so ComboAmount is read a frame after the trigger.
		yield return 0;
		label.text = "x"+GameplayData.ComboAmount;
		tween.ResetToBeginning();
		tween.PlayForward();
	}
	
	void resetCombo() {
		label.text = string.Empty;
	}
}
