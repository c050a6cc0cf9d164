/*
 * Abstract physics-driven runner base that tracks which of the five lanes a Rigidbody body is on
 * and steers it sideways toward a target lane. Subclasses supply speed and forward force. To
 * change lane they set newLane through changeLane or forceChangeLane, then call updateLane each
 * physics step to build the sideways force; on arrival updateLane promotes newLane to currentLane.
 * Adjacent lanes come from an EventManager query that LaneManager answers. The collider's
 * world-space bounds give probe points on the body's edges.
 */
using UnityEngine;

public abstract class Character : MonoBehaviour
{
	/// <summary>
	/// currentLane and newLane differ only while a lane change is in progress; Lane instances are
	/// shared singletons, so comparing references compares lanes.
	/// </summary>
	protected Lane currentLane = null;
	protected Lane newLane = null;
	protected Rigidbody rb;
	protected bool running = false;
	protected float targetSpeed;
	
	protected float accelFw;
	protected float accelBw;
	
	protected float accelChangeLaneX;
	protected float accelChangeLaneEndX;
	protected float accelChangeLaneFactorZ = 0.2f;
	
	protected float rotCoef;
	
	protected Transform modelRoot;
	protected GameObject shadow;
	
	protected float draftSpeedInc = 100.0f;

	// Used to detect collision
	protected BoxCollider myCollider;
	protected float lastCollisionTime;
	protected GameObject lastCollisionObj;
	protected float timeIgnoreCollisionRepeated = 0.1f;
	
	/// <summary>
	/// deltaNearLane is where steering switches to the softer end acceleration and, mid-change, the
	/// window in which a new target is accepted; deltaOnLane is the arrival tolerance.
	/// </summary>
	protected float deltaNearLane = 0.5f;
	protected float deltaOnLane = 0.2f;
	
	/// <summary>
	/// Of the grip values only gripLane is used here: it damps sideways velocity in updateLane.
	/// </summary>
	protected float gripLane = 16.0f;
	protected float gripDeadX = 5.0f;
	protected float gripDeadZ = 1.5f;
	protected float gripPauseX = 15.0f;
	protected float gripPauseZ = 4.0f;

	//Pause
	protected Vector3 pauseVelocity;
	protected Vector3 pauseAngularVelocity;
	
	public Lane CurrentLane {
		get {
			return currentLane;
		}
	}
	
	public Lane NewLane {
		get {
			return newLane;
		}
	}

	public abstract void StartRunningHandler (object sender, System.EventArgs e);
	public abstract void EndRunningHandler (object sender, System.EventArgs e);

	protected abstract void initSpeed ();
	protected abstract void updateTargetSpeed ();
	protected abstract void updateKinematics ();
	protected abstract void updateForward (ref Vector3 force);

	public Vector3 GetFrontPos ()
	{
		// Bounds is the axis-aligned world-space box, so this is the centre of its +z face.
		return myCollider.bounds.center + new Vector3 (0.0f, 0.0f, myCollider.bounds.extents.z);
	}
	
	public Vector3 GetBackPos ()
	{
		return myCollider.bounds.center - new Vector3 (0.0f, 0.0f, myCollider.bounds.extents.z);
	}
	
	public Vector3 GetLeftPos ()
	{
		return myCollider.bounds.center - new Vector3 (myCollider.bounds.extents.x, 0.0f, 0.0f);
	}
	
	public Vector3 GetRightPos ()
	{
		return myCollider.bounds.center + new Vector3 (myCollider.bounds.extents.x, 0.0f, 0.0f);
	}

	public Vector3 GetCenterPos ()
	{
		return myCollider.bounds.center;
	}

	protected Lane onNextLane (Lane current, InputAction action)
	{
		NextLaneEventArgs e = EventManager.OnNextLane (current, action);
		// LaneManager's NextLane handler fills NewLane; a null result from the event manager gives
		// null here.
		return e != null ? e.NewLane : null;
	}

