/*
 * Drives a legacy Animation component by clip name, with currentAnim tracking which clip's speed
 * is being set. Each hook checks IsPlaying first, so a repeated event does not restart the same
 * clip. The disable hooks return to Run only while their own clip is still playing, so a later
 * state such as Dead is not overwritten. Time-out plays through a coroutine that slows the clip
 * down, and the clip changes other than run stop that coroutine first.
 */
using UnityEngine;
using System.Collections;

public class PlayerLegacyAnimation : PlayerAnimation
{
	public Animation anim;
	public float runSpeed = 1.0f;
	public float slipSteamSpeed = 1.0f;
	public float hitSpeed = 1.0f;
	public float turboSpeed = 2.0f;
	public float timeOutSpeedStart = 3.0f;
	public float timeOutSpeedEnd = 0.5f;
	public float timeOutSpeedDelta = 0.02f;
	public float deadSpeed = 1.0f;
	public float jumpSpeed = 1.0f;

	/// <summary>
	/// Must name the clip whose speed pause, resume and resetSlowMotion adjust.
	/// </summary>
	private string currentAnim = "Run";
	private Coroutine coroutine;
	private float resumeSpeed = 1.0f;

	protected override void run (bool fade)
	{
		// If Run is already playing nothing happens, so its speed is not reset either.
		if (anim != null && !anim.IsPlaying ("Run")) {
			
			currentAnim = "Run";
			if (fade) {
				anim.CrossFade (currentAnim);
			} else {
				anim.Play (currentAnim);
			}
			
			anim [currentAnim].speed = runSpeed;
		}
	}

	IEnumerator slowMotion (float iniSpeed, float endSpeed, float deltaSpeed)
	{
		anim [currentAnim].speed = iniSpeed;
		// Lowers speed by deltaSpeed each frame until it is at or below endSpeed: with the
		// defaults, 3.0 down to 0.5 by 0.02 takes about 125 frames.
		while (anim[currentAnim].speed > endSpeed) {
			anim [currentAnim].speed -= deltaSpeed;
			yield return 0;	
		}
	}

	void resetSlowMotion ()
	{
		if (coroutine != null) {
			StopCoroutine (coroutine);
			coroutine = null;
			// Runs before currentAnim is reassigned, so the slowed time-out clip gets its normal
			// speed back.
			anim [currentAnim].speed = 1.0f;
		}
	}

	protected override void enableSlipSteam ()
	{
		if (anim != null && !anim.IsPlaying ("SlipSteam")) {
		
			resetSlowMotion ();
			
			currentAnim = "SlipSteam";
			anim.CrossFade (currentAnim);	
			anim [currentAnim].speed = slipSteamSpeed;
		}
	}

	protected override void disableSlipSteam ()
	{
		if (anim != null && !anim.IsPlaying ("Run")
			&& anim.IsPlaying ("SlipSteam")
			&& GameplayData.GameplayState == Gameplay.State.Racing) {
			
			resetSlowMotion ();
			
			currentAnim = "Run";
			anim.CrossFade (currentAnim);	
			anim [currentAnim].speed = runSpeed;
		}
	}
	
	protected override void enableHit ()
	{
		if (anim != null && !anim.IsPlaying ("Hit")
			&& GameplayData.GameplayState == Gameplay.State.Racing) {
			
			resetSlowMotion ();
			
			currentAnim = "Hit";
			// The delay is the clip length in seconds; hitSpeed is not factored into it.
			Invoke ("disableHit", anim.GetClip (currentAnim).length);
			anim.Play (currentAnim);
			
			anim [currentAnim].speed = hitSpeed;
		}
	}
	
	protected override void disableHit ()
	{
		if (anim != null && !anim.IsPlaying ("Run")
			&& anim.IsPlaying ("Hit")
			&& GameplayData.GameplayState == Gameplay.State.Racing) {
			
			resetSlowMotion ();
			
			currentAnim = "Run";
			
			anim.CrossFade (currentAnim);
			anim [currentAnim].speed = runSpeed;
		}
	}

	protected override void enableTurbo ()
	{
		if (anim != null && !anim.IsPlaying ("Turbo")) {
			
			resetSlowMotion ();
			
			currentAnim = "Turbo";	
			anim.CrossFade (currentAnim);
			anim [currentAnim].speed = turboSpeed;
		}
	}

	protected override void disableTurbo ()
	{
		if (anim != null && !anim.IsPlaying ("Run")
			&& anim.IsPlaying ("Turbo")) {
			
			resetSlowMotion ();
			
			currentAnim = "Run";
			
			anim.CrossFade (currentAnim);
			anim [currentAnim].speed = runSpeed;
		}
	}
	
	protected override void timeOut ()
	{
		if (anim != null && !anim.IsPlaying ("TimeOut")) {
			
			resetSlowMotion ();
			
			currentAnim = "TimeOut";
			anim.CrossFade (currentAnim);
			
			coroutine = StartCoroutine (slowMotion (timeOutSpeedStart, timeOutSpeedEnd, timeOutSpeedDelta));
		}
	}
	
	protected override void dead ()
	{
		if (anim != null && !anim.IsPlaying ("Dead")) {
			
			resetSlowMotion ();
			
			currentAnim = "Dead";
			anim.CrossFade (currentAnim);
			anim [currentAnim].speed = deadSpeed;
		}
	}

	protected override void jumpStart ()
	{
		if (anim != null && !anim.IsPlaying ("Jump")) {
			
			resetSlowMotion ();
			
			currentAnim = "Jump";
			anim.CrossFade (currentAnim);
			anim [currentAnim].speed = jumpSpeed;
		}
	}

	protected override void jumpEnd ()
	{
		// A jump lands into SlipSteam rather than Run, and only while racing.
		if (anim != null && !anim.IsPlaying ("SlipSteam")
			&& anim.IsPlaying ("Jump")
			&& GameplayData.GameplayState == Gameplay.State.Racing) {
			
			resetSlowMotion ();
			
			currentAnim = "SlipSteam";	
			anim.CrossFade (currentAnim);
			anim [currentAnim].speed = slipSteamSpeed;
		}
	}

	protected override void pause ()
	{
		if (anim != null) {
			// Only the current clip's speed is saved; if currentAnim changes before resume, the
			// stored speed goes to the new clip.
			resumeSpeed = anim [currentAnim].speed;
			anim [currentAnim].speed = 0.0f;
		}
	}

	protected override void resume ()
	{
		if (anim != null) {
			anim [currentAnim].speed = resumeSpeed;
		}
	}
}
