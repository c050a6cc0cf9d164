/*
 * A click asks the bridge to restore earlier purchases.
 */
using UnityEngine;

public class UIRestore : MonoBehaviour {

	private void OnClick(){
		AlleTro.Bridge.restorePurchases();
	}
}
