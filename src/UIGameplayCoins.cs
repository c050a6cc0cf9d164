/*
 * Keeps a label in step with the coin count, updating one frame after each coin event, and on
 * enable clears it to 0 when GameplayData.SaveMeCount is zero.
 */
using UnityEngine;
using System;	// <-- EventArgs
using System.Collections;

public class UIGameplayCoins : MonoBehaviour
{
	private UILabel label;
	
	private void OnEnable()
	{
		this.label = GetComponent<UILabel>();
		
		EventManager.TakeCoin += new EventManager.TakeCoinEventHandler(this.takeCoinHandler);
		
		this.StartCoroutine(this.resetLabel());
	}
	private IEnumerator resetLabel()
	{
		// yield return 0 waits one frame, so SaveMeCount is checked as it stands on the next
		// frame.
		yield return 0;
		
		if(GameplayData.SaveMeCount == 0)
		{
			this.label.text = "0";
		}
	}
	
	private void OnDisable()
	{
		EventManager.TakeCoin -= new EventManager.TakeCoinEventHandler(this.takeCoinHandler);
	}
	
	private void takeCoinHandler(object sender, TakeCoinEventArgs e)
	{
		this.StartCoroutine(this.updateCoin());
	}
	private IEnumerator updateCoin()
	{
		// Coins is read a frame after the event, so changes made later in the same frame are
		// shown.
		yield return 0;
		
		this.label.text = GameplayData.Coins.ToString();
	}
}
