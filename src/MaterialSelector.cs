/*
 * Holds an iOS material slot, an Android material slot and a renderer field, and is marked to run
 * in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MaterialSelector : MonoBehaviour {
	public Material materialIOS;
	public Material materialAndroid;

	private MeshRenderer myRenderer;
}
