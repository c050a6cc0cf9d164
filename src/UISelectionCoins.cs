/*
 * Shows the stored coin total when enabled and reloads it after each save-coins event, so spending
 * or earning coins on the selection screen updates the label.
 */
using UnityEngine;

public class UISelectionCoins : MonoBehaviour {

	private UILabel label;
	
	private void OnEnable(){
		if(label == null){
			label = GetComponent<UILabel>();
		}
		EventManager.SaveCoins += saveCoinsHandler;
		label.text = Database.LoadCoins().ToString();
	}
	
	private void OnDisable(){
		EventManager.SaveCoins -= saveCoinsHandler;
	}
	
	private void saveCoinsHandler(object sender, System.EventArgs e){
		label.text = Database.LoadCoins().ToString();
	}
}
