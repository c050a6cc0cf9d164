/*
 * Reports this turbo object through the take-turbo event every time a Player-layer collider enters
 * its trigger.
 */
using UnityEngine;

public class TurboTrigger : MonoBehaviour 
{
	private int playerLayer;
	
	private void Awake()
	{
		playerLayer = LayerMask.NameToLayer("Player");
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == playerLayer)
		{
			EventManager.OnTakeTurbo(gameObject);
		}
	}
}
