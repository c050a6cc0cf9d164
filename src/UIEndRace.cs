/*
 * Button that raises the end-race event, then opens the select panel.
 */
using UnityEngine;

public class UIEndRace : MonoBehaviour
{
	void OnClick()
	{
		EventManager.OnEndRace();
		
		UIManager.Instance.OpenPanelSelect();
	}
}
