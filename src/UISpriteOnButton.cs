using UnityEngine;

public class UISpriteOnButton : MonoBehaviour {

	private UISprite mySprite;
	private UIButton myFriend;
	
	void Start () {
		mySprite = GetComponent<UISprite>();
		myFriend = transform.parent.GetComponent<UIButton>();
	}

	void Update () {
		if(myFriend.enabled){
			mySprite.color = Color.white;
		} else {
			mySprite.color = Color.grey;
		}
	}
}
