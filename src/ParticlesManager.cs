/*
 * Plays the race's visual effects by answering EventManager events. Start runs three steps in
 * order: it builds every particle object, hides them all, then subscribes the handlers. Per-player
 * effects get one prefab copy under each parent in the matching list, and are shown by toggling
 * the parent at index GameplayData.PlayerInd. Hit, explosion and shot effects come from fixed-size
 * pools. A pool instance is placed and shown, then hidden and unparented when its time runs out or
 * its parent goes inactive. Timed effects use GameplayData.RaceTime and the longest ParticleSystem
 * duration in their prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticlesManager : MonoBehaviour
{

	public GameObject turboCamRays;

	[Space(20)]
	public GameObject takeTurboPlayerPrefab;
	/// <summary>
	/// Indexed by player index; one instance of the prefab sits under each entry, and the entry
	/// itself is what gets toggled.
	/// </summary>
	public List<GameObject> takeTurboPlayerParent;
	private float takeTurboPlayerDuration;
	/// <summary>
	/// Kept in a field and used as the local position that snaps each instance onto its parent.
	/// </summary>
	private Vector3 zero = Vector3.zero;
	/// <summary>
	/// Holds the RaceTime of the latest enable for each player particle parent. A running coroutine
	/// uses it to tell whether a newer pickup has restarted the same effect.
	/// </summary>
	private Dictionary<GameObject, float> playerParticleEnableTime = new Dictionary<GameObject, float>();

	[Space(20)]
	public GameObject takeCoinPlayerPrefab;
	public List<GameObject> takeCoinPlayerParent;
	private float takeCoinPlayerDuration;

	[Space(20)]
	public GameObject fallPlayerPrefab;
	public List<GameObject> fallPlayerParent;
	private float fallPlayerDuration;
	public GameObject fallCrackPlayerPrefab;
	private GameObject fallCrackPlayerInstance;

	[Space(20)]
	public GameObject immunePlayerPrefab;
	public List<GameObject> immunePlayerParent;

	[Space(20)]
	public GameObject turboPlayerFrontPrefab;
	public List<GameObject> turboPlayerFrontParent;

	[Space(20)]
	public GameObject turboPlayerBackPrefab;
	public List<GameObject> turboPlayerBackParent;

	[Space(20)]
	public GameObject comboPlayersFrontPrefab;
	public List<GameObject> comboPlayerFrontParent;

	[Space(20)]
	public GameObject comboPlayerBackPrefab;
	public List<GameObject> comboPlayerBackParent;

	[Space(20)]
	public GameObject hitOpponentPrefab;
	/// <summary>
	/// Pool size, and so the most hit-opponent effects that can show at once; any further events
	/// get no particle until one frees up.
	/// </summary>
	public int hitOpponentInstancesAmount = 10;
	private List<GameObject> hitOpponentInstances;
	private float hitOpponentDuration;

	[Space(20)]
	public GameObject hitPlayerPrefab;
	public int hitPlayerInstancesAmount = 10;
	private List<GameObject> hitPlayerInstances;
	private float hitPlayerDuration;

	[Space(20)]
	public GameObject hitSmokePrefab;
	public int hitSmokeInstancesAmount = 10;
	private List<GameObject> hitSmokeInstances;
	private float hitSmokeDuration;

	[Space(20)]
	public GameObject explosionHitPrefab;
	public int explosionHitInstancesAmount = 10;
	private List<GameObject> explosionHitInstances;
	private float explosionHitDuration;

	[Space(20)]
	public GameObject explosionTurboPrefab;
	public int explosionTurboInstancesAmount = 10;
	private List<GameObject> explosionTurboInstances;
	private float explosionTurboDuration;


	[Space(20)]
	public GameObject shotPrefab;
	public int shotInstancesAmount = 10;
	private List<GameObject> shotInstances;

	[Space(20)]
	public GameObject shotStartPrefab;
	public int shotStartInstancesAmount = 10;
	private List<GameObject> shotStartInstances;
	private float shotStartDuration;

	/// <summary>
	/// Player particles are built before the pools; disableAll, which runs next from Start, needs
	/// both.
	/// </summary>
	private void init()
	{
		initPlayerParticles();
		initPoolParticles();
	}

	private void initPlayerParticles()
	{
		for (int pi = 0; pi < takeTurboPlayerParent.Count; pi++)
		{
			GameObject particle = Instantiate(takeTurboPlayerPrefab);
			particle.transform.parent = takeTurboPlayerParent[pi].transform;
			particle.transform.localPosition = zero;
		}
		takeTurboPlayerDuration = getDuration(takeTurboPlayerPrefab);

		for (int pi = 0; pi < takeCoinPlayerParent.Count; pi++)
		{
			GameObject particle = Instantiate(takeCoinPlayerPrefab);
			particle.transform.parent = takeCoinPlayerParent[pi].transform;
			particle.transform.localPosition = zero;
		}
		takeCoinPlayerDuration = getDuration(takeCoinPlayerPrefab);

		// The front turbo and front combo effects exist only for the Planes category. disableAll
		// and the turbo and slipstream handlers check the same condition, so they never touch
		// parents that got no instance.
		if (CoreConfig.Instance.playersCategory == GameCategory.Planes)
		{
			for (int pi = 0; pi < turboPlayerFrontParent.Count; pi++)
			{
				GameObject particle = Instantiate(turboPlayerFrontPrefab);
				particle.transform.parent = turboPlayerFrontParent[pi].transform;
				particle.transform.localPosition = zero;
			}
		}

		for (int pi = 0; pi < fallPlayerParent.Count; pi++)
		{
			GameObject particle = Instantiate(fallPlayerPrefab);
			particle.transform.parent = fallPlayerParent[pi].transform;
			particle.transform.localPosition = zero;
		}
		fallPlayerDuration = getDuration(fallPlayerPrefab);

		for (int pi = 0; pi < immunePlayerParent.Count; pi++)
		{
			GameObject particle = Instantiate(immunePlayerPrefab);
			particle.transform.parent = immunePlayerParent[pi].transform;
			particle.transform.localPosition = zero;
		}


		for (int pi = 0; pi < turboPlayerBackParent.Count; pi++)
		{
			GameObject particle = Instantiate(turboPlayerBackPrefab);
			particle.transform.parent = turboPlayerBackParent[pi].transform;
			particle.transform.localPosition = zero;
		}

		if (CoreConfig.Instance.playersCategory == GameCategory.Planes)
		{
			for (int pi = 0; pi < comboPlayerFrontParent.Count; pi++)
			{
				GameObject particle = Instantiate(comboPlayersFrontPrefab);
				particle.transform.parent = comboPlayerFrontParent[pi].transform;
				particle.transform.localPosition = zero;
			}
		}

		for (int pi = 0; pi < comboPlayerBackParent.Count; pi++)
		{
			GameObject particle = Instantiate(comboPlayerBackPrefab);
			particle.transform.parent = comboPlayerBackParent[pi].transform;
			particle.transform.localPosition = zero;
		}
	}

	private void initPoolParticles()
	{
		instantiatePool(hitOpponentPrefab, hitOpponentInstancesAmount, out hitOpponentInstances);
		hitOpponentDuration = getDuration(hitOpponentPrefab);

		instantiatePool(hitPlayerPrefab, hitPlayerInstancesAmount, out hitPlayerInstances);
		hitPlayerDuration = getDuration(hitPlayerPrefab);

		instantiatePool(hitSmokePrefab, hitSmokeInstancesAmount, out hitSmokeInstances);
		hitSmokeDuration = getDuration(hitSmokePrefab);

		instantiatePool(explosionHitPrefab, explosionHitInstancesAmount, out explosionHitInstances);
		explosionHitDuration = getDuration(explosionHitPrefab);

		instantiatePool(explosionTurboPrefab, explosionTurboInstancesAmount, out explosionTurboInstances);
		explosionTurboDuration = getDuration(explosionTurboPrefab);

		// The shot pools are created only when shots are on. Every later use of shotInstances and
		// shotStartInstances is behind the same check, because the lists stay null otherwise.
		if (CoreConfig.Instance.gameShots == GameShots.On)
		{
			instantiatePool(shotPrefab, shotInstancesAmount, out shotInstances);

			instantiatePool(shotStartPrefab, shotStartInstancesAmount, out shotStartInstances);
			shotStartDuration = getDuration(shotStartPrefab);
		}

		// The crack is a single object and not a pool, so each fall moves and reuses the same
		// instance.
		instantiateSingle(fallCrackPlayerPrefab, out fallCrackPlayerInstance);
	}

	private void instantiateSingle(GameObject prefab, out GameObject instance)
	{
		instance = Instantiate(prefab);
		// Named with "_1" to match the numbering of pooled instances.
		instance.name = prefab.name + "_1";
	}

	/// <summary>
	/// Builds amount instances named prefabName_1 up to prefabName_amount, left unparented. An
	/// amount of 0 gives an empty list, so that effect never shows.
	/// </summary>
	private void instantiatePool(GameObject prefab, int amount, out List<GameObject> instances)
	{
		instances = new List<GameObject>();
		for (int pi = 0; pi < amount; pi++)
		{
			instances.Add(Instantiate(prefab));
			instances[pi].name = prefab.name + "_" + (pi + 1);
		}
	}

	/// <summary>
	/// Returns the largest duration among all ParticleSystems in the prefab, inactive children
	/// included, or 0 if it has none. For example, children with 1.5 and 3 give 3.
	/// </summary>
	private float getDuration(GameObject particle)
	{
		float duration = 0;
		foreach (var item in particle.GetComponentsInChildren<ParticleSystem>(true))
		{
			if (item.duration > duration)
				duration = item.duration;
		}
		return duration;
	}

	/// <summary>
	/// Hides every effect. For player effects it deactivates the parents. Pool instances are
	/// deactivated and detached, so they count as free again. Runs once after init and again when
	/// the race ends.
	/// </summary>
	private void disableAll()
	{
		turboCamRays.SetActive(false);

		for (int pi = 0; pi < takeTurboPlayerParent.Count; pi++)
		{
			takeTurboPlayerParent[pi].SetActive(false);
		}

		for (int pi = 0; pi < takeCoinPlayerParent.Count; pi++)
		{
			takeCoinPlayerParent[pi].SetActive(false);
		}

		if (CoreConfig.Instance.playersCategory == GameCategory.Planes)
		{
			for (int pi = 0; pi < turboPlayerFrontParent.Count; pi++)
			{
				turboPlayerFrontParent[pi].SetActive(false);
			}
		}

		for (int pi = 0; pi < fallPlayerParent.Count; pi++)
		{
			fallPlayerParent[pi].SetActive(false);
		}

		for (int pi = 0; pi < immunePlayerParent.Count; pi++)
		{
			immunePlayerParent[pi].SetActive(false);
		}


		for (int pi = 0; pi < turboPlayerBackParent.Count; pi++)
		{
			turboPlayerBackParent[pi].SetActive(false);
		}

		if (CoreConfig.Instance.playersCategory == GameCategory.Planes)
		{
			for (int pi = 0; pi < comboPlayerFrontParent.Count; pi++)
			{
				comboPlayerFrontParent[pi].SetActive(false);
			}
		}

		for (int pi = 0; pi < comboPlayerBackParent.Count; pi++)
		{
			comboPlayerBackParent[pi].SetActive(false);
		}

		for (int pi = 0; pi < hitOpponentInstances.Count; pi++)
		{
			disablePoolParticle(hitOpponentInstances[pi]);
		}

		for (int pi = 0; pi < hitPlayerInstances.Count; pi++)
		{
			disablePoolParticle(hitPlayerInstances[pi]);
		}

		for (int pi = 0; pi < hitSmokeInstances.Count; pi++)
		{
			disablePoolParticle(hitSmokeInstances[pi]);
		}

		for (int pi = 0; pi < explosionHitInstances.Count; pi++)
		{
			disablePoolParticle(explosionHitInstances[pi]);
		}

		for (int pi = 0; pi < explosionTurboInstances.Count; pi++)
		{
			disablePoolParticle(explosionTurboInstances[pi]);
		}

		if (CoreConfig.Instance.gameShots == GameShots.On)
		{
			for (int pi = 0; pi < shotInstances.Count; pi++)
			{
				disablePoolParticle(shotInstances[pi]);
			}

			for (int pi = 0; pi < shotStartInstances.Count; pi++)
			{
				disablePoolParticle(shotStartInstances[pi]);
			}
		}

		fallCrackPlayerInstance.SetActive(false);
	}

	/// <summary>
	/// The order matters: disableAll reads the pool lists and the crack instance that init creates,
	/// and handlers subscribed before that would find them unset.
	/// </summary>
	void Start()
	{
		init();
		disableAll();
		addEventListeners();
	}

	private void addEventListeners()
	{
		EventManager.TakeTurbo += takeTurboHandler;

        EventManager.TakeCoin += takeCoinHandler;

        EventManager.PlayerFall += playerFallHandler;

		EventManager.EnableImmune += enableImmuneHandler;
		EventManager.DisableImmune += disableImmuneHandler;

		EventManager.EnableTurbo += enableTurboHandler;
		EventManager.DisableTurbo += disableTurboHandler;

		EventManager.EnableSlipSteam += enableSlipSteamHandler;
		EventManager.DisableSlipSteam += disableSlipSteamHandler;

		EventManager.PlayerHit += playerHitHandler;
		EventManager.OpponentHit += opponentHitHandler;
		EventManager.OpponentExplosion += opponentExplosionHandler;

		EventManager.StartRace += startRaceHandler;
		EventManager.EndRace += endRaceHandler;

		EventManager.OpponentShot += opponentShotHandler;
	}

	private void removeEventListeners()
	{
		EventManager.TakeTurbo -= takeTurboHandler;

        EventManager.TakeCoin -= takeCoinHandler;

        EventManager.PlayerFall -= playerFallHandler;

		EventManager.EnableImmune -= enableImmuneHandler;
		EventManager.DisableImmune -= disableImmuneHandler;

		EventManager.EnableTurbo -= enableTurboHandler;
		EventManager.DisableTurbo -= disableTurboHandler;

		EventManager.EnableSlipSteam -= enableSlipSteamHandler;
		EventManager.DisableSlipSteam -= disableSlipSteamHandler;

		EventManager.PlayerHit -= playerHitHandler;
		EventManager.OpponentHit -= opponentHitHandler;
		EventManager.OpponentExplosion -= opponentExplosionHandler;

		EventManager.StartRace -= startRaceHandler;
		EventManager.EndRace -= endRaceHandler;

		EventManager.OpponentShot -= opponentShotHandler;
	}

	private void startRaceHandler(object sender, StartRaceEventArgs e)
	{
	}

	private void opponentShotHandler(object sender, OpponentShotEventArgs e)
	{
		if (CoreConfig.Instance.gameShots == GameShots.On)
		{
			// The travelling shot and its start effect come from separate pools. Both start at the
			// parent's current position.
			StartCoroutine(enableShotParticle(shotInstances, e.ParticleParent.position, e.ParticleParent));
			StartCoroutine(enablePoolParticle(shotStartInstances, e.ParticleParent.position, e.ParticleParent, shotStartDuration));
		}
	}

	private void takeTurboHandler(object sender, System.EventArgs e)
	{
		// Restarts the effect even if it is already showing. The newer coroutine records a later
		// enable time, so only that one turns it off.
		StartCoroutine(enablePlayerParticle(takeTurboPlayerParent[GameplayData.PlayerInd], takeTurboPlayerDuration));

	}

	private void takeCoinHandler(object sender, System.EventArgs e)
	{
		StartCoroutine(enablePlayerParticle(takeCoinPlayerParent[GameplayData.PlayerInd], takeCoinPlayerDuration));
	}

	private void playerFallHandler(object sender, System.EventArgs e)
	{
        StartCoroutine(enablePlayerParticle(fallPlayerParent[GameplayData.PlayerInd], fallPlayerDuration));
		// The fall effect runs on the player's fall parent. The ground crack is placed separately
		// in world space.
		StartCoroutine(enableCrack());
	}

	private void enableImmuneHandler(object sender, System.EventArgs e)
	{
		// Immune stays on with no timer, until DisableImmune arrives.
		immunePlayerParent[GameplayData.PlayerInd].SetActive(true);
	}

	private void disableImmuneHandler(object sender, System.EventArgs e)
	{
		immunePlayerParent[GameplayData.PlayerInd].SetActive(false);
	}

	private void enableTurboHandler(object sender, System.EventArgs e)
	{
		// The camera rays are one shared object, so they follow whichever turbo enable or disable
		// came last.
		turboCamRays.SetActive(true);
		if (CoreConfig.Instance.playersCategory == GameCategory.Planes)
		{
			turboPlayerFrontParent[GameplayData.PlayerInd].SetActive(true);
		}
		turboPlayerBackParent[GameplayData.PlayerInd].SetActive(true);
	}

	private void disableTurboHandler(object sender, System.EventArgs e)
	{
		turboCamRays.SetActive(false);

		if (CoreConfig.Instance.playersCategory == GameCategory.Planes)
		{
			turboPlayerFrontParent[GameplayData.PlayerInd].SetActive(false);
		 }
		turboPlayerBackParent[GameplayData.PlayerInd].SetActive(false);
	}

	private void enableSlipSteamHandler(object sender, System.EventArgs e)
	{
		if (CoreConfig.Instance.playersCategory == GameCategory.Planes)
		{
			comboPlayerFrontParent[GameplayData.PlayerInd].SetActive(true);
		 }
		comboPlayerBackParent[GameplayData.PlayerInd].SetActive(true);
	}

	private void disableSlipSteamHandler(object sender, System.EventArgs e)
	{
		if (CoreConfig.Instance.playersCategory == GameCategory.Planes)
		{
			comboPlayerFrontParent[GameplayData.PlayerInd].SetActive(false);
		}
		comboPlayerBackParent[GameplayData.PlayerInd].SetActive(false);
	}

	private void playerHitHandler(object sender, PlayerHitEventArgs e)
	{
		// Only front hits on the player show an effect; other hits on the player show nothing
		// here.
		if (e.FrontHit)
		{
			StartCoroutine(enablePoolParticle(hitPlayerInstances, e.ContactPoint, e.MyTransform, hitPlayerDuration));
		}
	}

	private void opponentHitHandler(object sender, OpponentHitEventArgs e)
	{
		// The hit effect is placed 0.5 units back along world z from the contact point. Back hits
		// also add smoke 0.5 units above the opponent's position.
		StartCoroutine(enablePoolParticle(hitOpponentInstances, e.ContactPoint - new Vector3(0, 0, 0.5f), e.MyTransform, hitOpponentDuration));
		if (e.BackHit)
		{
			StartCoroutine(enablePoolParticle(hitSmokeInstances, e.MyTransform.position + new Vector3(0, 0.5f, 0), e.MyTransform, hitSmokeDuration));
		}
	}

	private void opponentExplosionHandler(object sender, OpponentExplosionEventArgs e)
	{
		// The turbo explosion shows 2 units above the opponent and the normal one 1 unit above.
		// Which one shows depends on the player's turbo state at the moment of the explosion.
		if (GameplayData.IsTurboEnabled)
		{
			StartCoroutine(enablePoolParticle(explosionTurboInstances, e.MyTransform.position + new Vector3(0, 2, 0), e.MyTransform, explosionTurboDuration));
		}
		else
		{
			StartCoroutine(enablePoolParticle(explosionHitInstances, e.MyTransform.position + new Vector3(0, 1, 0), e.MyTransform, explosionHitDuration));
		}
	}

	/// <summary>
	/// Waits in race time, not frame time, so the effect lasts only as long as
	/// GameplayData.RaceTime keeps advancing. Example: duration 2 and a pickup at RaceTime 10
	/// record 10. A second pickup at 11 records 11. At 12 the first coroutine sees 11, not 10, and
	/// leaves the effect on; the second turns it off at 13.
	/// </summary>
	private IEnumerator enablePlayerParticle(GameObject particle, float particleDuration)
	{
		particle.SetActive(true);

		var tEnable = GameplayData.RaceTime;
		playerParticleEnableTime[particle] = tEnable;
		while ((GameplayData.RaceTime - tEnable) < particleDuration)
		{
			yield return 0;
		}

		// A later pickup of the same particle switches it off itself
		if (playerParticleEnableTime[particle] == tEnable)
		{
			particle.SetActive(false);
		}
	}

	/// <summary>
	/// If every instance is busy, getFreePoolParticle returns null and the event shows nothing.
	/// </summary>
	private IEnumerator enablePoolParticle(List<GameObject> particleInstances, Vector3 particlePos, Transform particleParent, float particleDuration)
	{
		GameObject particle = getFreePoolParticle(particleInstances, particleParent);

		if (particle != null)
		{
			// The world position is set before parenting. Setting the parent keeps world position,
			// so the effect starts at particlePos and then moves with the parent.
			particle.transform.position = particlePos;
			particle.transform.parent = particleParent;
			particle.SetActive(true);

			var tEnable = GameplayData.RaceTime;
			GameObject particleParentGO = particleParent.gameObject;
			// Ends early once the parent is inactive in the hierarchy, so the effect does not
			// outlive the object it was attached to.
			while (((GameplayData.RaceTime - tEnable) < particleDuration) && particleParentGO.activeInHierarchy)
			{
				yield return 0;
			}

			// Detaching as well as deactivating returns the instance to the pool, with no tie to a
			// parent that may later be destroyed.
			disablePoolParticle(particle);
		}
		yield return 0;
	}

	/// <summary>
	/// Shots are not parented and have no timer. One lasts until its z position is no longer ahead
	/// of the main camera, or its source goes inactive, or something else deactivates it.
	/// </summary>
	private IEnumerator enableShotParticle(List<GameObject> particleInstances, Vector3 particlePos, Transform particleParent)
	{
		GameObject particle = getFreePoolParticle(particleInstances, particleParent);

		if (particle != null)
		{
			particle.transform.position = particlePos;
			particle.SetActive(true);

			GameObject particleParentGO = particleParent.gameObject;


			while ((particle.transform.position.z > Camera.main.transform.position.z) && particleParentGO.activeInHierarchy && particle.activeSelf)
			{
				yield return 0;
			}

			particle.SetActive(false);
		}
		yield return 0;
	}

	private IEnumerator enableCrack()
	{

		// Placed at the player's centre on x and z, just above the ground at y 0.1.
		fallCrackPlayerInstance.transform.position = new Vector3(GameplayData.Player.GetCenterPos().x, 0.1f, GameplayData.Player.GetCenterPos().z);
		fallCrackPlayerInstance.SetActive(true);
		// Hidden once the camera passes it in z, or if it was deactivated elsewhere, for example
		// by disableAll at race end.
		while (fallCrackPlayerInstance.transform.position.z > Camera.main.transform.position.z && fallCrackPlayerInstance.activeSelf)
		{
			yield return 0;
		}

		fallCrackPlayerInstance.SetActive(false);
	}


	private void endRaceHandler(object sender, System.EventArgs e)
	{
		disableAll();
	}

	private void disablePoolParticle(GameObject particle)
	{
		particle.SetActive(false);
		particle.transform.parent = null;
	}

	/// <summary>
	/// Scans the whole list and keeps the first instance that is inactive itself; it returns null
	/// when all are active.
	/// </summary>
	private GameObject getFreePoolParticle(List<GameObject> particleInstances, Transform particleParent)
	{
		GameObject particle = null;
		for (int pi = 0; pi < particleInstances.Count; pi++)
		{
			if (particle == null && !particleInstances[pi].activeSelf)
			{
				particle = particleInstances[pi];
			}
		}
		return particle;
	}
}
