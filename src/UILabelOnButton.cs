/*
 * Greys its label whenever the UIButton on its parent is disabled and turns it white otherwise,
 * checked every frame.
 */
using UnityEngine;

public class UILabelOnButton : MonoBehaviour
{
	private UILabel myLabel;
	private UIButton parentButton;
	private Color disabledColor = new Color(0.6f, 0.6f, 0.6f, 1);
	
	void Start()
	{
		this.myLabel = GetComponent<UILabel>();
		// Needs a UIButton on the parent; the lookup happens once.
		this.parentButton = this.transform.parent.GetComponent<UIButton>();
	}
	void Update()
	{
		if(this.parentButton.enabled)
		{
			this.myLabel.color = Color.white;
		}
		else
		{
			this.myLabel.color = this.disabledColor;
		}
	}
}
