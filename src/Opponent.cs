/*
 * Drives one traffic opponent's physics and reactions during a race. While the object is enabled,
 * a spawn event claims it and starts it running in a lane, pause and resume save and restore its
 * motion, and end, time-out and save-me events stop or restart it. FixedUpdate pushes it toward a
 * target speed and lane with velocity-change forces. Collisions either knock it aside or explode
 * it, and Update drives its slipstream item and timed shots. The lane-change distance window is
 * static and shared by all opponents.
 */
using UnityEngine;

public class Opponent : Character
{
	public enum OpponentBehaviour
	{
		Normal,
		Slow
	}

	public OpponentBehaviour behaviour;

	/// <summary>
	/// Velocity change per unit of contact normal on a plain player hit; explosionPush scales the
	/// normal on both axes when it explodes.
	/// </summary>
	public float hitPushX = 8.0f;
	public float hitPushZ = 10.0f;
	public float explosionPush = 30.0f;

	/// <summary>
	/// Shots come every 1 to 3 s of race time, with a new interval rolled after each shot.
	/// </summary>
	public float shotTimeMin = 1.0f;
	public float shotTimeMax = 3.0f;
	private float shotTime;
	private Transform shotOrigin;

	private ItemSlipsteam itemSlipsteam;

	/// <summary>
	/// Static, so one InitializeOpponent event sets them for every opponent; random lane changes
	/// happen only while the opponent is more than 20 and less than 80 units ahead of the player by
	/// default.
	/// </summary>
	private static float changeLaneDistMin = 20.0f;
	private static float changeLaneDistMax = 80.0f;

	private bool spawned;
	private bool exploded;
	private bool smoothingPause;

	private int playerLayer;
	private int opponentLayer;

	#region Unity Core Methods
	private void Awake ()
	{
		playerLayer = LayerMask.NameToLayer ("Player");
		opponentLayer = LayerMask.NameToLayer ("Opponent");

		rb = GetComponent<Rigidbody> ();
		myCollider = GetComponent<BoxCollider> ();
		itemSlipsteam = GetComponentInChildren<ItemSlipsteam> ();
		shotOrigin = transform.Find ("ShotOrigin");

		// Subscribed in Awake and removed in OnDestroy, unlike the other events, so disabled
		// opponents still receive the distance window.
		EventManager.InitializeOpponent += initializeOpponentHandler;
	}

	private void OnDestroy ()
	{
		EventManager.InitializeOpponent -= initializeOpponentHandler;
	}

	private void OnEnable ()
	{
		EventManager.SpawnOpponent += spawnOpponentHandler;
		EventManager.EndRace += EndRunningHandler;
		EventManager.RaceTimeOut += raceTimeOutHandler;
		EventManager.AbortRaceTimeOut += continueRunningHandler;
		EventManager.SaveMe += continueRunningHandler;
		EventManager.Pause += pauseHandler;
		EventManager.Resume += resumeHandler;
		EventManager.OpponentRandomChangeLane += opponentRandomChangeLaneHandler;
		EventManager.GetItemSlipSteam += getItemSlipSteamHandler;
		EventManager.EnableTurbo += enableTurboHandler;
		EventManager.DisableTurbo += disableTurboHandler;
	}

	private void OnDisable ()
	{
		EventManager.SpawnOpponent -= spawnOpponentHandler;
		EventManager.EndRace -= EndRunningHandler;
		EventManager.RaceTimeOut -= raceTimeOutHandler;
		EventManager.AbortRaceTimeOut -= continueRunningHandler;
		EventManager.SaveMe -= continueRunningHandler;
		EventManager.Pause -= pauseHandler;
		EventManager.Resume -= resumeHandler;
		EventManager.OpponentRandomChangeLane -= opponentRandomChangeLaneHandler;
		EventManager.GetItemSlipSteam -= getItemSlipSteamHandler;
		EventManager.EnableTurbo -= enableTurboHandler;
		EventManager.DisableTurbo -= disableTurboHandler;

		// Cleared so that after the next enable the opponent waits for a fresh SpawnOpponent.
		spawned = false;
		running = false;
	}
	#endregion

	#region Running
	private void initializeOpponentHandler (object sender, InitializeOpponentEventArgs e)
	{
		changeLaneDistMin = e.DistMin;
		changeLaneDistMax = e.DistMax;
	}

	private void spawnOpponentHandler (object sender, SpawnOpponentEventArgs e)
	{
		// Only the first spawn event after enabling counts; later ones are ignored until OnDisable
		// clears spawned.
		if (!spawned) {
			spawned = true;
			newLane = currentLane = e.LaneIni;
			StartRunningHandler (sender, e);
		}
	}

