/*
 * Drives a slipstream marker's visibility, material colour and animation. StartItem chooses
 * visibility from the tutorial step and turbo state, picks the clip for the game direction and
 * parks it on its first frame. GetItem plays the clip, and a coroutine parks it again one second
 * later. OnEnable caches the object, Animation and material that the public methods use.
 */
using UnityEngine;
using System.Collections;

public class ItemSlipsteam : MonoBehaviour 
{
	public Color enabledColor;
	public Color disabledColor;

	private GameObject obj;
	private Animation anim;
	private string animName;
	private Material mat;

	private Coroutine delayRewindCoroutine;	// In Js we "Hang Up" during rewind, in C# we need a coroutine

	private void OnEnable()
	{
		obj = gameObject;
		anim = obj.GetComponent<Animation>();
		mat = obj.GetComponent<Renderer>().sharedMaterial;
	}
	
	public void EnableObj()
	{
		obj.SetActive(true);
	}

	public void DisableObj()
	{
		obj.SetActive(false);
	}

	public void StartItem()
	{
		// In the tutorial the marker shows only in the Right and SlipStream1 steps; outside the
		// tutorial, turbo hides it.
		if (GameplayData.TutorialActive)
		{
			if ((GameplayData.TutorialStep == Tutorial.TutorialStep.Right) || (GameplayData.TutorialStep == Tutorial.TutorialStep.SlipStream1))
			{
				obj.SetActive(true);
				UpdateMaterial(true);
			}
			else
			{
				obj.SetActive(false);
			}
		}
		else if (GameplayData.IsTurboEnabled)
		{
			obj.SetActive(false);
		}
		else
		{
			obj.SetActive(true);
			UpdateMaterial(true);
		}

		// Animation name
		if (GameplayData.GameDirection == GameDirection.Forward)
		{
			animName = "ItemSlipsteam_GameDirectionFW";
		}
		else if (GameplayData.GameDirection == GameDirection.Backward)
		{
			animName = "ItemSlipsteam_GameDirectionBW";
		}
		else if (GameplayData.GameDirection == GameDirection.Static)
		{
			animName = "ItemSlipsteam_GameDirectionFW";
		}

		resetItemSlipsteamAnim();
	}

	public void GetItem()
	{
		if (!GameplayData.IsTurboEnabled)
		{
			anim.Rewind(animName);
			anim.Play(animName);
			UpdateMaterial(true);

			// In Js we "Hang Up" during rewind, in C# we need a coroutine
			if (delayRewindCoroutine != null) StopCoroutine(delayRewindCoroutine);
			// Stopping a pending wait first makes repeated pickups restart the one-second delay
			// instead of queuing several resets.
			delayRewindCoroutine = StartCoroutine(delayrewindItemSlipsteam());
		}
	}

	public void UpdateItem()
	{
		if (transform.rotation != Quaternion.identity)
		{
			transform.rotation = Quaternion.identity;
		}
	}
	
	public void UpdateMaterial(bool enabled)
	{
		if (enabled)
		{
			// The colour goes on the shared material, so every renderer using that material
			// changes too.
			mat.color = enabledColor;
		}
		else
		{
			mat.color = disabledColor;
		}
	}

	private void resetItemSlipsteamAnim()
	{
		if (delayRewindCoroutine != null)
		{
			StopCoroutine(delayRewindCoroutine);
			delayRewindCoroutine = null;
		}

		// Rewind, play, sample and stop together show the clip's first frame and leave it halted
		// there.
		anim.Rewind(animName);
		anim.Play(animName);
		anim.Sample();
		anim.Stop(animName);
	}

	private IEnumerator delayrewindItemSlipsteam()
	{
		float t = Time.time;

		// Time.time is scaled time, so a zero time scale also holds this wait.
		while(Time.time - t < 1f)
		{
			yield return 0;
		}

		resetItemSlipsteamAnim();
	}
}
