/*
 * Caches its Renderer in Start and resets timer to zero on each enable. speed and flipDirection
 * are inspector settings.
 */
using UnityEngine;

public class MovingReflections : MonoBehaviour {
	public float speed = 2f;

	float timer;
	Renderer myRenderer;
	public bool flipDirection;
	
	void Start () {
		myRenderer = GetComponent<Renderer>();
	
	}
	
	void OnEnable () {
		timer = 0f;
	}
}