	public override void StartRunningHandler (object sender, System.EventArgs e)
	{
		exploded = false;
		smoothingPause = false;
		lastCollisionTime = 0;
		lastCollisionObj = null;
		// The first shot comes 1 to 3 s of race time after the start.
		shotTime = GameplayData.RaceTime + Random.Range (shotTimeMin, shotTimeMax);

		// Clears any kinematic pause state so the forces applied later take effect.
		rb.isKinematic = false;
		initSpeed ();
		itemSlipsteam.StartItem ();
		running = true;
	}

	public override void EndRunningHandler (object sender, System.EventArgs e)
	{
		rb.velocity = Vector3.zero;
		running = false;
	}

	private void raceTimeOutHandler (object sender, System.EventArgs e)
	{
		running = false;
	}

	private void continueRunningHandler (object sender, System.EventArgs e)
	{
		// An exploded opponent stays out after a save-me or an aborted time-out; others resume,
		// heading for the lane closest to them.
		if (!exploded) {
			running = true;
			newLane = closestLane ();
		}
	}
	#endregion

	#region Pause
	private void pauseHandler (object sender, PauseEventArgs e)
	{
		pauseVelocity = rb.velocity;
		pauseAngularVelocity = rb.angularVelocity;
		smoothingPause = e.SmoothPause;
		// A hard pause freezes the body by making it kinematic; a smooth pause keeps physics
		// running so the pause grip in updateKinematics slows it.
		rb.isKinematic = !smoothingPause;
	}

	private void resumeHandler (object sender, System.EventArgs e)
	{
		smoothingPause = false;
		rb.isKinematic = false;
		rb.velocity = pauseVelocity;
		rb.angularVelocity = pauseAngularVelocity;
	}
	#endregion

	#region Kinematics
	private void FixedUpdate ()
	{
		// Exploded opponents get no forces here, so only the explosion push moves them.
		if (GameplayData.Playing && !GameplayData.Pause && spawned && !exploded) {
			updateTargetSpeed ();
			updateKinematics ();
		}
	}

	protected override void initSpeed ()
	{
		accelFw = GameplayData.AccelOpponentFw;
		accelBw = GameplayData.AccelOpponentBw;

		accelChangeLaneX = 200;
		accelChangeLaneEndX = 80;

		rotCoef = 0.01f;

		updateTargetSpeed ();
		// Starts at full target speed rather than accelerating from zero.
		rb.velocity = new Vector3 (0, 0, targetSpeed);
	}

	protected override void updateTargetSpeed ()
	{
		targetSpeed = behaviour == OpponentBehaviour.Slow ? GameplayData.SpeedIniSlowTraffic : GameplayData.SpeedIniTraffic;
	}

	protected override void updateKinematics ()
	{
		Vector3 force = Vector3.zero;

		// Three modes: a smooth pause bleeds velocity by pause grip, running steers toward target
		// speed and lane, and a stopped opponent bleeds velocity by dead grip.
		if (smoothingPause) {
			force.x -= rb.velocity.x * gripPauseX * Time.fixedDeltaTime;
			force.z -= rb.velocity.z * gripPauseZ * Time.fixedDeltaTime;
		} else if (running) {
			updateForward (ref force);
			updateLane (ref force);
		} else {
			force.x -= rb.velocity.x * gripDeadX * Time.fixedDeltaTime;
			force.z -= rb.velocity.z * gripDeadZ * Time.fixedDeltaTime;
		}

		rb.AddForce (force, ForceMode.VelocityChange);
		// Yaw follows sideways speed: with rotCoef 0.01, a sideways speed of 10 gives the look
		// direction (0.1, 0, 1), about 5.7 degrees.
		rb.MoveRotation (Quaternion.LookRotation (new Vector3 (rb.velocity.x * rotCoef, 0, 1)));
	}

	protected override void updateForward (ref Vector3 force)
	{
		// One-unit dead band: at or below target it accelerates, at or above target + 1 it brakes,
		// and in between it coasts; with a target of 20, a speed of 20.5 coasts and 21 brakes.
		if (rb.velocity.z <= targetSpeed) {
			force.z = Mathf.Abs (accelFw) * Time.fixedDeltaTime;
		} else if (rb.velocity.z >= targetSpeed + 1) {
			force.z = -Mathf.Abs (accelBw) * Time.fixedDeltaTime;
		}
	}
	#endregion

