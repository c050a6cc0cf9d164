/*
 * Runs a five-step tutorial driven by events: left, right, two slipstream steps and turbo. Each
 * step starts in BlockInput; while racing, a forward raycast from the player finds a new opponent
 * within a stop distance, and the step then waits for the required input and pauses the game. The
 * matching input resumes play and advances to the next step at the end of the frame. The turbo
 * step instead waits for turbo, runs a timed ending with a countdown, then saves completion and
 * raises the end event.
 */
using UnityEngine;
using System;
using System.Collections;

public class Tutorial : MonoBehaviour 
{
	/// <summary>
	/// Sub-state of a step: BlockInput waits for the step's trigger, the Wait states name the input
	/// that resumes play, and FreeInput runs the turbo ending.
	/// </summary>
	public enum TutorialState
	{
		None = -1,
		BlockInput = 0,
		WaitInputLeft = 1,
		WaitInputRight = 2,
		WaitInputLeftOrRight = 3,
		FreeInput = 4,
	}
	
	public enum TutorialStep
	{
		None = -1,
		Left = 0,
		Right = 1,
		SlipStream1 = 2,
		SlipStream2 = 3,
		Turbo = 4,
	}
	
	/// <summary>
	/// Far distances serve the Left and Right steps and near ones the later steps; slow or fast
	/// follows the player index.
	/// </summary>
	[Header("Game Direction Forward")]
	public float distFarStop_PlayerSlow_GameDirectionFW = 27f;
	public float distFarStop_PlayerFast_GameDirectionFW = 32f;
	public float distNearStop_PlayerSlow_GameDirectionFW = 17f;
	public float distNearStop_PlayerFast_GameDirectionFW = 22f;
	
	[Header("Game Direction Backward")]
	[Space(20)]
	public float distFarStop_PlayerSlow_GameDirectionBW = 37f;
	public float distFarStop_PlayerFast_GameDirectionBW = 42f;
	public float distNearStop_PlayerSlow_GameDirectionBW = 27f;
	public float distNearStop_PlayerFast_GameDirectionBW = 32f;
	
	[Space(20)]
	[Header("Game Direction Static")]
	public float distFarStop_PlayerSlow_GameDirectionST = 32f;
	public float distFarStop_PlayerFast_GameDirectionST = 37f;
	public float distNearStop_PlayerSlow_GameDirectionST = 23f;
	public float distNearStop_PlayerFast_GameDirectionST = 27f;

	/// <summary>
	/// Working values copied in Start from whichever of the three direction sets matches the
	/// configured game direction.
	/// </summary>
	private float distFarStop_PlayerSlow;
	private float distFarStop_PlayerFast;
	private float distNearStop_PlayerSlow;
	private float distNearStop_PlayerFast;

	/// <summary>
	/// World forward, used both to place the ray origin and as the ray's direction.
	/// </summary>
	private Vector3 fw = Vector3.forward;

	/// <summary>
	/// Holds a layer index, not a mask; reachedOpponent shifts it into a mask.
	/// </summary>
	private LayerMask opponentLayer;
	/// <summary>
	/// Collider instance id of the last opponent that stopped a step, so the same opponent cannot
	/// trigger twice in a row.
	/// </summary>
	private int lastOpponentID;

	private TutorialStep step = TutorialStep.None;
	private TutorialState state = TutorialState.None;
	
	private float startEndingT;
	/// <summary>
	/// With 5 and 2 seconds, the countdown event fires 3 seconds into the turbo ending and the
	/// tutorial ends after 5.
	/// </summary>
	private float endingDuration = 5f;
	private float endingCountDownDuration = 2f;
	/// <summary>
	/// Set once the countdown event has been raised, so it fires a single time.
	/// </summary>
	private bool countDown;
	
	private BoxCollider playerCol;
	
	void OnEnable()
	{
		opponentLayer = LayerMask.NameToLayer("Opponent");
		addListeners();
	}
	
