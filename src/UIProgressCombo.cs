/*
 * Colors a row of bars by the focused player's combo upgrade level and shows either the upgrade
 * button or the max label. Focus and combo-upgrade events carry a player index, which is stored
 * for the unlock events that carry none. Each event starts a coroutine that recolors the bars one
 * frame later and also sets the button state at once.
 */
using UnityEngine;
using System.Collections;

public class UIProgressCombo : MonoBehaviour {

	public UISprite[] bars;
	public Color gotIt;
	public Color canGetIt;
	public Color dontEvenDreamAboutIt;
	public GameObject upgradeBtt;
	public GameObject maxLb;
	/// <summary>
	/// Last index seen in a focus or combo-upgrade event; it stays 0 until the first one arrives.
	/// </summary>
	private int focusedPlayer;

	private void OnEnable(){
		EventManager.FocusPlayer += focusPlayerHandler;		
		EventManager.UpgradeCombo += upgradeComboHandler;
		EventManager.UnlockPlayer += unlockPlayerHandler;
		EventManager.UnlockAll += unlockAllHandler;
	}
	
	private void OnDisable(){
		EventManager.FocusPlayer -= focusPlayerHandler;
		EventManager.UpgradeCombo -= upgradeComboHandler;
		EventManager.UnlockPlayer -= unlockPlayerHandler;
		EventManager.UnlockAll -= unlockAllHandler;
	}	
	
	private void focusPlayerHandler(object sender, FocusPlayerEventArgs e){
		StartCoroutine(updateProgress(e.FocusedPlayer));
		updateUI(e.FocusedPlayer);	
		focusedPlayer = e.FocusedPlayer;
	}
	
	private void upgradeComboHandler(object sender, UpgradeEventArgs e){
		StartCoroutine(updateProgress(e.FocusedPlayer));
		updateUI(e.FocusedPlayer);		
		focusedPlayer = e.FocusedPlayer;
	}
	
	private void unlockPlayerHandler(object sender, UnlockPlayerEventArgs e){
		StartCoroutine(updateProgress(focusedPlayer));
		updateUI(focusedPlayer);
	}
	
	private void unlockAllHandler(object sender, System.EventArgs e){
		StartCoroutine(updateProgress(focusedPlayer));
		updateUI(focusedPlayer);
	}
	
	private IEnumerator updateProgress(int focusedPlayer){
		// Waiting one frame lets every other handler of the same event return before the levels
		// are read.
		yield return 0;
		int currentLevel = CoreConfig.Instance.players[focusedPlayer].combo.upgrade.CurrentLevel;
		int maxLevel = CoreConfig.Instance.players[focusedPlayer].combo.upgrade.MaxUpgradeableLevel;
		for(int i = 0; i < bars.Length; ++i){
			// Example: current level 2, max 4 and five bars give bars 0-1 gotIt, bars 2-3 canGetIt
			// and bar 4 dontEvenDreamAboutIt.
			if(i < currentLevel){
				bars[i].color = gotIt;
			} else if(i < maxLevel){
				bars[i].color = canGetIt;
			} else {
				bars[i].color = dontEvenDreamAboutIt;
			}
		}
	}
	
	private void updateUI(int focusedPlayer){
		// A locked player sees neither the button nor the label; an unlocked one sees exactly one
		// of them, the max label once the current level reaches the max.
		if(Database.LoadUnlockPlayer(focusedPlayer) || Database.LoadUnlockAll()){
			if(CoreConfig.Instance.players[focusedPlayer].combo.upgrade.CurrentLevel < CoreConfig.Instance.players[focusedPlayer].combo.upgrade.MaxUpgradeableLevel){
				maxLb.SetActive(false);
				upgradeBtt.SetActive(true);
			} else {
				maxLb.SetActive(true);
				upgradeBtt.SetActive(false);
			}
		} else {
			maxLb.SetActive(false);
			upgradeBtt.SetActive(false);
		}
	}
}
