/*
 * Spins this object about Y at 100 degrees per second in physics steps and resets its rotation to
 * identity on enable and disable.
 */
using UnityEngine;

public sealed class ItemRotate : MonoBehaviour 
{
	private Transform myTransform;
	private Vector3 speed = new Vector3(0f, 100f, 0f);

	void OnEnable()
	{
		if (myTransform == null)
		{
			myTransform = transform;
		}

		myTransform.rotation = Quaternion.identity;
	}

	void OnDisable()
	{
		myTransform.rotation = Quaternion.identity;
	}

	void FixedUpdate()
	{
		myTransform.Rotate(speed * Time.fixedDeltaTime);
	}
}
