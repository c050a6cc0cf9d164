/*
 * Shows the stored highscore rounded up, reloading it each time the object is enabled and whenever
 * the highscore update event fires while enabled.
 */
using UnityEngine;
using System;	// <-- EventArgs

public class UIHighscore : MonoBehaviour
{
	private UILabel label;

	void OnEnable()
	{
		EventManager.UpdateUIHighscore += new EventManager.UpdateUIHighscoreEventHandler(this.updateUIHighscoreHandler);
		
		// The label is fetched once and kept across later enables.
		if(this.label == null)
		{
			this.label = GetComponent<UILabel>();
		}
		
		label.text = Mathf.Ceil(Database.LoadHighscore()).ToString();
	}

	void OnDisable()
	{
		EventManager.UpdateUIHighscore -= new EventManager.UpdateUIHighscoreEventHandler(this.updateUIHighscoreHandler);
	}
	
	private void updateUIHighscoreHandler(object sender, EventArgs e)
	{
		this.label.text = Mathf.Ceil(Database.LoadHighscore()).ToString();
	}
	
}
