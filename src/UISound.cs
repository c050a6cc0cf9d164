/*
 * Shows the on or off icon to match the stored sound setting.
 */
using UnityEngine;

public class UISound : MonoBehaviour {

	public UISprite iconOn;
	public UISprite iconOff;
	
	private void OnEnable(){
		setSprite();
	}
	
	private void setSprite(){
		if(Database.LoadSound()){
			iconOn.enabled = true;
			iconOff.enabled = false;
		} else {
			iconOn.enabled = false;
			iconOff.enabled = true;
		}
	}
	
	private	void OnClick(){
		// The switch event is raised first, so setSprite reads the setting as the event handlers
		// left it.
		EventManager.OnSwitchSound();
		setSprite();
	}
}
