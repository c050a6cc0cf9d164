/*
 * Shows race progress as a panel whose right edge moves out from its left edge as the player's z
 * position goes from the start checkpoint to the end checkpoint. The full width is measured once
 * in Awake, the bar starts at zero width, and the end-race event shrinks it back to zero.
 */
using UnityEngine;
using System;	// <-- EventArgs

public class UIDistanceBarPanel : MonoBehaviour
{
	private UIPanel panel;
	private int leftAnchor;
	private int rightAnchor;
	private int diffAnchor;
	
	private void Awake()
	{
		this.initialize();
		
		// Zero width until the first frame with a player present.
		this.panel.rightAnchor.absolute = this.leftAnchor;
		EventManager.EndRace += new EventManager.EndRaceEventHandler(this.endRaceHandler);
	}
	private void OnDestroy()
	{
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(this.endRaceHandler);
	}
	private void initialize()
	{
		this.panel = GetComponent<UIPanel>();
		this.leftAnchor = this.panel.leftAnchor.absolute;
		this.rightAnchor = this.panel.rightAnchor.absolute;
		this.diffAnchor = this.rightAnchor - this.leftAnchor;
	}
	
	private void endRaceHandler(object sender, EventArgs e)
	{
		this.panel.rightAnchor.absolute = this.leftAnchor;
	}
	
	private void Update()
	{
		if(GameplayData.Player != null)
		{
			// Example: CheckpointIni 100, CheckpointEnd 300 and z 150 give 0.25; with diffAnchor
			// 400 the right edge sits 100 units past the current left edge.
			float percentage = (GameplayData.Player.transform.position.z - GameplayData.CheckpointIni) / (GameplayData.CheckpointEnd - GameplayData.CheckpointIni);
			this.panel.rightAnchor.absolute = this.panel.leftAnchor.absolute + Mathf.RoundToInt(percentage * this.diffAnchor);
		}
	}
}
