/*
 * Keeps the BoxCollider the size of the sprite plus addX and addY padding, checked every frame
 * with the collider's depth unchanged. E.g. a 200x80 sprite with the defaults gives a 300x180
 * collider.
 */
using UnityEngine;

public class UIAdjustCollider : MonoBehaviour {

	
	public int addX = 100;
	public int addY = 100;
	private UISprite myBelovedSprite;
	private BoxCollider myBolevedCollider;
	
	// Use this for initialization
	void Start () {
		myBelovedSprite = GetComponent<UISprite>();
		myBolevedCollider = GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		if(myBolevedCollider.size.x != myBelovedSprite.width + addX || myBolevedCollider.size.y != myBelovedSprite.height + addY)
		{
			myBolevedCollider.size = new Vector3 (myBelovedSprite.width + addX, myBelovedSprite.height + addY, myBolevedCollider.size.z);
		}
	}
}
