/*
 * Switches itself off whenever it is enabled; a click calls the bridge's mediation test-suite
 * method.
 */
using UnityEngine;

public class UITestAds : MonoBehaviour {

	void OnEnable () {
		gameObject.SetActive(false);
	}

	private void OnClick(){
		AlleTro.Bridge.showMediationTestSuiteHeyzapAds();
	}
}
