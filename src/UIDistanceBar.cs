/*
 * Fills a bar with the player's progress between the two checkpoints along z and empties it at
 * race end.
 */
using UnityEngine;

public class UIDistanceBar : MonoBehaviour {
	
	
	private UISprite sprite;
	
	private void Awake()
	{
		sprite = GetComponent<UISprite>();
		sprite.fillAmount = 0;
		EventManager.EndRace += endRaceHandler;
	}
	
	private void OnDestroy()
	{
		EventManager.EndRace -= endRaceHandler;
	}
	
	private void endRaceHandler(object sender, System.EventArgs e)	{
		sprite.fillAmount = 0;
	}
	
	private void Update()	{
		if (GameplayData.Player != null) {
			// E.g. checkpoints at 0 and 1000 and a player at 250 give a fill of 0.25.
			sprite.fillAmount = (GameplayData.Player.transform.position.z-GameplayData.CheckpointIni)/(GameplayData.CheckpointEnd-GameplayData.CheckpointIni);
		}
	}
}
