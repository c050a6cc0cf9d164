/*
 * Draws loading progress by moving the panel's right edge between its left edge and the right edge
 * it had at Awake.
 */
using UnityEngine;

public class UILoadingBarPanel : MonoBehaviour
{
	private UIPanel panel;
	private int leftAnchor;
	private int rightAnchor;
	private int diffAnchor;
	
	private void Awake()
	{
		this.panel = GetComponent<UIPanel>();
		this.leftAnchor = this.panel.leftAnchor.absolute;
		this.rightAnchor = this.panel.rightAnchor.absolute;
		this.diffAnchor = this.rightAnchor - this.leftAnchor;
		
		this.panel.rightAnchor.absolute = this.rightAnchor;
	}
	
	private void Update()
	{
		// Example: anchors 20 and 220 give diffAnchor 200; Loading 0.25 puts the right edge at 70.
		this.panel.rightAnchor.absolute = this.panel.leftAnchor.absolute + Mathf.RoundToInt(UIManager.Instance.Loading * this.diffAnchor);
	}
}
