/*
 * Shows the run's turbo meters, rounded up, each time the label is enabled.
 */
using UnityEngine;

public class UIScoreTurbo : MonoBehaviour {

	private UILabel label;
	
	private void OnEnable(){
		if(label == null){
			label = GetComponent<UILabel>();	
		}
		label.text = Mathf.Ceil(GameplayData.TurboMeters).ToString();
	}
}