	void Start()
	{
		if (CoreConfig.Instance.gameDirection == GameDirection.Forward)
		{
			distFarStop_PlayerSlow = distFarStop_PlayerSlow_GameDirectionFW;
			distFarStop_PlayerFast = distFarStop_PlayerFast_GameDirectionFW;
			distNearStop_PlayerSlow = distNearStop_PlayerSlow_GameDirectionFW;
			distNearStop_PlayerFast = distNearStop_PlayerFast_GameDirectionFW;
		}
		else if (CoreConfig.Instance.gameDirection == GameDirection.Backward)
		{
			distFarStop_PlayerSlow = distFarStop_PlayerSlow_GameDirectionBW;
			distFarStop_PlayerFast = distFarStop_PlayerFast_GameDirectionBW;
			distNearStop_PlayerSlow = distNearStop_PlayerSlow_GameDirectionBW;
			distNearStop_PlayerFast = distNearStop_PlayerFast_GameDirectionBW;
		}
		else if (CoreConfig.Instance.gameDirection == GameDirection.Static)
		{
			distFarStop_PlayerSlow = distFarStop_PlayerSlow_GameDirectionST;
			distFarStop_PlayerFast = distFarStop_PlayerFast_GameDirectionST;
			distNearStop_PlayerSlow = distNearStop_PlayerSlow_GameDirectionST;
			distNearStop_PlayerFast = distNearStop_PlayerFast_GameDirectionST;
		}
	}
	
	void OnDisable()
	{
		removeListeners();
	}
	
	private void addListeners()
	{
		EventManager.StartTutorial += new EventManager.StartTutorialEventHandler(startTutorialHandler);
		EventManager.PlayerInputKey += new EventManager.PlayerInputKeyEventHandler(playerInputKeyHandler);
	}
	
	private void removeListeners()
	{
		EventManager.StartTutorial -= new EventManager.StartTutorialEventHandler(startTutorialHandler);
		EventManager.PlayerInputKey -= new EventManager.PlayerInputKeyEventHandler(playerInputKeyHandler);
	}
	
	private void startTutorialHandler(object sender, System.EventArgs e)
	{
		startTutorial();
	}
	
	private void playerInputKeyHandler(object sender, PlayerInputKeyEventArgs e)
	{
		// Only the input named by the current wait state resumes play; any input during BlockInput
		// or FreeInput is ignored.
		if ((state == TutorialState.WaitInputLeft && e.InputAction == InputAction.Left) ||
		    (state == TutorialState.WaitInputRight && e.InputAction == InputAction.Right) ||
		    (state == TutorialState.WaitInputLeftOrRight && (e.InputAction == InputAction.Right || e.InputAction == InputAction.Left)))
		{
			EventManager.OnResume();
			StartCoroutine(setNextStep());
		}
	}
	
	private void startTutorial()
	{
		GameplayData.TutorialActive = true;
		setStepLeft();
		// The player collider is cached here because reachedOpponent uses its center and size to
		// place the ray.
		playerCol = GameplayData.Player.transform.GetComponent<BoxCollider>();
	}
	
	private void endTutorial()
	{
		GameplayData.TutorialActive = false;
		GameplayData.TutorialStep = TutorialStep.None;
		// Completion is saved and written to disk before listeners hear that the tutorial ended.
		Database.SaveTutorialDone(true);
		Database.SaveToDisk();
		
		step = TutorialStep.None;
		state = TutorialState.None;
		EventManager.OnEndTutorial();
	}
	
	private bool reachedOpponent()
	{
		float distStop = 0f;
		
		if (step == TutorialStep.Left || step == TutorialStep.Right)
		{
			// Player indices 0 and 1 use the slow distances and others the fast ones; e.g.
			// Forward, Left step and index 2 give 32.
			distStop = (GameplayData.PlayerInd == 0 || GameplayData.PlayerInd == 1) ? distFarStop_PlayerSlow : distFarStop_PlayerFast;
		}
		else if (step == TutorialStep.SlipStream1 || step == TutorialStep.SlipStream2)
		{
			distStop = (GameplayData.PlayerInd == 0 || GameplayData.PlayerInd == 1) ? distNearStop_PlayerSlow : distNearStop_PlayerFast;
		}
		else
		{
			distStop = (GameplayData.PlayerInd == 0 || GameplayData.PlayerInd == 1) ? distNearStop_PlayerSlow : distNearStop_PlayerFast;
		}
		
		RaycastHit hit;
		// Ray origin: the player position pushed ahead by the collider's center z plus twice its
		// size z, and 0.5 up; a center of 0 and a size of 2 put it 4 units ahead.
		Vector3 playerPos = GameplayData.Player.transform.position + fw * (playerCol.center.z + playerCol.size.z * 2f) + Vector3.up * .5f;
		LayerMask opponentMask = 1 << opponentLayer;
		
		// A hit counts only if its collider differs from the one that triggered last, so one
		// opponent cannot trigger two steps in a row.
		if (Physics.Raycast(playerPos, fw, out hit, distStop, opponentMask) && lastOpponentID != hit.collider.GetInstanceID())
		{
			lastOpponentID = hit.collider.GetInstanceID();
			return true;
		}
		
		return false;
	}
	
