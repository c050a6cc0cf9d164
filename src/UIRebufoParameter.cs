/*
 * Fills a sprite in proportion to the focused player's comboSpeedInc, relative to all players. On
 * the first focus event, the range over every player is computed and cached, and it is never
 * recomputed.
 */
using UnityEngine;

public class UIRebufoParameter : MonoBehaviour {

	private UISprite sprite;
	private float minValue;
	private float maxValue;
	private bool initialized;
	
	private void OnEnable(){
		EventManager.FocusPlayer += focusPlayerHandler;
	}
	
	private void OnDisable(){
		EventManager.FocusPlayer -= focusPlayerHandler;
	}
	
	private void focusPlayerHandler(object sender, FocusPlayerEventArgs e){
		if(!initialized){
			init();
		}		
		// Example: values 5, 8 and 11 give a range of 2 to 11, so the player with 5 fills 3/9,
		// about 0.33, and the player with 11 fills 1.
		sprite.fillAmount = (CoreConfig.Instance.players[e.FocusedPlayer].combo.comboSpeedInc - minValue)/(maxValue - minValue);
	}
	
	private void init(){
		initialized = true;
		sprite = GetComponent<UISprite>();		
		// Subtracting 3 keeps the lowest player's bar partly filled instead of empty.
		this.minValue = getMin() - 3;
		this.maxValue = getMax();
	}
	
	private float getMin(){
		float min = 1000000;
		for(int i = 0; i < CoreConfig.Instance.players.Count; ++i){
			if(min > CoreConfig.Instance.players[i].combo.comboSpeedInc){
				min = CoreConfig.Instance.players[i].combo.comboSpeedInc;
			}
		}
		return min;
	}
	
	private float getMax(){
		float max = -1000000;
		for(int i = 0; i < CoreConfig.Instance.players.Count; ++i){
			if(max < CoreConfig.Instance.players[i].combo.comboSpeedInc){
				max = CoreConfig.Instance.players[i].combo.comboSpeedInc;
			}
		}
		return max;
	}
}
