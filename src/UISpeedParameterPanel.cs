/*
 * Sizes a panel by the focused player's upgraded speed, relative to all players. It moves the
 * right anchor while the left anchor stays fixed. On the first focus event, the speed range and
 * the panel's starting anchor span are cached, so that starting width stays the full-scale width.
 */
using UnityEngine;

public class UISpeedParameterPanel : MonoBehaviour {

	private UIPanel panel;
	private float minValue;
	private float maxValue;	
	private int leftAnchor;
	private int rightAnchor;
	private int diffAnchor;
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
		float fraction = (CoreConfig.Instance.players[e.FocusedPlayer].speed.SpeedPlayerUpgraded - minValue)/(maxValue - minValue);		
		// Example: anchors 0 and 200 give a span of 200, and a fraction of 0.667 places the right
		// anchor at 133.
		panel.rightAnchor.absolute = panel.leftAnchor.absolute + Mathf.RoundToInt(fraction * diffAnchor);
	}
	
	private void init(){
		initialized = true;
		panel = GetComponent<UIPanel>();
		leftAnchor = panel.leftAnchor.absolute;
		rightAnchor = panel.rightAnchor.absolute;
		diffAnchor = rightAnchor - leftAnchor;
		// Subtracting 10 keeps the slowest player's panel from collapsing to zero width.
		minValue = getMin() - 10;
		maxValue = getMax();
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
