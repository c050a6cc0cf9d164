/*
 * Moves this object along world Z in LateUpdate, with its speed and mode set by race events. The
 * first spawn event after enabling sets the traffic speed and starts running. A race timeout
 * decelerates it by 0.3 per frame down to zero. Save-me or an aborted timeout ramps it back up by
 * 0.3 per frame to the traffic speed and then resumes running. Ending the race halts movement at
 * once.
 */
using UnityEngine;

public sealed class ItemKinematics : MonoBehaviour 
{
	private bool smoothStopping;
	private bool smoothResuming;
	private bool running;
	private float speed;

	void OnEnable()
	{
		EventManager.SpawnItem += new EventManager.SpawnItemEventHandler(startRunningHandler);
		EventManager.EndRace += new EventManager.EndRaceEventHandler(endRaceHandler);
		EventManager.RaceTimeOut += new EventManager.RaceTimeOutEventHandler(raceTimeOutHandler);
		EventManager.AbortRaceTimeOut += new EventManager.AbortRaceTimeOutEventHandler(abortRaceTimeOutHandler);
		EventManager.SaveMe += new EventManager.SaveMeEventHandler(saveMeHandler);
	}

	void OnDisable()
	{
		EventManager.SpawnItem -= new EventManager.SpawnItemEventHandler(startRunningHandler);
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(endRaceHandler);
		EventManager.RaceTimeOut -= new EventManager.RaceTimeOutEventHandler(raceTimeOutHandler);
		EventManager.AbortRaceTimeOut -= new EventManager.AbortRaceTimeOutEventHandler(abortRaceTimeOutHandler);
		EventManager.SaveMe -= new EventManager.SaveMeEventHandler(saveMeHandler);
	}

	private void startRunningHandler(object sender, System.EventArgs e)
	{
		// Unsubscribing here means later spawn events leave this object's speed alone until it is
		// disabled and re-enabled, when OnEnable subscribes again.
		EventManager.SpawnItem -= new EventManager.SpawnItemEventHandler(startRunningHandler);
		initSpeed();

		smoothStopping = false;
		smoothResuming = false;
		running = true;
	}

	private void endRaceHandler(object sender, System.EventArgs e)
	{
		smoothStopping = false;
		smoothResuming = false;
		running = false;
	}

	private void raceTimeOutHandler(object sender, System.EventArgs e)
	{
		smoothStopping = true;
		smoothResuming = false;
		running = false;
	}

	public void saveMeHandler(object sender, System.EventArgs e)
	{
		// Only sets the flag; if deceleration is still under way, LateUpdate keeps stopping first
		// because that branch is checked earlier.
		smoothResuming = true;
	}

	public void abortRaceTimeOutHandler(object sender, System.EventArgs e)
	{
		smoothResuming = true;
	}

	// Update is called once per frame
	void LateUpdate()
	{
		// Branch order matters: running wins over stopping and stopping over resuming, so a resume
		// requested mid-stop takes effect once speed has reached zero.
		if (GameplayData.GameDirection != GameDirection.Static)
		{
			if (GameplayData.Playing && !GameplayData.Pause && running)
			{
				updatePos();
			}
			else if (GameplayData.Playing && !GameplayData.Pause && smoothStopping)
			{
				updateSmoothStopping();
			}
			else if (GameplayData.Playing && !GameplayData.Pause && smoothResuming)
			{
				updateSmoothResuming();
			}
		}
	}
	
	private void updatePos()
	{
		transform.position = updateForwardPos(transform.position);
	}
	
	private Vector3 updateForwardPos(Vector3 currentPos)
	{
		return currentPos + new Vector3(0f, 0f, speed * Time.deltaTime);
	}
	
	private void initSpeed()
	{
		speed = GameplayData.SpeedIniTraffic;
	}

	private void updateSmoothStopping()
	{
		// Counts frames rather than seconds: from speed 30, stopping takes 100 frames.
		speed -= 0.3f;

		if (speed <= 0f)
		{
			speed = 0f;
			smoothStopping = false;
		}

		transform.position = updateForwardPos(transform.position);
	}

	private void updateSmoothResuming()
	{
		speed += 0.3f;
		
		// Clamping to the traffic speed hands control back to the running branch, e.g. after 100
		// frames from 0 with a traffic speed of 30.
		if (speed >= GameplayData.SpeedIniTraffic)
		{
			speed = GameplayData.SpeedIniTraffic;
			smoothResuming = false;
			running = true;
		}

		transform.position = updateForwardPos(transform.position);
	}
}
