/*
 * Shows the seconds left before the checkpoint time with a trailing double quote, or nothing while
 * off game.
 */
using UnityEngine;

public class UIGameplayTime : MonoBehaviour
{
	private UILabel label;
	
	private void Start()
	{
		this.label = GetComponent<UILabel>();
	}
	private void Update()
	{
		if(GameplayData.Offgame)
		{
			this.label.text = string.Empty;
			return;
		}
		
		// Example: CheckpointTime 30 and RaceTime 27.4 leave 2.6, shown as 3 and a double quote;
		// negative remainders show 0.
		this.label.text = Mathf.Ceil(((GameplayData.CheckpointTime - GameplayData.RaceTime) < 0 ) ? 0 : (GameplayData.CheckpointTime - GameplayData.RaceTime)).ToString() + '\"';
	}
}
