/*
 * Abstract bridge from game events to animation. While enabled it subscribes to race, slipstream,
 * hit, turbo, time-out, death, pause and jump events and forwards each to a protected hook. A
 * subclass implements the hooks for a specific animation system. The handlers hold no state; the
 * subclasses decide which transitions to allow. Enabling starts the run animation without a fade,
 * and disabling removes every subscription so an inactive character stops reacting.
 */
using UnityEngine;

public abstract class PlayerAnimation : MonoBehaviour
{
	protected abstract void run (bool fade);
	protected abstract void enableSlipSteam ();
	protected abstract void disableSlipSteam ();
	protected abstract void enableHit ();
	protected abstract void disableHit ();
	protected abstract void enableTurbo ();
	protected abstract void disableTurbo ();
	protected abstract void timeOut ();
	protected abstract void dead ();
	protected abstract void pause ();
	protected abstract void resume ();
	protected abstract void jumpStart ();
	protected abstract void jumpEnd ();

	/// <summary>
	/// Subscriptions are paired one for one with OnDisable; adding an event here needs the matching
	/// removal there.
	/// </summary>
	void OnEnable ()
	{
		EventManager.EndRace += new EventManager.EndRaceEventHandler (endRaceHandler);

		EventManager.StartRace += new EventManager.StartRaceEventHandler (startRaceHandler);

		EventManager.EnableSlipSteam += new EventManager.EnableSlipSteamEventHandler (enableSlipSteamHandler);

		EventManager.DisableSlipSteam += new EventManager.DisableSlipSteamEventHandler (disableSlipSteamHandler);
		
		EventManager.PlayerHit += new EventManager.PlayerHitEventHandler (playerHitHandler);
		
		EventManager.PlayerHitEnded += new EventManager.PlayerHitEndedEventHandler (playerHitEndedHandler);

		EventManager.EnableTurbo += new EventManager.EnableTurboEventHandler (enableTurboHandler);

		EventManager.DisableTurbo += new EventManager.DisableTurboEventHandler (disableTurboHandler);

		EventManager.RaceTimeOut += new EventManager.RaceTimeOutEventHandler (raceTimeOutHandler);
		
		EventManager.AbortRaceTimeOut += new EventManager.AbortRaceTimeOutEventHandler (abortRaceTimeOutHandler);

		EventManager.RaceDead += new EventManager.RaceDeadEventHandler (raceDeadHandler);

		EventManager.DeadEnd += new EventManager.DeadEndEventHandler (deadEndHandler);

		EventManager.SaveMe += new EventManager.SaveMeEventHandler (saveMeHandler);

		EventManager.Pause += new EventManager.PauseEventHandler (pauseHandler);

		EventManager.Resume += new EventManager.ResumeEventHandler (resumeHandler);

		EventManager.JumpStart += new EventManager.JumpStartEventHandler (jumpStartHandler);

		EventManager.JumpEnd += new EventManager.JumpEndEventHandler (jumpEndHandler);

		// Runs after subscribing, so a re-enabled character starts in the run state.
		run (false);
	}

	void OnDisable ()
	{
		EventManager.EndRace -= new EventManager.EndRaceEventHandler (endRaceHandler);
		
		EventManager.StartRace -= new EventManager.StartRaceEventHandler (startRaceHandler);
		
		EventManager.EnableSlipSteam -= new EventManager.EnableSlipSteamEventHandler (enableSlipSteamHandler);
			
		EventManager.DisableSlipSteam -= new EventManager.DisableSlipSteamEventHandler (disableSlipSteamHandler);
		
		EventManager.PlayerHit -= new EventManager.PlayerHitEventHandler (playerHitHandler);
			
		EventManager.PlayerHitEnded -= new EventManager.PlayerHitEndedEventHandler (playerHitEndedHandler);

		EventManager.EnableTurbo -= new EventManager.EnableTurboEventHandler (enableTurboHandler);

		EventManager.DisableTurbo -= new EventManager.DisableTurboEventHandler (disableTurboHandler);

		EventManager.RaceTimeOut -= new EventManager.RaceTimeOutEventHandler (raceTimeOutHandler);
		
		EventManager.AbortRaceTimeOut -= new EventManager.AbortRaceTimeOutEventHandler (abortRaceTimeOutHandler);

		EventManager.RaceDead -= new EventManager.RaceDeadEventHandler (raceDeadHandler);

		EventManager.DeadEnd -= new EventManager.DeadEndEventHandler (deadEndHandler);

		EventManager.SaveMe -= new EventManager.SaveMeEventHandler (saveMeHandler);

		EventManager.Pause -= new EventManager.PauseEventHandler (pauseHandler);

		EventManager.Resume -= new EventManager.ResumeEventHandler (resumeHandler);

		EventManager.JumpStart -= new EventManager.JumpStartEventHandler (jumpStartHandler);

		EventManager.JumpEnd -= new EventManager.JumpEndEventHandler (jumpEndHandler);
	}

	void endRaceHandler (object sender, System.EventArgs e)
	{
		// Ending a race returns to running without a fade.
		run (false);
	}

	void startRaceHandler (object sender, StartRaceEventArgs e)
	{
		// Only restarts run on an object that is itself active.
		if (gameObject.activeSelf) {
			run (false);
		}
	}

	void enableSlipSteamHandler (object sender, System.EventArgs e)
	{
		enableSlipSteam ();
	}

	void disableSlipSteamHandler (object sender, System.EventArgs e)
	{
		disableSlipSteam ();
	}
	
	void playerHitHandler (object sender, PlayerHitEventArgs e)
	{
		// Only front hits switch to the hit animation; other hits leave the current one playing.
		if (e.FrontHit) {
			enableHit ();			
		}
	}
	
	void playerHitEndedHandler (object sender, System.EventArgs e)
	{
		disableHit ();
	}

	void enableTurboHandler (object sender, System.EventArgs e)
	{
		enableTurbo ();
	}

	void disableTurboHandler (object sender, System.EventArgs e)
	{
		disableTurbo ();
	}

	void raceTimeOutHandler (object sender, System.EventArgs e)
	{
		timeOut ();
	}

	void abortRaceTimeOutHandler (object sender, System.EventArgs e)
	{
		// An aborted time-out returns straight to running without a fade.
		run (false);
	}

	void raceDeadHandler (object sender, System.EventArgs e)
	{
		dead ();
	}

	void deadEndHandler (object sender, System.EventArgs e)
	{
		// Plays dead only when Database.LoadNoAds returns true; otherwise this event leaves the
		// animation as it is, whereas RaceDead always calls dead.
		if (Database.LoadNoAds ()) {
			dead ();
		}
	}

	void saveMeHandler (object sender, System.EventArgs e)
	{
		// The only handler that asks run for a fade.
		run (true);
	}

	void pauseHandler (object sender, System.EventArgs e)
	{
		// pause and resume are meant to alternate: each subclass stores the speed in pause and
		// restores it in resume.
		pause ();
	}

	void resumeHandler (object sender, System.EventArgs e)
	{
		resume ();
	}

	void jumpStartHandler (object sender, System.EventArgs e)
	{
		jumpStart ();
	}

	void jumpEndHandler (object sender, System.EventArgs e)
	{
		// jumpEnd lets each subclass choose the state that follows a jump.
		jumpEnd ();
	}
}
