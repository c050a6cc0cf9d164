using UnityEngine;

public class UILabelOnButton : MonoBehaviour
{
	private UILabel myLabel;
	private UIButton myFriend;
	private Color disabledColor = new Color(0.6f, 0.6f, 0.6f, 1);
	
	void Start()
	{
		this.myLabel = GetComponent<UILabel>();
		this.myFriend = this.transform.parent.GetComponent<UIButton>();
	}
	void Update()
	{
		if(this.myFriend.enabled)
		{
			this.myLabel.color = Color.white;
		}
		else
		{
			this.myLabel.color = this.disabledColor;
		}
	}
}
