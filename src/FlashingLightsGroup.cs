/*
 * Shows the renderers one at a time in a repeating cycle, moving to the next each time
 * flashDuration elapses. OnEnable resets the cycle so that only index 0 is visible.
 */
using UnityEngine;

public class FlashingLightsGroup : MonoBehaviour {
	public float flashDuration = 0.15f;
	float flashTime;
	public MeshRenderer[] renderers;
	int renderActive;

	void OnEnable () {
		for (int i=0; i<renderers.Length; i++) {
			if (i==0) {
				renderers [i].enabled = true;
			} else {
				renderers [i].enabled = false;
			}

		}

		// With flashTime at 0, the first Update after enabling compares against game start, so the
		// first switch follows almost at once.
		flashTime = 0f;
		renderActive = 0;

	}

	
	// Update is called once per frame
	void Update () {
		if (Time.time - flashTime > flashDuration) {
			
			renderers[renderActive].enabled = false;
			// The modulo wraps the index. With 3 renderers, index 2 becomes (2+1)%3 = 0.
			renderActive = (renderActive+1)%renderers.Length;
			renderers[renderActive].enabled = true;

			flashTime = Time.time;
		}
	}
}