	private void Update()
	{
		// Stop checks and turbo ending checks run only while racing with the tutorial active.
		if (GameplayData.GameplayState == Gameplay.State.Racing && GameplayData.TutorialActive)
		{
			updateTutorial();
		}
	}
	
	private void updateTutorial()
	{
		if (step == TutorialStep.Left)
		{
			updateStepLeft();
		}
		else if (step == TutorialStep.Right)
		{
			updateStepRight();
		}
		else if (step == TutorialStep.SlipStream1)
		{
			updateStepSlipStream1();
		}
		else if (step == TutorialStep.SlipStream2)
		{
			updateStepSlipStream2();
		}
		else if (step == TutorialStep.Turbo)
		{
			updateTurbo();
		}
	}
	
	private void updateStepLeft()
	{
		if (state == TutorialState.BlockInput && reachedOpponent())
		{
			state = TutorialState.WaitInputLeft;
			EventManager.OnStartTutorialState(state);
			// The game pauses as the wait state is announced; the matching input's resume undoes
			// it.
			EventManager.OnPause(true);
		}
	}
	
	private void updateStepRight()
	{
		if (state == TutorialState.BlockInput && reachedOpponent())
		{
			state = TutorialState.WaitInputRight;
			EventManager.OnStartTutorialState(state);
			EventManager.OnPause(true);
		}
	}
	
	private void updateStepSlipStream1()
	{
		if (state == TutorialState.BlockInput && reachedOpponent())
		{
			state = TutorialState.WaitInputLeftOrRight;
			EventManager.OnStartTutorialState(state);
			EventManager.OnPause(true);
		}
	}
	
	private void updateStepSlipStream2()
	{
		if (state == TutorialState.BlockInput && reachedOpponent())
		{
			state = TutorialState.WaitInputLeftOrRight;
			EventManager.OnStartTutorialState(state);
			EventManager.OnPause(true);
		}
	}

	private void updateTurbo()
	{
		// The turbo step waits for turbo to turn on instead of for an opponent, then starts the
		// timed ending.
		if (state == TutorialState.BlockInput && GameplayData.IsTurboEnabled)
		{
			state = TutorialState.FreeInput;
			EventManager.OnStartTutorialState(state);
			startEndingT = Time.time;
		}
		else if (state == TutorialState.FreeInput)
		{
			// Past the full duration the step advances, which ends the tutorial; before that, the
			// countdown is raised once in the last two seconds.
			if (Time.time - startEndingT > endingDuration)
				StartCoroutine(setNextStep());
			else if (Time.time - startEndingT > endingDuration - endingCountDownDuration && !countDown)
			{
				EventManager.OnTutorialCowntDown(endingCountDownDuration);
				countDown = true;
			}
		}
	}

	IEnumerator setNextStep()
	{
		// Deferring to the end of the frame lets the rest of this frame's updates and handlers
		// still see the old step.
		yield return new WaitForEndOfFrame();
		
		if (step == TutorialStep.Left)
		{
			setStepRight();
		}
		else if (step == TutorialStep.Right)
		{
			setStepSlipStream1();
		}
		else if (step == TutorialStep.SlipStream1)
		{
			setStepSlipStream2();
		}
		else if (step == TutorialStep.SlipStream2)
		{
			setStepTurbo();
		}
		else if (step == TutorialStep.Turbo)
		{
			endTutorial();
		}
	}
	
	private void setStepLeft()
	{
		// Each step setter logs an analytics event, sets the step with BlockInput, broadcasts both
		// and mirrors the step into GameplayData, where ItemSlipsteam.StartItem reads it.
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step1", "Start_ftue");

		step = TutorialStep.Left;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
		GameplayData.TutorialStep = step;
	}

	private void setStepRight()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step2", "_");

		step = TutorialStep.Right;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
		GameplayData.TutorialStep = step;
	}

	private void setStepSlipStream1()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step3", "_");

		step = TutorialStep.SlipStream1;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
		GameplayData.TutorialStep = step;
	}

	private void setStepSlipStream2()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step4", "_");

		step = TutorialStep.SlipStream2;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
		GameplayData.TutorialStep = step;
	}

	private void setStepTurbo()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step5", "_");

		// Turbo is the last step; finishing it makes setNextStep call endTutorial.
		step = TutorialStep.Turbo;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
		GameplayData.TutorialStep = step;
	}
}
