/*
 * Central lane logic, driven by EventManager events while enabled. Player key input and NextLane
 * queries become the adjacent lane, clamped at the edges. Spawned free objects get a uniformly
 * random lane. During unpaused play, Update fires random opponent lane changes timed against
 * GameplayData.RaceTime, and the InitializeOpponent event can overwrite that timing.
 */
using UnityEngine;

public sealed class LaneManager : MonoBehaviour
{
	public bool opponentChangeLane = true;
	public float opponentChangeLaneTimeMin = 3.0f;
	// Seconds
	public float opponentChangeLaneTimeMax = 5.0f;
	/// <summary>
	/// Per-frame chance out of 1000 once the minimum interval has passed.
	/// </summary>
	[Range(0,1000)]
	public int opponentChangeLaneOdds = 12;
	/// <summary>
	/// Race time of the last opponent lane change; both interval checks are measured from here.
	/// </summary>
	private float opponentChangeLaneTime;

	void OnEnable ()
	{
		addListeners ();
	}
	
	void OnDisable ()
	{
		removeListeners ();
	}

	void Update ()
	{
		if (GameplayData.Playing && !GameplayData.Pause) {
			if (opponentChangeLane) {
				opponentRandomChangeLane ();
			}
		}
	}

	private void addListeners ()
	{
		EventManager.PlayerInputKey += new EventManager.PlayerInputKeyEventHandler (playerInputKeyHandler);

		EventManager.SpawnFreeObj += new EventManager.SpawnFreeObjEventHandler (spawnFreeObjHandler);

		EventManager.StartRace += new EventManager.StartRaceEventHandler (startRaceHandler);

		EventManager.NextLane += new EventManager.NextLaneEventHandler (nextLaneHandler);

		EventManager.InitializeOpponent += new EventManager.OnInitializeOpponentHandler (initializeOpponentHandler);
	}
	
	private void removeListeners ()
	{
		// Delegates compare equal by target and method, so these new instances remove the ones
		// added in addListeners.
		EventManager.PlayerInputKey -= new EventManager.PlayerInputKeyEventHandler (playerInputKeyHandler);

		EventManager.SpawnFreeObj -= new EventManager.SpawnFreeObjEventHandler (spawnFreeObjHandler);

		EventManager.StartRace -= new EventManager.StartRaceEventHandler (startRaceHandler);

		EventManager.NextLane -= new EventManager.NextLaneEventHandler (nextLaneHandler);

		EventManager.InitializeOpponent -= new EventManager.OnInitializeOpponentHandler (initializeOpponentHandler);
	}

	void startRaceHandler (object sender, StartRaceEventArgs e)
	{
		opponentChangeLaneTime = 0.0f;
	}
	
	void playerInputKeyHandler (object sender, PlayerInputKeyEventArgs e)
	{
		// Starts from the pending target NewLane, not CurrentLane, so quick repeated presses
		// chain: from Middle, Right then Right gives MiddleRight and then Right.
		EventManager.OnPlayerChangeLane (nextLane (GameplayData.Player.NewLane, e.InputAction));
	}

	void initializeOpponentHandler (object sender, InitializeOpponentEventArgs e)
	{
		opponentChangeLaneTimeMin = e.TimeMin;
		opponentChangeLaneTimeMax = e.TimeMax;
		opponentChangeLaneOdds = e.Odds;
	}

	void spawnFreeObjHandler (object sender, SpawnFreeObjEventArgs e)
	{
		e.LaneIni = chooseLane ();
	}
	
	Lane nextLane (Lane currentLane, InputAction action)
	{
		// Any other action, or a lane not among the five, returns the input unchanged; pressing
		// outward from an edge lane stays on that lane.
		if (action != InputAction.Left && action != InputAction.Right) {
			return currentLane;
		}
		
		Lane lane = currentLane;
		if (currentLane == Lane.Left) {
			lane = (action == InputAction.Left) ? Lane.Left : Lane.MiddleLeft;
		} else if (currentLane == Lane.MiddleLeft) {
			lane = (action == InputAction.Left) ? Lane.Left : Lane.Middle;
		} else if (currentLane == Lane.Middle) {
			lane = (action == InputAction.Left) ? Lane.MiddleLeft : Lane.MiddleRight;
		} else if (currentLane == Lane.MiddleRight) {
			lane = (action == InputAction.Left) ? Lane.Middle : Lane.Right;
		} else if (currentLane == Lane.Right) {
			lane = (action == InputAction.Left) ? Lane.MiddleRight : Lane.Right;
		}
		
		return lane;		
	}

	public Lane chooseLane ()
	{
		// The integer overload excludes the maximum, so 0 to 4 are equally likely; the final
		// return only satisfies the compiler.
		switch (Random.Range (0, 5)) {
		case 0:
			return Lane.Left;
		case 1:
			return Lane.MiddleLeft;
		case 2:
			return Lane.Middle;
		case 3:
			return Lane.MiddleRight;
		case 4:
			return Lane.Right;
		}	
		return Lane.Middle;
	}

	private void opponentRandomChangeLane ()
	{
		// With min 3, max 5 and odds 12: before 3 s nothing happens; between 3 and 5 s each frame
		// has a 12 in 1000 chance; after 5 s a change is forced.
		bool timeMax = (GameplayData.RaceTime - opponentChangeLaneTime) > opponentChangeLaneTimeMax;
		bool timeMin = (GameplayData.RaceTime - opponentChangeLaneTime) > opponentChangeLaneTimeMin;
		bool odds = Random.Range (0, 1000) < opponentChangeLaneOdds;
		if (timeMax || (timeMin && odds)) {
			onOpponentRandomChangeLane (chooseLane ());
			opponentChangeLaneTime = GameplayData.RaceTime;
		}
	}
	
	private void onOpponentRandomChangeLane (Lane lane)
	{
		EventManager.OnOpponentRandomChangeLane (lane);
	}

	void nextLaneHandler (object sender, NextLaneEventArgs e)
	{
		e.NewLane = nextLane (e.CurrentLane, e.Action);
	}

	public static bool SameLane (Lane l1, Lane l2)
	{
		// Exact float equality; the Vector3 overloads compare only x.
		return (l1.Pos == l2.Pos);
	}

	public static bool SameLane (Vector3 pos1, Vector3 pos2)
	{
		return (pos1.x == pos2.x);
	}

	public static bool SameLane (Lane lane1, Vector3 pos2)
	{
		return (lane1.Pos == pos2.x);
	}

}
