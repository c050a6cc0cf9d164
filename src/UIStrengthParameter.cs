/*
 * Fills a sprite in proportion to the magnitude of the focused player's hitSpeedDec, relative to
 * all players. The range is computed and cached on the first focus event.
 */
using UnityEngine;

public class UIStrengthParameter : MonoBehaviour {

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
		// Example: values -4 and -6 have magnitudes 4 and 6, which give a range of -6 to 6. The
		// player with -4 then fills 10/12, about 0.83.
		sprite.fillAmount = (Mathf.Abs(CoreConfig.Instance.players[e.FocusedPlayer].hit.hitSpeedDec) - minValue)/(maxValue - minValue);
	}
	
	private void init(){
		initialized = true;
		sprite = GetComponent<UISprite>();		
		// Subtracting 10 keeps the weakest player's bar partly filled.
		this.minValue = getMin() - 10;
		this.maxValue = getMax();
	}
	
	private float getMin(){
		float min = 1000000;
		for(int i = 0; i < CoreConfig.Instance.players.Count; ++i){
			if(min > Mathf.Abs(CoreConfig.Instance.players[i].hit.hitSpeedDec)){
				min = Mathf.Abs(CoreConfig.Instance.players[i].hit.hitSpeedDec);
			}
		}
		return min;
	}
	
	private float getMax(){
		float max = -1000000;
		for(int i = 0; i < CoreConfig.Instance.players.Count; ++i){
			if(max < Mathf.Abs(CoreConfig.Instance.players[i].hit.hitSpeedDec)){
				max = Mathf.Abs(CoreConfig.Instance.players[i].hit.hitSpeedDec);
			}
		}
		return max;
	}
}