	protected Lane closestLane ()
	{
		// Strict < keeps the earlier, more leftward lane on a tie: at x = 1.75, Middle (0) and
		// MiddleRight (3.5) are equally far and Middle wins.
		Lane closest = Lane.Left;
		float dist = Mathf.Abs (rb.position.x - Lane.Left.Pos);
		
		if (Mathf.Abs (rb.position.x - Lane.MiddleLeft.Pos) < dist) {
			dist = Mathf.Abs (rb.position.x - Lane.MiddleLeft.Pos);
			closest = Lane.MiddleLeft;
		}
		if (Mathf.Abs (rb.position.x - Lane.Middle.Pos) < dist) {
			dist = Mathf.Abs (rb.position.x - Lane.Middle.Pos);
			closest = Lane.Middle;
		}
		if (Mathf.Abs (rb.position.x - Lane.MiddleRight.Pos) < dist) {
			dist = Mathf.Abs (rb.position.x - Lane.MiddleRight.Pos);
			closest = Lane.MiddleRight;
		}
		if (Mathf.Abs (rb.position.x - Lane.Right.Pos) < dist) {
			dist = Mathf.Abs (rb.position.x - Lane.Right.Pos);
			closest = Lane.Right;
		}
		
		return closest;
	}
	
	protected void forceChangeLane (Lane lane)
	{
		// Sets the target unconditionally, unlike changeLane.
		newLane = lane;
	}

	protected void changeLane (Lane lane)
	{
		// A new target is taken when idle, or mid-change only once the body is within
		// deltaNearLane of the current target. With newLane at 3.5, x = 3.2 gives 0.3 and is
		// accepted; x = 1.0 gives 2.5 and the request is dropped.
		float deltaLane = newLane.Pos - rb.position.x;
		if (!IsChangingLane ()
			|| (IsChangingLane ()
			&& ((deltaLane >= 0.0f && deltaLane <= deltaNearLane)
		    || (deltaLane <= 0.0f && deltaLane >= -deltaNearLane)))) {
			newLane = lane;
		}
	}

	public bool IsChangingLane ()
	{
		return (newLane != currentLane);
	}

	protected bool isChangingToLeft ()
	{
		// currentLane moves to each lane passed on the way, so direction is relative to the last
		// lane crossed.
		return (IsChangingLane () && (newLane.Pos < currentLane.Pos));
	}

	protected bool isChangingToRight ()
	{
		return (IsChangingLane () && (newLane.Pos > currentLane.Pos));
	}

	protected void updateLane (ref Vector3 force)
	{	
		// Trace toward 3.5 from x = 0: a delta of 3.5 uses the full accelChangeLaneX. At x = 3.2
		// the delta of 0.3 uses accelChangeLaneEndX. At x = 3.4 the delta of 0.1 is under 0.2, so
		// the change completes.
		float deltaLane = newLane.Pos - rb.position.x;
		bool reachedNewLane = Mathf.Abs (deltaLane) < deltaOnLane;
		if (reachedNewLane) {
			currentLane = newLane;
			force.x = 0.0f;
		} else {
			if (deltaLane > deltaNearLane) {
				force.x = accelChangeLaneX * Time.fixedDeltaTime;
			} else if (deltaLane < -deltaNearLane) {
				force.x = -accelChangeLaneX * Time.fixedDeltaTime;
			} else if (deltaLane > deltaOnLane) {
				force.x = accelChangeLaneEndX * Time.fixedDeltaTime;
			} else if (deltaLane < -deltaOnLane) {
				force.x = -accelChangeLaneEndX * Time.fixedDeltaTime;
			}
			// Lets currentLane follow the body through intermediate lanes during a multi-lane
			// move.
			updateCurrentLane ();
		}	
		// Applied in every case, arrival included, as damping proportional to sideways velocity.
		force.x -= rb.velocity.x * gripLane * Time.fixedDeltaTime;	
	}
	
	private void updateCurrentLane ()
	{
		// Lanes are 3.5 apart and the tolerance is 0.2, so at most one lane can match; between
		// lanes currentLane is left as it was.
		if (isOnLane (Lane.Left)) {
			currentLane = Lane.Left;
		} else if (isOnLane (Lane.MiddleLeft)) {
			currentLane = Lane.MiddleLeft;
		} else if (isOnLane (Lane.Middle)) {
			currentLane = Lane.Middle;
		} else if (isOnLane (Lane.MiddleRight)) {
			currentLane = Lane.MiddleRight;
		} else if (isOnLane (Lane.Right)) {
			currentLane = Lane.Right;
		}
	}
	
	private bool isOnLane (Lane lane)
	{
		return Mathf.Abs (lane.Pos - rb.position.x) < deltaOnLane;	
	}
	
	protected GameObject getShadow ()
	{
		// The true argument includes inactive children; the first one tagged Shadow wins, and null
		// means none was found.
		Transform[] children = GetComponentsInChildren<Transform> (true);
		foreach (Transform child in children) {
			if (child.tag == "Shadow") {
				return child.gameObject;
			}
		}		
		return null;
	}
}
