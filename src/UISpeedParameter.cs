/*
 * Fills a sprite in proportion to the focused player's upgraded speed, relative to all players. On
 * the first focus event, the range over every player is computed and cached, and it is not
 * recomputed afterwards.
 */
using UnityEngine;

public class UISpeedParameter : MonoBehaviour {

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
		// Example: speeds 20, 30 and 40 give a range of 10 to 40, so the player with 30 fills
		// 20/30, about 0.67.
		sprite.fillAmount = (CoreConfig.Instance.players[e.FocusedPlayer].speed.SpeedPlayerUpgraded - minValue)/(maxValue - minValue);
	}
	
	private void init(){
		initialized = true;
		sprite = GetComponent<UISprite>();		
		// Subtracting 10 keeps the slowest player's bar partly filled.
		this.minValue = getMin() - 10;
		this.maxValue = getMax();
	}
	
	private float getMin(){
		float min = 1000000;
		for(int i = 0; i < CoreConfig.Instance.players.Count; ++i){
			if(min > CoreConfig.Instance.players[i].speed.SpeedPlayerUpgraded){
				min = CoreConfig.Instance.players[i].speed.SpeedPlayerUpgraded;
			}
		}
		return min;
	}
	
	private float getMax(){
		float max = -1000000;
		for(int i = 0; i < CoreConfig.Instance.players.Count; ++i){
			if(max < CoreConfig.Instance.players[i].speed.SpeedPlayerUpgraded){
				max = CoreConfig.Instance.players[i].speed.SpeedPlayerUpgraded;
			}
		}
		return max;
	}
}
