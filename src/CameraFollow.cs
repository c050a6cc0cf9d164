/*
 * Places the camera behind and above the player in each LateUpdate. Distance, height, field of
 * view and pitch ease toward speed-up targets while turbo or a combo is active, and back toward
 * defaults otherwise, faster after a hit. StartRace snaps all four to their defaults, PlayerHit
 * selects the faster return rates until the next speed-up, and CameraShake starts a short hit
 * shake; turbo adds a smaller continuous shake.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	#region Public
	public float distToPlayerDefault = 8f;
	public float distToPlayerSpeedUp = 10f;
	public float heightToPlayerDefault = 4f;
	public float heightToPlayerSpeedUpLand = 3f;
	public float heightToPlayerSpeedUpAir = 5f;
	public float fovDefault = 60f;
	public float fovSpeedUpLand = 70f;
	public float fovSpeedUpAir = 70f;
	public float rotationDefault = 15f;
	public float rotationSpeedUp = 10f;
	public float incDistToPlayer = 4f;
	public float decDistToPlayer = 2f;
	public float decDistToPlayerAfterHit = 8f;
	public float incHeightToPlayer = 2f;
	public float decHeightToPlayer = 1f;
	public float decHeightToPlayerAfterHit = 4f;
	public float incFov = 20f;
	public float decFov = 10f;
	public float decFovAfterHit = 40f;
	public float incRotation = 10f;
	public float decRotation = 5f;
	public float decRotationAfterHitLand = 20f;
	public float decRotationAfterHitAir = 20f;
	public float shakeHitMaxDisplacement = 0.3f;
	public float shakeHitSpeed = 40f;
	public float shakeHitDuration = 0.3f;
	public float shakeTurboMaxDisplacement = 0.1f;
	public float shakeTurboSpeed = 30f;
	#endregion

	#region Private
	private Camera cam;
	private float dist;
	private float height;
	private float fov;
	private float rotation;
	private bool afterHit;
	/// <summary>
	/// Starts far in the past, so no hit shake plays before the first CameraShake: Time.time + 1000
	/// is never below 0.3.
	/// </summary>
	private float shakeHitTime = -1000f;
	#endregion

	#region Unity Inheritance
	void Awake()
	{
		cam = GetComponent<Camera>();
	}

	void OnEnable()
	{
		EventManager.StartRace += startRaceHandler;
		EventManager.PlayerHit += playerHitHandler;
		EventManager.CameraShake += cameraShakeHandler;
	}

	void OnDisable()
	{
		EventManager.StartRace -= startRaceHandler;
		EventManager.PlayerHit -= playerHitHandler;
		EventManager.CameraShake -= cameraShakeHandler;
	}

	void LateUpdate()
	{
		// Without a player the camera is left where it is.
		if (GameplayData.Player == null) return;

		bool air = CoreConfig.Instance.gameEnvironment == GameEnvironment.Air;
		// Any combo above zero counts as a speed-up, even without turbo.
		bool speedUp = GameplayData.IsTurboEnabled || GameplayData.ComboAmount > 0;
		float dt = Time.deltaTime;
		if (speedUp) {
			// A speed-up cancels the after-hit return rates.
			afterHit = false;
			// MoveTowards caps each step at rate times dt; going from 8 to 10 at 4 per second
			// takes 0.5 s, about 30 frames at 60 fps.
			dist = Mathf.MoveTowards(dist, distToPlayerSpeedUp, incDistToPlayer * dt);
			height = Mathf.MoveTowards(height, air ? heightToPlayerSpeedUpAir : heightToPlayerSpeedUpLand, incHeightToPlayer * dt);
			fov = Mathf.MoveTowards(fov, air ? fovSpeedUpAir : fovSpeedUpLand, incFov * dt);
			rotation = Mathf.MoveTowards(rotation, rotationSpeedUp, incRotation * dt);
		} else {
			// After a hit the return is faster: distance goes from 10 back to 8 in 0.25 s at 8 per
			// second, instead of 1 s at 2.
			dist = Mathf.MoveTowards(dist, distToPlayerDefault, (afterHit ? decDistToPlayerAfterHit : decDistToPlayer) * dt);
			height = Mathf.MoveTowards(height, heightToPlayerDefault, (afterHit ? decHeightToPlayerAfterHit : decHeightToPlayer) * dt);
			fov = Mathf.MoveTowards(fov, fovDefault, (afterHit ? decFovAfterHit : decFov) * dt);
			rotation = Mathf.MoveTowards(rotation, rotationDefault, (afterHit ? (air ? decRotationAfterHitAir : decRotationAfterHitLand) : decRotation) * dt);
		}

		Vector3 shake = Vector3.zero;
		// The hit shake takes priority over the turbo shake for its 0.3 s window.
		if (Time.time - shakeHitTime < shakeHitDuration) shake = shakeOffset(shakeHitMaxDisplacement, shakeHitSpeed);
		else if (GameplayData.IsTurboEnabled) shake = shakeOffset(shakeTurboMaxDisplacement, shakeTurboSpeed);

		// The offset is in world axes, so the camera always trails along -Z, and its rotation is
		// pitch only.
		transform.position = GameplayData.Player.transform.position + new Vector3(0f, height, -dist) + shake;
		transform.rotation = Quaternion.Euler(rotation, 0f, 0f);
		cam.fieldOfView = fov;
	}
	#endregion

	#region Handlers
	void startRaceHandler(object sender, StartRaceEventArgs e)
	{
		dist = distToPlayerDefault;
		height = heightToPlayerDefault;
		fov = fovDefault;
		rotation = rotationDefault;
		afterHit = false;
	}

	void playerHitHandler(object sender, PlayerHitEventArgs e)
	{
		afterHit = true;
	}

	void cameraShakeHandler(object sender, System.EventArgs e)
	{
		shakeHitTime = Time.time;
	}
	#endregion

	Vector3 shakeOffset(float displacement, float speed)
	{
		// Sine on X and cosine at 1.3 times the rate on Y give a wobble within plus or minus
		// displacement on both axes.
		return new Vector3(Mathf.Sin(Time.time * speed) * displacement, Mathf.Cos(Time.time * speed * 1.3f) * displacement, 0f);
	}
}