	#region Change lane
	private void opponentRandomChangeLaneHandler (object sender, OpponentRandomChangeLaneEventArgs e)
	{
		float dist = transform.position.z - GameplayData.Player.transform.position.z;
		// Setting e.Done makes one eligible opponent take the shared event; the others then see it
		// set and skip.
		if (!e.Done && running && e.NewLane == currentLane && !IsChangingLane () && dist > changeLaneDistMin && dist < changeLaneDistMax) {
			e.Done = true;
			// The direction is random, except that the Left lane can only move right and the Right
			// lane only left.
			InputAction action = Random.Range (0, 2) == 0 ? InputAction.Left : InputAction.Right;
			if (currentLane == Lane.Left) {
				action = InputAction.Right;
			} else if (currentLane == Lane.Right) {
				action = InputAction.Left;
			}
			changeLane (onNextLane (currentLane, action));
		}
	}
	#endregion

	#region Hit
	private void OnCollisionEnter (Collision col)
	{
		// Repeat contacts with the same object within timeIgnoreCollisionRepeated of race time are
		// ignored, so one touch counts once.
		if (exploded || (GameplayData.RaceTime - lastCollisionTime <= timeIgnoreCollisionRepeated && col.gameObject == lastCollisionObj)) {
			return;
		}
		lastCollisionTime = GameplayData.RaceTime;
		lastCollisionObj = col.gameObject;

		Vector3 normal = col.contacts [0].normal;
		if (col.gameObject.layer == playerLayer) {
			// With turbo or immunity, any player contact explodes the opponent; otherwise it is
			// knocked.
			if (GameplayData.IsTurboEnabled || GameplayData.IsImmuneEnabled) {
				explode (normal, true);
			} else {
				hit (normal, col.contacts [0].point);
			}
		} else if (col.gameObject.layer == opponentLayer && col.gameObject.GetComponent<Opponent> ().exploded) {
			// Chain reaction: touching an opponent that has already exploded explodes this one
			// too, with otherIsPlayer false.
			explode (normal, false);
		}
	}

	private void hit (Vector3 normal, Vector3 contactPoint)
	{
		// backHit needs normal.z above 0.5: (0, 0, 1) and (0.8, 0, 0.6) qualify, (1, 0, 0) does
		// not.
		bool backHit = normal.z > 0.5f;
		EventManager.OnOpponentHit (backHit, contactPoint, transform);

		rb.AddForce (new Vector3 (normal.x * hitPushX, 0, normal.z * hitPushZ), ForceMode.VelocityChange);
		// A mostly sideways hit also forces a lane change toward the side the normal points:
		// negative x gives Left.
		if (running && Mathf.Abs (normal.x) > Mathf.Abs (normal.z)) {
			forceChangeLane (onNextLane (currentLane, normal.x < 0 ? InputAction.Left : InputAction.Right));
		}
	}

	private void explode (Vector3 normal, bool otherIsPlayer)
	{
		// With running cleared, lane and speed control stop; exploded blocks FixedUpdate forces,
		// later collisions and continue events.
		exploded = true;
		running = false;

		rb.AddForce (new Vector3 (normal.x, 0, normal.z) * explosionPush, ForceMode.VelocityChange);
		EventManager.OnOpponentExplosion (transform, otherIsPlayer);
	}
	#endregion

	#region Slip stream and shots
	private void getItemSlipSteamHandler (object sender, GetItemSlipSteamEventArgs e)
	{
		// Only the opponent whose instance id matches takes the item.
		if (e.EnemyID == transform.GetInstanceID ()) {
			itemSlipsteam.GetItem ();
		}
	}

	private void enableTurboHandler (object sender, System.EventArgs e)
	{
		itemSlipsteam.DisableObj ();
	}

	private void disableTurboHandler (object sender, System.EventArgs e)
	{
		itemSlipsteam.EnableObj ();
	}

	private void Update ()
	{
		if (GameplayData.Playing && !GameplayData.Pause && spawned) {
			itemSlipsteam.UpdateItem ();

			// Fires only with shots on, while running, after shotTime, and while the opponent is
			// ahead of the player on z.
			if (GameplayData.Shots == GameShots.On && running && GameplayData.RaceTime > shotTime
				&& transform.position.z > GameplayData.Player.transform.position.z) {
				shotTime = GameplayData.RaceTime + Random.Range (shotTimeMin, shotTimeMax);
				EventManager.OnOpponentShot (shotOrigin);
			}
		}
	}
	#endregion
}
