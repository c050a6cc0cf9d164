/*
 * Shows the run's explosion meters, rounded up, each time the label is enabled.
 */
using UnityEngine;

public class UIScoreExplosions : MonoBehaviour {

	private UILabel label;
	
	private void OnEnable(){
		if(label == null){
			label = GetComponent<UILabel>();	
		}
		label.text = Mathf.Ceil(GameplayData.ExplosionsMeters).ToString();
	}
}
