/*
 * Each frame, tints this sprite white while the parent's UIButton is enabled and grey while it is
 * disabled.
 */
using UnityEngine;

public class UISpriteOnButton : MonoBehaviour {

	private UISprite mySprite;
	private UIButton parentButton;
	
	void Start () {
		mySprite = GetComponent<UISprite>();
		// The parent is looked up once in Start, so it must carry a UIButton by then.
		parentButton = transform.parent.GetComponent<UIButton>();
	}

	void Update () {
		if(parentButton.enabled){
			mySprite.color = Color.white;
		} else {
			mySprite.color = Color.grey;
		}
	}
}
