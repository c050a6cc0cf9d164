/*
 * Left arrow of the player selector: a click raises a Left selection input, and the sprite is
 * hidden while the first player, index 0, is focused.
 */
using UnityEngine;

public class UISelectLeft : MonoBehaviour {

	private UISprite sp;
	
	private void OnEnable(){
		sp = transform.GetComponent<UISprite>();
		EventManager.FocusPlayer += focusPlayerHandler;
	}
	
	private void OnDisable(){
		EventManager.FocusPlayer -= focusPlayerHandler;
	}
	
	private void focusPlayerHandler(object sender, FocusPlayerEventArgs e){
		sp.enabled = e.FocusedPlayer != 0;
	}
	
	private void OnClick(){
		EventManager.OnSelectionInputKey(InputAction.Left);	
	}
}
