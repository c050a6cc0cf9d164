/*
 * Slides a marker sprite from iniLeftAnchor toward endLeftAnchor in step with the player's z
 * progress between the two checkpoints, keeping the width the sprite had in the editor. Awake and
 * the end-race event both put it back at the start position.
 */
using UnityEngine;
using System;	// <-- EventArgs

public class UIDistancePos : MonoBehaviour
{
	private UISprite sprite;
	public int iniLeftAnchor;
	public int endLeftAnchor;
	private int diffAnchor;
	private int sizeAnchor;
	
	private void Awake()
	{
		this.initialize();
		
		this.sprite.leftAnchor.absolute = this.iniLeftAnchor;
		this.sprite.rightAnchor.absolute = this.iniLeftAnchor + this.sizeAnchor;
		EventManager.EndRace += new EventManager.EndRaceEventHandler(this.endRaceHandler);
	}
	private void OnDestroy()
	{
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(this.endRaceHandler);
	}
	private void initialize()
	{
		this.sprite = GetComponent<UISprite>();
		// Measured before Awake moves the anchors, so the editor layout sets the marker width.
		this.sizeAnchor = this.sprite.rightAnchor.absolute - this.sprite.leftAnchor.absolute;
		this.diffAnchor = this.endLeftAnchor - this.iniLeftAnchor;
	}
	
	private void endRaceHandler(object sender, EventArgs e)
	{
		this.sprite.leftAnchor.absolute = this.iniLeftAnchor;
		this.sprite.rightAnchor.absolute = this.iniLeftAnchor + this.sizeAnchor;
	}
	
	private void Update()
	{
		if(GameplayData.Player != null)
		{
			float percentage = (GameplayData.Player.transform.position.z - GameplayData.CheckpointIni) / (GameplayData.CheckpointEnd - GameplayData.CheckpointIni);
			// Caps progress at 1 so the marker stops at endLeftAnchor once the player passes the
			// end checkpoint.
			if(percentage > 1)
				percentage = 1;
			// Example: iniLeftAnchor 0, endLeftAnchor 300 and progress 0.5 put the left edge at
			// 150 and the right edge at 150 plus sizeAnchor.
			this.sprite.leftAnchor.absolute = this.iniLeftAnchor + Mathf.RoundToInt(percentage * this.diffAnchor);
			this.sprite.rightAnchor.absolute = this.sprite.leftAnchor.absolute + this.sizeAnchor;
		}
	}
}
