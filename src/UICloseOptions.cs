/*
 * Closes the options panel through the UIManager singleton when this object is clicked.
 */
using UnityEngine;

public class UICloseOptions : MonoBehaviour 
{
	void OnClick()
	{
		UIManager.Instance.ClosePanelOptions();
	}
}
