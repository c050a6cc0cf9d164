/*
 * Each frame compares the player with this ramp's box collider. When the player's front is within
 * a short Z window behind the ramp's back edge, in the lane the player is in or moving to, it
 * marks a jump, disables the collider and raises the jump event. Once the player's back passes the
 * ramp's front, it re-enables the collider.
 */
using UnityEngine;

public class Ramp : MonoBehaviour 
{
	private Player player;
	private bool jumping;
	private BoxCollider myCollider;
	private float myFrontZ;

	private void OnEnable()
	{
		player = GameplayData.Player;
		myCollider = GetComponent<BoxCollider>();

		resetJump();
	}

	private void Update()
	{
		if (player != null)
		{
			if (myCollider.enabled)
			{
				// The front edge is cached only while enabled, since a disabled collider's bounds
				// are empty.
				myFrontZ = getFrontPos().z;
			}

			if (playerBehind())
			{
				startJump();
				EventManager.OnJumpRamp();
			}
			else if (jumping && playerPassed())
			{
				resetJump();
			}
		}
	}

	private bool playerBehind()
	{
		// Example: ramp back at 50 and player front at 49 give 1, inside (-1, 2); a front at 51.5
		// gives -1.5, outside.
		float distZ = getBackPos().z - player.GetFrontPos().z;

		return (LaneManager.SameLane(player.CurrentLane, transform.position) ||
		        LaneManager.SameLane(player.NewLane, transform.position)) &&
			    (distZ > -1f && distZ < 2f) && !jumping;
	}

	private bool playerPassed()
	{
		return myFrontZ - player.GetBackPos().z < 0f;
	}

	private void startJump()
	{
		jumping = true;
		myCollider.enabled = false;
	}

	private void resetJump()
	{
		jumping = false;
		myCollider.enabled = true;
	}

	private Vector3 getFrontPos()
	{
		return myCollider.bounds.center + new Vector3(0f, 0f, myCollider.bounds.extents.z);
	}

	private Vector3 getBackPos()
	{
		return myCollider.bounds.center - new Vector3(0f, 0f, myCollider.bounds.extents.z);
	}

	private Vector3 getLeftPos()
	{
		return myCollider.bounds.center - new Vector3(myCollider.bounds.extents.x, 0f, 0f);
	}

	private Vector3 getRightPos()
	{
		return myCollider.bounds.center + new Vector3(myCollider.bounds.extents.x, 0f, 0f);
	}
}
