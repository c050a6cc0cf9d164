/*
 * Shows the run's distance in meters, rounded up, each time the label is enabled.
 */
using UnityEngine;

public class UIScoreDistance : MonoBehaviour {

	private UILabel label;
	
	private void OnEnable(){
		if(label == null){
			label = GetComponent<UILabel>();	
		}
		label.text = Mathf.Ceil(GameplayData.DistanceMeters).ToString();
	}
}
