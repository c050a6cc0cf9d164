/*
 * Shows the run's combo meters, rounded up, each time the label is enabled.
 */
using UnityEngine;

public class UIScoreCombo : MonoBehaviour {

	private UILabel label;
	
	private void OnEnable(){
		if(label == null){
			label = GetComponent<UILabel>();	
		}
		label.text = Mathf.Ceil(GameplayData.ComboMeters).ToString();
	}
}
