/*
 * A click asks UniRate to rate, only if the network is available.
 */
using UnityEngine;

public class UIRateUs : MonoBehaviour {

	private void OnClick(){
		UniRate.Instance.RateIfNetworkAvailable();
	}
}
