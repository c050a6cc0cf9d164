/*
 * Makes this object's MeshRenderer blink: each frame, Update checks the elapsed time and flips
 * visibility once more than flashDuration seconds have passed since the last flip.
 */
using UnityEngine;

public class FlashingLights : MonoBehaviour {
	public float flashDuration = 0.15f;
	float flashTime;
	MeshRenderer myRenderer;

	void OnEnable () {
		myRenderer = GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - flashTime > flashDuration) {
			myRenderer.enabled = !myRenderer.enabled;
			flashTime = Time.time;
		}
	}
}
