/*
 * Same combo timer as UIComboBar, but shown by narrowing the panel: the right anchor moves toward
 * the left anchor as the time runs out. Enabling and disabling restore the full width.
 */
using UnityEngine;

public class UIComboBarPanel : MonoBehaviour {
	
	private UIPanel panel;
	
	private float comboTime;
	
	int leftAnchor;
	int rightAnchor;
	int diffAnchor;
	
	/// <summary>
	/// The original anchor gap is measured only once, so later narrowing does not change the full
	/// width.
	/// </summary>
	bool init;
	
	private void OnEnable()
	{
		if(!init)
			initialize();
		
		panel.rightAnchor.absolute = panel.leftAnchor.absolute + diffAnchor;
		
		EventManager.AddSlipSteam += addSlipSteamHandler;
		updateComboTime();
	}
	
	void initialize()
	{
		init = true;
		panel = GetComponent<UIPanel>();
		leftAnchor = panel.leftAnchor.absolute;
		rightAnchor = panel.rightAnchor.absolute;
		diffAnchor = rightAnchor - leftAnchor;
	}
	
	void addSlipSteamHandler(object sender, System.EventArgs e)
	{
		updateComboTime();
	}
	
	void OnDisable()
	{
		EventManager.AddSlipSteam -= addSlipSteamHandler;
		panel.rightAnchor.absolute = panel.leftAnchor.absolute + diffAnchor;
	}
	
	void updateComboTime()
	{
		comboTime = GameplayData.TutorialActive ? GameplayData.TutorialTime : GameplayData.RaceTime;
	}
	
	void Update()
	{		
		float amount = 0;
		if (GameplayData.ComboAmount > 0)
		{
			amount = (comboTime+GameplayData.ComboDuration-(GameplayData.TutorialActive ? GameplayData.TutorialTime : GameplayData.RaceTime))/GameplayData.ComboDuration;
		}
		
		// E.g. a full gap of 400 and an amount of 0.5 put the right edge 200 units from the left;
		// with no combo the panel closes to zero width.
		panel.rightAnchor.absolute = panel.leftAnchor.absolute + Mathf.RoundToInt(amount*diffAnchor);		
	}
}
