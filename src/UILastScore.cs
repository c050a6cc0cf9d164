/*
 * Shows the stored last score, rounded up, each time the object is enabled.
 */
using UnityEngine;

public class UILastScore : MonoBehaviour
{
	private UILabel label;

	void OnEnable()
	{
		if(this.label == null)
		{
			this.label = GetComponent<UILabel>();
		}
				
		label.text = Mathf.Ceil(Database.LoadLastScore()).ToString();
	}

}
