/*
 * Raises the checkpoint-crossing event when a Player-layer collider enters this trigger, at most
 * once until the object is enabled again.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour 
{
	private int playerLayer;
	private bool used;

	private void Awake()
	{
		playerLayer = LayerMask.NameToLayer("Player");
	}
	
	private void OnEnable()
	{
		used = false;
	}

	void OnTriggerEnter(Collider col)
	{
		if (!used && col.gameObject.layer == playerLayer)
		{
			used = true;
			EventManager.OnCheckpointCrossing();
		}
	}
}
