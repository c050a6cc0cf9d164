/*
 * Shows the distance total rounded up and never below zero, refreshing at most about twenty times
 * a second.
 */
using UnityEngine;

public class UIGameplayScore : MonoBehaviour
{
	private UILabel label;
	private float updateT;
	
	private void Start()
	{
		this.label = GetComponent<UILabel>();
	}
	private void Update()
	{
		// updateT starts at 0, so the first refresh comes once Time.time passes 0.05; TotalMeters
		// 12.3 shows as 13.
		if(Time.time - this.updateT > 0.05f)
		{
			this.updateT = Time.time;
			
			this.label.text = Mathf.Ceil((GameplayData.TotalMeters < 0 ) ? 0 : GameplayData.TotalMeters).ToString();
		}
	}
}
