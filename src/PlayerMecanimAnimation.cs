/*
 * Drives a Mecanim Animator through bool parameters, keeping at most one of them true. Each hook
 * stops any time-out slow motion, clears the bool recorded in lastCondition, then sets its own and
 * records it. There are no IsPlaying guards, so a repeated event simply sets the same bool again.
 * Slow motion and pause act on the Animator's overall speed.
 */
using UnityEngine;
using System.Collections;

public class PlayerMecanimAnimation : PlayerAnimation
{
	public Animator anim;	
	private Coroutine coroutine;
	private float resumeSpeed = 1.0f;
	/// <summary>
	/// Empty means no bool is currently set, so resetCondition has nothing to clear.
	/// </summary>
	private string lastCondition = string.Empty;
	
	private const string runCondition = "run";
	private const string slipSteamCondition = "slipSteam";
	private const string hitCondition = "hit";
	private const string turboCondition = "turbo";
	private const string timeOutCondition = "timeOut";
	private const string deadCondition = "dead";
	private const string jumpCondition = "jump";

	void setLastCondition (string condition)
	{
		lastCondition = condition;
	}
	
	void resetCondition ()
	{
		if (lastCondition != string.Empty) {
			anim.SetBool (lastCondition, false);
			lastCondition = string.Empty;
		}
	}

	IEnumerator slowMotion (float iniSpeed, float endSpeed, float deltaSpeed)
	{
		anim.speed = iniSpeed;
		// With the fixed values from timeOut, 3.0 down to 0.5 by 0.02 per frame, this takes about
		// 125 frames.
		while (anim.speed > endSpeed) {
			anim.speed -= deltaSpeed;
			yield return 0;	
		}	
	}
	
	void resetSlowMotion ()
	{
		if (coroutine != null) {
			StopCoroutine (coroutine);
			coroutine = null;
			// Restores normal speed only when a slow motion was running.
			anim.speed = 1.0f;
		}
	}

	protected override void run (bool fade)
	{
		if (anim != null) {
			resetSlowMotion ();
			// Clearing the previous bool first keeps at most one parameter true at a time.
			resetCondition ();
			anim.SetBool (runCondition, true);
			setLastCondition (runCondition);
		}
	}
	
	protected override void enableSlipSteam ()
	{
		if (anim != null) {
				
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (slipSteamCondition, true);
			setLastCondition (slipSteamCondition);
		}
	}
	
	protected override void disableSlipSteam ()
	{
		if (anim != null && GameplayData.GameplayState == Gameplay.State.Racing) {
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (runCondition, true);
			setLastCondition (runCondition);
		}
	}
	
	protected override void enableHit ()
	{
		if (anim != null && GameplayData.GameplayState == Gameplay.State.Racing) {
				
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (hitCondition, true);
			setLastCondition (hitCondition);	
			// Not stored in coroutine, so resetSlowMotion does not stop it.
			StartCoroutine (invokeDisableHit ());
		}
	}

	// The animator goes to the hit state at its next update: the hit clip's length is known from the next frame
	IEnumerator invokeDisableHit ()
	{
		yield return 0;
		// Uses layer 0; if the animator is still blending, the incoming state's length is used.
		Invoke ("disableHit", (anim.IsInTransition (0) ? anim.GetNextAnimatorStateInfo (0) : anim.GetCurrentAnimatorStateInfo (0)).length);
	}
	
	protected override void disableHit ()
	{		
		if (anim != null && GameplayData.GameplayState == Gameplay.State.Racing) {
				
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (runCondition, true);
			setLastCondition (runCondition);
		}
	}

	protected override void enableTurbo ()
	{
		if (anim != null) {
				
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (turboCondition, true);
			setLastCondition (turboCondition);
		}
	}

	protected override void disableTurbo ()
	{
		if (anim != null) {
				
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (runCondition, true);
			setLastCondition (runCondition);
		}
	}
	
	protected override void timeOut ()
	{
		if (anim != null) {
				
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (timeOutCondition, true);
			setLastCondition (timeOutCondition);
			coroutine = StartCoroutine (slowMotion (3.0f, 0.5f, 0.02f));
		}
	}
	
	protected override void dead ()
	{
		if (anim != null) {
				
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (deadCondition, true);
			setLastCondition (deadCondition);
		}
	}

	protected override void jumpStart ()
	{
		if (anim != null) {
				
			resetSlowMotion ();
			resetCondition ();
			anim.SetBool (jumpCondition, true);
			setLastCondition (jumpCondition);
		}
	}

	protected override void jumpEnd ()
	{
		if (anim != null && GameplayData.GameplayState == Gameplay.State.Racing) {
				
			resetSlowMotion ();
			resetCondition ();
			// A jump ends in the slipstream state rather than run, and only while racing.
			anim.SetBool (slipSteamCondition, true);
			setLastCondition (slipSteamCondition);
		}
	}

	protected override void pause ()
	{
		if (anim != null) {
			// Saves the Animator's overall speed, which during a time-out is the slowed value, for
			// resume to restore.
			resumeSpeed = anim.speed;
			anim.speed = 0.0f;
		}
	}
	
	protected override void resume ()
	{
		if (anim != null) {
			anim.speed = resumeSpeed;
		}
	}
}
