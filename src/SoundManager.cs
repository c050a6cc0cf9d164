/*
 * Turns game events from EventManager into audio: it subscribes its handlers on enable and removes
 * them on disable, then starts, stops or fades the assigned AudioSources. Every play goes through
 * play(), which stays silent while the saved sound setting is off. playExclusive() stops the
 * looping engine-state sounds first, so only one of idle, slipstream, turbo, end-of-race or
 * front-hit plays at a time. Delayed coroutines check raceTimeOut and playerHitTime when they
 * wake, so a sound due after a timeout or a fresh player hit is dropped. Result-screen coroutines
 * are kept in a list so that EndRace can cancel them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode()]
public class SoundManager : MonoBehaviour
{
	public AudioSource startRace;
	public AudioSource bttStartRace;
	public AudioSource idle;
	public AudioSource endRace;
	public AudioSource startSlipsteam;
	public AudioSource idleSlipsteam;
	public AudioSource startTurbo;
	public AudioSource idleTurbo;
	public AudioSource idleTurbo2;
	public AudioSource endTurbo;
	public AudioSource hitFront;
	public AudioSource hitSide;
	public AudioSource hitPlayerFront;
	public AudioSource[] explosion;
	public AudioSource music;
	public AudioSource checkpoint;
	public AudioSource item;
	public AudioSource coin;
	public AudioSource countDown;
	public AudioSource score;
	public AudioSource buy;
	public AudioSource combo;
	public AudioSource resultText1;
	public AudioSource resultText2;
	public AudioSource resultText3;
	public AudioSource resultText4;
	public AudioSource resultText5;
	public AudioSource saveMe;
	public AudioSource rampStart;
	public AudioSource rampIdle;
	public AudioSource rampEnd;
	/// <summary>
	/// Inspector volume of idle, read once on enable; the fade-ins of idle use it as their target
	/// level.
	/// </summary>
	private float idleVolume;
	private float pitchInTurbo = 1.2f;
	/// <summary>
	/// Set by RaceTimeOut and cleared by StartRace, AbortRaceTimeOut and SaveMe; while set, delayed
	/// plays and returns to idle are suppressed.
	/// </summary>
	private bool raceTimeOut;
	/// <summary>
	/// Together with opponentHitTime, remembers the last side hit so repeats on the same transform
	/// can be skipped.
	/// </summary>
	private Transform hitTransform;
	private float opponentHitTime;
	/// <summary>
	/// Time of the last front hit on the player; isPlayerHit and the delayed coroutines compare
	/// against it.
	/// </summary>
	private float playerHitTime;
	/// <summary>
	/// Handles of pending result-sound coroutines, so EndRace can stop any that have not fired yet.
	/// </summary>
	private List<Coroutine> scoreCoroutines = new List<Coroutine>();
	/// <summary>
	/// Last loading progress reported; purchase sounds play only once it has reached 1.
	/// </summary>
	private float loading;

	private void OnEnable()
	{
		addListeners();
		initVolumes();
		// Applies the saved sound setting on enable; when sound is on this also starts the music.
		updateAudioListener();
	}

	private void OnDisable()
	{
		removeListeners();
	}

	private void initVolumes()
	{
		// With no idle source, idleVolume stays 0.
		if (idle != null)
		{
			idleVolume = idle.volume;
		}
	}

	private void addListeners()
	{
		EventManager.SelectToPlay += selectToPlayHandler;
		EventManager.StartRace += startRaceHandler;
		EventManager.EndRace += endRaceHandler;
		EventManager.RaceTimeOut += raceTimeOutHandler;
		EventManager.AbortRaceTimeOut += abortRaceTimeOutHandler;
		EventManager.SaveMe += saveMeHandler;
		EventManager.EnableSlipSteam += enableSlipsteamHandler;
		EventManager.DisableSlipSteam += disableSlipsteamHandler;
		EventManager.EnableTurbo += enableTurboHandler;
		EventManager.DisableTurbo += disableTurboHandler;
		EventManager.PlayerHit += playerHitHandler;
		EventManager.OpponentHit += opponentHitHandler;
		EventManager.OpponentExplosion += opponentExplosionHandler;
		EventManager.SwitchSound += switchSoundHandler;
		EventManager.CheckpointCrossing += checkpointCrossingHandler;
		EventManager.TakeTurbo += takeTurboHandler;
		EventManager.TakeCoin += takeCoinHandler;
		EventManager.TutorialCowntDown += tutorialCowntDownHandler;
		EventManager.RaceDead += raceDeadHandler;
		EventManager.EndScoreCounting += endScoreCountingHandler;
		EventManager.DeadEnd += deadEndHandler;
		EventManager.UnSuspend += unSuspendHandler;
		EventManager.UnlockPlayer += unlockPlayerHandler;
		EventManager.UnlockAll += unlockAllHandler;
		EventManager.NoAds += noAdsHandler;
		EventManager.Loading += loadingHandler;
		EventManager.AddCombo += addComboHandler;
		EventManager.PauseAudioListener += pauseAudioListenerHandler;
		EventManager.UnpauseAudioListener += unpauseAudioListenerHandler;
		EventManager.RampStart += rampStartHandler;
		EventManager.RampEnd += rampEndHandler;
	}

	private void removeListeners()
	{
		EventManager.SelectToPlay -= selectToPlayHandler;
		EventManager.StartRace -= startRaceHandler;
		EventManager.EndRace -= endRaceHandler;
		EventManager.RaceTimeOut -= raceTimeOutHandler;
		EventManager.AbortRaceTimeOut -= abortRaceTimeOutHandler;
		EventManager.SaveMe -= saveMeHandler;
		EventManager.EnableSlipSteam -= enableSlipsteamHandler;
		EventManager.DisableSlipSteam -= disableSlipsteamHandler;
		EventManager.EnableTurbo -= enableTurboHandler;
		EventManager.DisableTurbo -= disableTurboHandler;
		EventManager.PlayerHit -= playerHitHandler;
		EventManager.OpponentHit -= opponentHitHandler;
		EventManager.OpponentExplosion -= opponentExplosionHandler;
		EventManager.SwitchSound -= switchSoundHandler;
		EventManager.CheckpointCrossing -= checkpointCrossingHandler;
		EventManager.TakeTurbo -= takeTurboHandler;
		EventManager.TakeCoin -= takeCoinHandler;
		EventManager.TutorialCowntDown -= tutorialCowntDownHandler;
		EventManager.RaceDead -= raceDeadHandler;
		EventManager.EndScoreCounting -= endScoreCountingHandler;
		EventManager.DeadEnd -= deadEndHandler;
		EventManager.UnSuspend -= unSuspendHandler;
		EventManager.UnlockPlayer -= unlockPlayerHandler;
		EventManager.UnlockAll -= unlockAllHandler;
		EventManager.NoAds -= noAdsHandler;
		EventManager.Loading -= loadingHandler;
		EventManager.AddCombo -= addComboHandler;
		EventManager.PauseAudioListener -= pauseAudioListenerHandler;
		EventManager.UnpauseAudioListener -= unpauseAudioListenerHandler;
		EventManager.RampStart -= rampStartHandler;
		EventManager.RampEnd -= rampEndHandler;
	}

	private void updateAudioListener()
	{
		if (Database.LoadSound())
		{
			unpauseAudioListener();
		}
		else
		{
			pauseAudioListener();
		}
	}

	private void pauseAudioListener()
	{
		AudioListener.pause = true;
	}

	private void unpauseAudioListener()
	{
		AudioListener.pause = false;
		// Music starts again whenever the listener is unpaused, whether by the saved setting or by
		// the UnpauseAudioListener event.
		play(music);
	}

	private void pauseAudioListenerHandler(System.Object sender, EventArgs e)
	{
		pauseAudioListener();
	}

	private void unpauseAudioListenerHandler(System.Object sender, EventArgs e)
	{
		unpauseAudioListener();
	}

	private void loadingHandler(System.Object sender, LoadingEventArgs e)
	{
		loading = e.Progress;
	}

	private void unlockPlayerHandler(System.Object sender, UnlockPlayerEventArgs e)
	{
		if (loading >= 1)
		{
			play(buy);
		}
	}

	private void unlockAllHandler(System.Object sender, EventArgs e)
	{
		if (loading >= 1)
		{
			play(buy);
		}
	}

	private void noAdsHandler(System.Object sender, EventArgs e)
	{
		if (loading >= 1)
		{
			play(buy);
		}
	}

	private void switchSoundHandler(System.Object sender, EventArgs e)
	{
		// Flips the stored setting, writes it to disk, then reapplies it so the listener pause
		// state matches what was saved.
		Database.SaveSound(!Database.LoadSound());
		Database.SaveToDisk();
		updateAudioListener();
	}

	private void unSuspendHandler(System.Object sender, EventArgs e)
	{
		play(countDown);
	}

	private void selectToPlayHandler(System.Object sender, SelectToPlayEventArgs e)
	{
		play(startRace);
		play(bttStartRace);
		// Idle starts 2 s after selection and reaches idleVolume over 80 frames.
		StartCoroutine(fadeInDelayed(idle, idleVolume, 2f, 80));
	}

	private void startRaceHandler(System.Object sender, StartRaceEventArgs e)
	{
		raceTimeOut = false;
	}

	private void endRaceHandler(System.Object sender, EventArgs e)
	{
		stop(score);
		stop(resultText1);
		stop(resultText2);
		stop(resultText3);
		stop(resultText4);
		stop(resultText5);
		stopGameplayEffects();
		// Cancels pending result sounds, then clears the list so it holds no stale handles for the
		// next DeadEnd.
		for (int i = 0; i < scoreCoroutines.Count; i++)
		{
			StopCoroutine(scoreCoroutines[i]);
		}
		scoreCoroutines.Clear();
	}

	private void deadEndHandler(System.Object sender, EventArgs e)
	{
		stop(saveMe);
		// Staggers the score and result sounds from 0.2 s to 1.1 s; each handle is stored so
		// EndRace can cancel it.
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(score, 0.2f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText1, 0.3f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText2, 0.5f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText3, 0.7f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText4, 0.9f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText5, 1.1f)));
	}

	private void raceTimeOutHandler(System.Object sender, EventArgs e)
	{
		// playExclusive stops the idle and effect loops before the end-of-race sound starts.
		playExclusive(endRace);
		raceTimeOut = true;
	}

	private void raceDeadHandler(System.Object sender, EventArgs e)
	{
		play(saveMe);
	}

	private void abortRaceTimeOutHandler(System.Object sender, EventArgs e)
	{
		playExclusive(idle);
		raceTimeOut = false;
	}

	private void saveMeHandler(System.Object sender, EventArgs e)
	{
		stop(saveMe);
		// Idle fades back in over 40 frames.
		StartCoroutine(fadeIn(idle, idleVolume));
		raceTimeOut = false;
	}

	private void endScoreCountingHandler(System.Object sender, EventArgs e)
	{
		stop(score);
	}

	private void tutorialCowntDownHandler(System.Object sender, TutorialCowntDownEventArgs e)
	{
		play(countDown);
	}

	private void enableSlipsteamHandler(System.Object sender, EventArgs e)
	{
		play(startSlipsteam);
		playExclusive(idleSlipsteam);
	}

	private void disableSlipsteamHandler(System.Object sender, EventArgs e)
	{
		// Returns to idle only if the race has not timed out, turbo is off and the player was not
		// hit in the last 0.1 s; otherwise it stops just the slipstream loop and leaves the
		// current sound alone.
		if (!raceTimeOut && !GameplayData.IsTurboEnabled && !isPlayerHit())
		{
			playExclusive(idle);
		}
		else
		{
			stop(idleSlipsteam);
		}
	}

	public void addComboHandler(System.Object sender, AddComboEventArgs e)
	{
		if (!GameplayData.IsTurboEnabled)
		{
			// Pitch rises by 0.12 per combo step, e.g. ComboAmount 5 gives 1 + 0.6 = 1.6.
			combo.pitch = 1f + (GameplayData.ComboAmount * 0.12f);
			play(combo);
		}
	}

	private void enableTurboHandler(System.Object sender, EventArgs e)
	{
		// Music plays at 1.2× during turbo and is set back to 1 in disableTurboHandler.
		music.pitch = pitchInTurbo;
		playExclusive(startTurbo);
		// startTurbo plays alone, idleTurbo replaces it after 1 s and idleTurbo2 is layered on
		// after 0.2 s, each unless a timeout or a player hit comes first.
		StartCoroutine(playDelayedExclusive(idleTurbo, 1f));
		StartCoroutine(playDelayed(idleTurbo2, 0.2f));
	}

	private void disableTurboHandler(System.Object sender, EventArgs e)
	{
		music.pitch = 1;
		stop(idleTurbo2);
		// After a timeout the end-of-race sound is left playing instead of being replaced by turbo
		// end or idle.
		if (!raceTimeOut)
		{
			if (endTurbo != null)
			{
				playExclusive(endTurbo);
				StartCoroutine(playDelayedExclusive(idle, 1f));
			}
			else
			{
				playExclusive(idle);
			}
		}
	}

	private void playerHitHandler(System.Object sender, PlayerHitEventArgs e)
	{
		// Only front hits while the race is live change the engine sound.
		if (e.FrontHit && !raceTimeOut)
		{
			if (hitPlayerFront != null)
			{
				playExclusive(hitPlayerFront);
				// After 3 s delayEndHit decides whether to go back to idle.
				StartCoroutine(delayEndHit(3f));
			}
			else
			{
				playExclusive(idle);
			}
			// Stamped on every front hit, so delayed coroutines that started before it will skip
			// their play.
			playerHitTime = Time.time;
		}
	}

	private void opponentHitHandler(System.Object sender, OpponentHitEventArgs e)
	{
		if (e.BackHit)
		{
			play(hitFront);
		}
		else
		{
			// Skips a repeat on the same transform within 0.1 s: hits at 10.00 and 10.05 give one
			// sound, a third at 10.15 plays again.
			if (hitTransform != e.MyTransform || Time.time - opponentHitTime > 0.1f)
			{
				opponentHitTime = Time.time;
				hitTransform = e.MyTransform;
				play(hitSide);
			}			
		}
	}

	private void opponentExplosionHandler(System.Object sender, OpponentExplosionEventArgs e)
	{
		playClon(explosion);
	}

	private void checkpointCrossingHandler(System.Object sender, EventArgs e)
	{
		play(checkpoint);
	}

	private void takeTurboHandler(System.Object sender, TakeTurboEventArgs e)
	{
		play(item);
	}

	private void takeCoinHandler(System.Object sender, TakeCoinEventArgs e)
	{
		play(coin);
	}

	private void rampStartHandler(System.Object sender, EventArgs e)
	{
		play(rampStart);
		play(rampIdle);
	}

	private void rampEndHandler(System.Object sender, EventArgs e)
	{
		play(rampEnd);
		stop(rampIdle);
	}

	/// <summary>
	/// Uses the array as a pool: it plays the first source that is not busy, and if every earlier
	/// one is busy the last source is restarted; an empty array plays nothing.
	/// </summary>
	private void playClon(AudioSource[] audios)
	{
		for (int i = 0; i < audios.Length; i++)
		{
			if (i == audios.Length - 1 || !audios[i].isPlaying)
			{
				play(audios[i]);
				break;
			}
		}
	}

	private IEnumerator playDelayed(AudioSource audio, float delay)
	{
		yield return new WaitForSeconds(delay);
		// The elapsed-time test drops the play if the player was hit during the wait, e.g. delay 1
		// s with a hit 0.4 s before waking gives 0.4 < 1.
		if (!raceTimeOut && Time.time - playerHitTime > delay)
		{
			play(audio);
		}
	}

	private IEnumerator playDelayedScore(AudioSource audio, float delay)
	{
		yield return new WaitForSeconds(delay);
		play(audio);
	}

	private IEnumerator delayEndHit(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (!raceTimeOut && Time.time - playerHitTime > delay)
		{
			// With turbo on or a combo active only the hit sound is stopped; otherwise idle is
			// restored.
			if (GameplayData.IsTurboEnabled || GameplayData.ComboAmount > 0)
			{
				stop(hitPlayerFront);
			} else
			{
				playExclusive(idle);
			}
		}
	}

	private IEnumerator playDelayedExclusive(AudioSource audio, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (!raceTimeOut && Time.time - playerHitTime > delay)
		{
			playExclusive(audio);
		}
	}

	/// <summary>
	/// Stops the loops that must not overlap; startSlipsteam, idleTurbo2, music and one-shot sounds
	/// are not stopped, so they can layer on top.
	/// </summary>
	private void playExclusive(AudioSource audio)
	{
		stop(endRace);
		stop(endTurbo);
		stop(hitPlayerFront);
		stop(idleSlipsteam);
		stop(idleTurbo);
		stop(idle);
		stop(startTurbo);
		play(audio);
	}

	private void play(AudioSource audio)
	{
		// Reads the saved setting on every call, so switching sound off silences later plays at
		// once.
		if (audio != null && Database.LoadSound())
		{
			audio.Play();
		}
	}

	private void stop(AudioSource audio)
	{
		if (audio != null)
		{
			audio.Stop();
		}
	}

	private void stopGameplayEffects()
	{
		stop(idle);
		stop(endRace);
		stop(startSlipsteam);
		stop(idleSlipsteam);
		stop(startTurbo);
		stop(idleTurbo);
		stop(idleTurbo2);
		stop(endTurbo);
		stop(hitFront);
		stop(hitSide);
		stop(hitPlayerFront);
		// Accesses explosion.Length directly, so the array must be assigned.
		for (int i = 0; i < explosion.Length; i++)
		{
			stop(explosion[i]);
		}
	}

	/// <summary>
	/// Crossfades over a number of frames, changing each volume by its target divided by chunks per
	/// frame, e.g. 1.0 over 40 frames gives 0.025 per frame; at the end it stops the outgoing
	/// source and sets both volumes exactly to their targets.
	/// </summary>
	private IEnumerator fade(AudioSource audioEnding, float audioEndingVolume, AudioSource audioStarting, float audioStartingVolume, int chunks = 40)
	{
		var audioEndingDelta = audioEndingVolume / chunks;
		var audioStartingDelta = audioStartingVolume / chunks;

		if (audioEnding != null)
		{
			audioEnding.volume = audioEndingVolume;
		}
		if (audioStarting != null)
		{
			audioStarting.volume = 0;
		}

		play(audioStarting);

		for (int i = 0; i < chunks; i++)
		{
			if (audioEnding != null)
			{
				audioEnding.volume -= audioEndingDelta;
			}
			if (audioStarting != null)
			{
				audioStarting.volume += audioStartingDelta;
			}
			yield return null;
		}
		stop(audioEnding);

		if (audioEnding != null)
		{
			audioEnding.volume = audioEndingVolume;
		}
		if (audioStarting != null)
		{
			audioStarting.volume = audioStartingVolume;
		}
	}

	private IEnumerator fadeIn(AudioSource audioStarting, float audioStartingVolume, int chunks = 40)
	{
		// With no source it just waits one frame and ends.
		if (audioStarting == null)
		{
			yield return null;
		}
		else
		{
			var audioStartingDelta = audioStartingVolume / chunks;

			audioStarting.volume = 0;

			play(audioStarting);

			for (int i = 0; i < chunks; i++)
			{
				audioStarting.volume += audioStartingDelta;
				yield return null;
			}

			// Sets the exact target, since repeated float additions may not land on it.
			audioStarting.volume = audioStartingVolume;
		}
	}

	/// <summary>
	/// Same as fadeIn, but first waits the given number of seconds.
	/// </summary>
	private IEnumerator fadeInDelayed(AudioSource audioStarting, float audioStartingVolume, float delay, int chunks = 40)
	{
		if (audioStarting == null)
		{
			yield return null;
		}
		else
		{
			yield return new WaitForSeconds(delay);
			var audioStartingDelta = audioStartingVolume / chunks;
			audioStarting.volume = 0;
			play(audioStarting);
			for (int i = 0; i < chunks; i++)
			{
				audioStarting.volume += audioStartingDelta;
				yield return null;
			}
			audioStarting.volume = audioStartingVolume;
		}
	}

	private IEnumerator fadeOut(AudioSource audioEnding, float audioEndingVolume, int chunks = 40)
	{
		if (audioEnding == null)
		{
			yield return null;
		} else
		{
			var audioEndingDelta = audioEndingVolume / chunks;

			audioEnding.volume = audioEndingVolume;

			for (int i = 0; i < chunks; i++)
			{
				audioEnding.volume -= audioEndingDelta;
				yield return null;
			}
			stop(audioEnding);

			// Restores the volume after stopping so the next play starts at full level.
			audioEnding.volume = audioEndingVolume;
		}
	}

	private bool isPlayerHit()
	{
		// True only within 0.1 s of the last front hit.
		return Time.time - playerHitTime < 0.1f;
	}
}
