/*
 * Stores the most recently awakened instance, also in edit mode, in a static field read through
 * Instance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InitializeParseInEditor : MonoBehaviour
{
	private static InitializeParseInEditor instance = null;

	public static InitializeParseInEditor Instance
	{
		get {
			return instance;
		}
	}

	// Use this for initialization
	private void Awake ()
	{
		instance = this;
	}	
}
