/*
 * Shows the run's coins when enabled, and shows them again one frame after each double-coins
 * event.
 */
using UnityEngine;
using System.Collections;

public class UIScoreCoins : MonoBehaviour {

	private UILabel label;
	
	private void OnEnable(){
		if(label == null){
			label = GetComponent<UILabel>();	
		}
		label.text = GameplayData.Coins.ToString();
		EventManager.DoubleScoreCoins += doubleScoreCoinsHandler;
	}
	
	private void OnDisable(){
		EventManager.DoubleScoreCoins -= doubleScoreCoinsHandler;
	}
	
	private void doubleScoreCoinsHandler(object sender, System.EventArgs e){
		StartCoroutine(delayUpdateCoins());
	}
	
	private IEnumerator delayUpdateCoins(){
		// The wait lets every other handler of the event return before the count is read.
		yield return 0;
		label.text = GameplayData.Coins.ToString();	
	}
}
