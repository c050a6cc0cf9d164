/*
 * Button that raises the dead-end event when clicked.
 */
using UnityEngine;

public class UILoser : MonoBehaviour
{
	void OnClick()
	{
		EventManager.OnDeadEnd();
	}
}
