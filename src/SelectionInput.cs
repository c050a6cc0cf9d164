/*
 * While off-game, turns a touch that begins into a left or right selection event, by which screen
 * half it starts in. Touches in the bottom-right corner, below a quarter of the height and right
 * of three quarters of the width, are ignored.
 */
using UnityEngine;

public sealed class SelectionInput : MonoBehaviour 
{
	private bool inputLeft;
	private bool inputRight;

	void Update()
	{
		if (GameplayData.Offgame)
		{
			updateInput();
			onSelectionInput();
		}
	}

	private void updateInput()
	{
		if (Input.touchCount > 0 && !(Input.GetTouch(0).position.y < Screen.height * 0.25f && Input.GetTouch(0).position.x > Screen.width * 0.75f))
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				// A touch exactly at half the width counts as left.
				if (Input.GetTouch(0).position.x <= Screen.width / 2)
				{
					inputLeft = true;
					inputRight = false;
				}
				else
				{
					inputLeft = false;
					inputRight = true;
				}
			}
			else
			{
				inputLeft = false;
				inputRight = false;
			}
		}
		else
		{
			inputLeft = false;
			inputRight = false;
		}
	}

	private void onSelectionInput()
	{
		if (inputLeft)
		{
			EventManager.OnSelectionInputKey(InputAction.Left);
		}
		else if (inputRight)
		{
			EventManager.OnSelectionInputKey(InputAction.Right);
		}
	}
}
