/*
 * Scene.Build puts the scene together in a fixed order between Engine.BeginScene and
 * Engine.LoadScene. It first resets the bridge and fills a CoreConfig from the options, then adds
 * the managers, camera, sheet database, effect prefabs, three players, sounds, spawn patterns,
 * pools, track and UI. Small helpers create objects, colliders and clips, and Prefab registers an
 * object with the engine as a template. Panels and Audio are static lists refilled on every Build
 * and read by Game.Look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The game's scene, built in code: managers, players, pool and track prefabs, camera (the UI is in SceneUI.cs).
public static partial class Scene
{
	/// <summary>
	/// Cleared on each Build; Game.Look prints only the active ones, in list order.
	/// </summary>
	public static List<GameObject> Panels = new List<GameObject>();
	/// <summary>
	/// Every source made by BuildSound is added here; Game.Look lists the ones playing.
	/// </summary>
	public static List<AudioSource> Audio = new List<AudioSource>();
	/// <summary>
	/// Order must match s[0]..s[6] at the assignments below, or the wrong sheet is given to each
	/// field; each name gives both a URL and a Resources path.
	/// </summary>
	static readonly string[] SheetNames = { "Players", "Upgrades", "Checkpoints", "GeneralConfig", "Spawn", "Camera", "Opponent" };

	static GameObject Go(string name, GameObject parent = null, params Type[] comps)
	{
		GameObject g = new GameObject(name, comps);
		// Parented with worldPositionStays false, so the child keeps its local position relative
		// to the parent.
		if (parent != null) g.transform.SetParent(parent.transform, false);
		return g;
	}

	static T Add<T>(this GameObject g) where T : Component { return g.AddComponent<T>(); }

	static BoxCollider Box(GameObject g, Vector3 size, Vector3 center, bool trigger = false)
	{
		BoxCollider b = g.Add<BoxCollider>();
		// A solid collider unless trigger is set.
		b.size = size; b.center = center; b.isTrigger = trigger;
		return b;
	}

	/// <summary>
	/// Returns the same object so a call can register and assign in one step.
	/// </summary>
	static GameObject Prefab(GameObject g) { Engine.MakePrefab(g); return g; }

	static Animation Anim(GameObject g, params string[] clips)
	{
		Animation a = g.Add<Animation>();
		// Each clip is named as added and lasts 0.5 s.
		foreach (string c in clips) a.AddClip(new AnimationClip { name = c, length = 0.5f }, c);
		return a;
	}

	static GameObject Particle(string name)
	{
		GameObject g = Go(name);
		// The effect lives on a child, so Look's fx line reports the root's name.
		Go("Particles", g).Add<ParticleSystem>().duration = 1f;
		return Prefab(g);
	}

	public static void Build(string sheets, string direction, string staticType, string shots, string ramps, bool signin)
	{
		// BeginScene comes before any object is made, and LoadScene only after all are made.
		Engine.BeginScene();
		AlleTro.Bridge.Reset();
		// Set after Reset, since Reset puts SignedIn back to false.
		AlleTro.Bridge.SignedIn = signin;
		// Cleared so a new Build keeps no panels or sources from the previous game.
		Panels.Clear(); Audio.Clear();

		CoreConfig config = Go("CoreConfig").Add<CoreConfig>();
		// Case-insensitive, e.g. "backward" → Backward; an unknown name throws ArgumentException,
		// which Game.Capture reports.
		if (direction != null) config.gameDirection = (GameDirection)Enum.Parse(typeof(GameDirection), direction, true);
		if (staticType != null) config.gameStaticType = (GameStaticType)Enum.Parse(typeof(GameStaticType), staticType, true);
		// "on" gives On and anything else Off, while for ramps only "off" gives Off: unknown
		// values fall to opposite sides.
		if (shots != null) config.gameShots = shots == "on" ? GameShots.On : GameShots.Off;
		if (ramps != null) config.gameRamps = ramps == "off" ? GameRamps.Off : GameRamps.On;
		// Ten checkpoint times of 0 for each shots mode.
		config.checkpointTimes_ShotsOn = new List<float>(new float[10]);
		config.checkpointTimes_ShotsOff = new List<float>(new float[10]);
		config.speedUpgrade = new CoreConfig.UpgradeSpeedGlobalConfig();
		config.turboUpgrade = new CoreConfig.UpgradeGlobalConfig();
		config.comboUpgrade = new CoreConfig.UpgradeGlobalConfig();
		config.hitUpgrade = new CoreConfig.UpgradeGlobalConfig();
		config.themeIni = ThemeId.City;
		config.players = new List<CoreConfig.PlayerData>();

		Go("Core").Add<Core>();
		Go("Gameplay").Add<Gameplay>();
		Go("LaneManager").Add<LaneManager>();
		Go("TrackManager").Add<TrackManager>();
		Go("Shop").Add<Shop>();
		Go("Tutorial").Add<Tutorial>();
		Go("PlayerInput").Add<PlayerInput>();
		Go("SelectionInput").Add<SelectionInput>();
		Go("AppEventHandler").Add<AppEventHandler>();
		Go("AdsManager").Add<AdsManager>();
		Go("RevMob").Add<RevMobAds>();
		Go("ParseInEditor").Add<InitializeParseInEditor>();
		Go("Scenery").Add<AtrezoFollow>().posFromPlayer = new Vector3(0f, 0f, 150f);

		GameObject cam = Go("Main Camera", null, typeof(Camera));
		// The MainCamera tag is what lets Camera.main, which Look uses, find this object.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 6f, -28f);
		cam.Add<CameraFollow>();
		// The rays are a child of the camera, so they move with it; the particles manager is given
		// them below.
		GameObject camRays = Go("TurboCamRays", cam);
		Go("Particles", camRays).Add<ParticleSystem>();

		GoogleDatabase db = Go("GoogleDatabase").Add<GoogleDatabase>();
		GoogleSpreadsheet[] s = new GoogleSpreadsheet[SheetNames.Length];
		for (int i = 0; i < s.Length; i++)
			s[i] = new GoogleSpreadsheet { url = sheets == null ? null : sheets.TrimEnd('/') + "/" + SheetNames[i] + ".json", offlineData = Resources.Load<TextAsset>("Sheets/" + SheetNames[i]) };
		db.sheetPlayer = s[0]; db.sheetUpgrades = s[1]; db.sheetCheckpoints = s[2]; db.sheetGeneralConfig = s[3];
		db.sheetSpawn = s[4]; db.sheetCamera = s[5]; db.sheetOpponent = s[6];
		// Test database type only when a sheets base is given.
		if (sheets != null) db.databaseType = GoogleDatabase.DatabaseType.Test;

		ParticlesManager pm = Go("ParticlesManager").Add<ParticlesManager>();
		pm.turboCamRays = camRays;
		pm.takeTurboPlayerPrefab = Particle("TakeTurboFx"); pm.takeCoinPlayerPrefab = Particle("TakeCoinFx");
		pm.fallPlayerPrefab = Particle("FallFx"); pm.fallCrackPlayerPrefab = Particle("FallCrackFx");
		pm.immunePlayerPrefab = Particle("ImmuneFx"); pm.turboPlayerFrontPrefab = Particle("TurboFrontFx");
		pm.turboPlayerBackPrefab = Particle("TurboBackFx"); pm.comboPlayersFrontPrefab = Particle("ComboFrontFx");
		pm.comboPlayerBackPrefab = Particle("ComboBackFx"); pm.hitOpponentPrefab = Particle("HitOpponentFx");
		pm.hitPlayerPrefab = Particle("HitPlayerFx"); pm.hitSmokePrefab = Particle("HitSmokeFx");
		pm.explosionHitPrefab = Particle("ExplosionHitFx"); pm.explosionTurboPrefab = Particle("ExplosionTurboFx");
		pm.shotStartPrefab = Particle("ShotStartFx");
		GameObject shot = Go("Shot");
		shot.layer = LayerMask.NameToLayer("Shot");
		// Shots pass through opponents' colliders, and their own box is a trigger.
		Physics.IgnoreLayerCollision(shot.layer, LayerMask.NameToLayer("Opponent"));
		Box(shot, new Vector3(0.5f, 0.5f, 1f), Vector3.zero, true);
		Shot sh = shot.Add<Shot>();
		// Shots get a speed between 30 and 40.
		sh.speedMin = 30f; sh.speedMax = 40f;
		pm.shotPrefab = Prefab(shot);
		// AddPlayer appends one anchor per list for each player, so index i is player i.
		pm.takeTurboPlayerParent = new List<GameObject>(); pm.takeCoinPlayerParent = new List<GameObject>();
		pm.fallPlayerParent = new List<GameObject>(); pm.immunePlayerParent = new List<GameObject>();
		pm.turboPlayerFrontParent = new List<GameObject>(); pm.turboPlayerBackParent = new List<GameObject>();
		pm.comboPlayerFrontParent = new List<GameObject>(); pm.comboPlayerBackParent = new List<GameObject>();

		// Players 0, 1 and 2; AddPlayer gives only player 1 an Animator.
		for (int i = 0; i < 3; i++) AddPlayer(config, pm, i);

		BuildSound();
		BuildSpawn();
		BuildPools();
		BuildTrack();
		BuildUI();
		Engine.LoadScene();
	}

	/// <summary>
	/// A heavy rigidbody without gravity, and a 2×1.5×4 box raised 0.75 so its bottom sits at y 0.
	/// A separate Selection object with wheels and no physics goes into the same PlayerData entry.
	/// </summary>
	static void AddPlayer(CoreConfig config, ParticlesManager pm, int i)
	{
		GameObject p = Go("Player" + i);
		p.layer = LayerMask.NameToLayer("Player");
		Rigidbody rb = p.Add<Rigidbody>();
		rb.mass = 1000f; rb.useGravity = false;
		Box(p, new Vector3(2f, 1.5f, 4f), new Vector3(0f, 0.75f, 0f));
		p.Add<PlayerVehicle>();
		GameObject model = Go("Model", p);
		foreach (string w in new[] { "WheelFront", "WheelBack" }) Go(w, model).Add<WheelGameplay>().characterRigidbody = rb;
		Go("Shadow", p).tag = "Shadow";
		// Player 1 gets an Animator with a 0.3 s hit state; the others get the seven legacy clips
		// that Game.Look checks.
		if (i == 1) { Animator ar = model.Add<Animator>(); ar.stateLengths["hit"] = 0.3f; p.Add<PlayerMecanimAnimation>().anim = ar; }
		else p.Add<PlayerLegacyAnimation>().anim = Anim(model, "Run", "SlipSteam", "Hit", "Turbo", "TimeOut", "Dead", "Jump");
		pm.takeTurboPlayerParent.Add(Go("TakeTurbo", p)); pm.takeCoinPlayerParent.Add(Go("TakeCoin", p));
		pm.fallPlayerParent.Add(Go("Fall", p)); pm.immunePlayerParent.Add(Go("Immune", p));
		pm.turboPlayerFrontParent.Add(Go("TurboFront", p)); pm.turboPlayerBackParent.Add(Go("TurboBack", p));
		pm.comboPlayerFrontParent.Add(Go("ComboFront", p)); pm.comboPlayerBackParent.Add(Go("ComboBack", p));

		GameObject sel = Go("Selection" + i);
		GameObject selModel = Go("Model", sel);
		foreach (string w in new[] { "WheelFront", "WheelBack" }) Go(w, selModel).Add<WheelSelection>();

		// A new config on each call, so no two players or stats share an upgrade object.
		CoreConfig.UpgradePlayerConfig Up() { return new CoreConfig.UpgradePlayerConfig(); }
		config.players.Add(new CoreConfig.PlayerData {
			playerSelection = sel, playerGameplay = p,
			speed = new CoreConfig.SpeedData { upgrade = Up() }, turbo = new CoreConfig.TurboData { upgrade = Up() },
			combo = new CoreConfig.ComboData { upgrade = Up() }, hit = new CoreConfig.HitData { upgrade = Up() },
		});
	}

	static void BuildSound()
	{
		GameObject root = Go("SoundManager");
		// Each source is a child of SoundManager; looping clips last 10 s, the others 1 s, and all
		// are added to Audio.
		AudioSource Src(string name, bool loop = false, float volume = 1f)
		{
			AudioSource a = Go(name, root).Add<AudioSource>();
			a.clip = new AudioClip { name = name, length = loop ? 10f : 1f };
			a.loop = loop; a.volume = volume;
			Audio.Add(a);
			return a;
		}
		SoundManager sm = root.Add<SoundManager>();
		sm.startRace = Src("startRace"); sm.bttStartRace = Src("bttStartRace"); sm.idle = Src("idle", true, 0.8f);
		// Only the idle sound gets a SoundVolumeCategory.
		sm.idle.gameObject.Add<SoundVolumeCategory>();
		sm.endRace = Src("endRace"); sm.startSlipsteam = Src("startSlipsteam"); sm.idleSlipsteam = Src("idleSlipsteam", true);
		sm.startTurbo = Src("startTurbo"); sm.idleTurbo = Src("idleTurbo", true); sm.idleTurbo2 = Src("idleTurbo2", true);
		sm.endTurbo = Src("endTurbo"); sm.hitFront = Src("hitFront"); sm.hitSide = Src("hitSide"); sm.hitPlayerFront = Src("hitPlayerFront");
		sm.explosion = new[] { Src("explosion1"), Src("explosion2"), Src("explosion3") };
		sm.music = Src("music", true, 0.6f); sm.checkpoint = Src("checkpoint"); sm.item = Src("item"); sm.coin = Src("coin");
		sm.countDown = Src("countDown"); sm.score = Src("score", true); sm.buy = Src("buy"); sm.combo = Src("combo");
		sm.resultText1 = Src("resultText1"); sm.resultText2 = Src("resultText2"); sm.resultText3 = Src("resultText3");
		sm.resultText4 = Src("resultText4"); sm.resultText5 = Src("resultText5"); sm.saveMe = Src("saveMe", true);
		sm.rampStart = Src("rampStart"); sm.rampIdle = Src("rampIdle", true); sm.rampEnd = Src("rampEnd");
	}

	static void BuildSpawn()
	{
		SpawnManager sm = Go("SpawnManager").Add<SpawnManager>();
		sm.spawnList = new List<SpawnObj>();
		// Each element is a z offset and a lane; the odds of the three patterns add up to 100.
		SpawnPattern Pattern(string name, float odds, params (float pos, PatternElement.LaneID lane)[] e)
		{
			SpawnPattern p = new SpawnPattern { name = name, oddsPerCent = odds, elements = new List<PatternElement>() };
			foreach (var x in e) p.elements.Add(new PatternElement { pos = x.pos, laneId = x.lane });
			return p;
		}
		var M = PatternElement.LaneID.Middle; var ML = PatternElement.LaneID.MiddleLeft; var MR = PatternElement.LaneID.MiddleRight;
		var L = PatternElement.LaneID.Left; var R = PatternElement.LaneID.Right;
		// Line and Zigzag place five items 4 apart from 0 to 16, and Wall fills all five lanes at
		// offset 0.
		sm.patternList = new List<SpawnPattern> {
			Pattern("Line", 40f, (0f, M), (4f, M), (8f, M), (12f, M), (16f, M)),
			Pattern("Zigzag", 30f, (0f, ML), (4f, M), (8f, MR), (12f, M), (16f, ML)),
			Pattern("Wall", 30f, (0f, L), (0f, ML), (0f, M), (0f, MR), (0f, R)),
		};
	}

	static GameObject Item<T>(string name, Vector3 size, bool kinematics = true) where T : Component
	{
		GameObject g = Go(name);
		// The trigger's centre is raised by half its height, so the box starts at y 0.
		Box(g, size, new Vector3(0f, size.y / 2f, 0f), true);
		g.Add<T>();
		// Only RampCoin is built without ItemKinematics.
		if (kinematics) g.Add<ItemKinematics>();
		Go("Model", g).Add<ItemRotate>();
		return Prefab(g);
	}

	static void BuildPools()
	{
		PoolManager pool = Go("PoolManager").Add<PoolManager>();
		// Each prefab is paired with an amount, e.g. the Opponent pool holds 6 Sedans and 6
		// Trucks.
		PoolManager.PoolData Pool(PoolObjType type, params (GameObject prefab, int amount)[] prefabs)
		{
			PoolManager.PoolData d = new PoolManager.PoolData { type = type, prefabs = new List<PoolManager.PoolData.PrefabData>() };
			foreach (var p in prefabs) d.prefabs.Add(new PoolManager.PoolData.PrefabData { prefab = p.prefab, amount = p.amount });
			return d;
		}
		GameObject checkpoint = Go("Checkpoint");
		Box(checkpoint, new Vector3(20f, 20f, 1f), new Vector3(0f, 10f, 0f), true);
		checkpoint.Add<CheckpointTrigger>();
		GameObject ramp = Go("Ramp");
		ramp.layer = LayerMask.NameToLayer("Ramp");
		// The ramp's box is solid, not a trigger, and sits on the Ramp layer.
		Box(ramp, new Vector3(3f, 1f, 6f), new Vector3(0f, 0.5f, 0f));
		ramp.Add<Ramp>();
		pool.poolList = new List<PoolManager.PoolData> {
			Pool(PoolObjType.Opponent, (Opponent("Sedan"), 6), (Opponent("Truck"), 6)),
			Pool(PoolObjType.Opponent_Slow, (Opponent("Tractor"), 4)),
			Pool(PoolObjType.Checkpoint, (Prefab(checkpoint), 2)),
			Pool(PoolObjType.Turbo, (Item<TurboTrigger>("Turbo", new Vector3(1.5f, 1.5f, 1.5f)), 6)),
			Pool(PoolObjType.Coin, (Item<CoinTrigger>("Coin", new Vector3(1.5f, 1.5f, 1f)), 20)),
			Pool(PoolObjType.Ramp, (Prefab(ramp), 2)),
			Pool(PoolObjType.RampCoin, (Item<CoinTrigger>("RampCoin", new Vector3(1.5f, 1.5f, 1f), false), 6)),
		};
	}

	static GameObject Opponent(string name)
	{
		GameObject g = Go(name);
		g.layer = LayerMask.NameToLayer("Opponent");
		Rigidbody rb = g.Add<Rigidbody>();
		rb.mass = 1000f; rb.useGravity = false;
		// Same mass and box as a player car.
		Box(g, new Vector3(2f, 1.5f, 4f), new Vector3(0f, 0.75f, 0f));
		Go("Model", g);
		Go("Shadow", g).tag = "Shadow";
		// Shots start 3 units behind the car, 1 unit up.
		Go("ShotOrigin", g).transform.localPosition = new Vector3(0f, 1f, -3f);
		GameObject slip = Go("ItemSlipsteam", g);
		slip.Add<MeshRenderer>().sharedMaterial = new Material();
		// One clip each for forward and backward play; the slipstream shows green when enabled and
		// grey when disabled.
		Anim(slip, "ItemSlipsteam_GameDirectionFW", "ItemSlipsteam_GameDirectionBW");
		ItemSlipsteam item = slip.Add<ItemSlipsteam>();
		item.enabledColor = Color.green; item.disabledColor = Color.grey;
		g.Add<Opponent>();
		return Prefab(g);
	}

	static void BuildTrack()
	{
		TrackGenerator tg = Go("TrackGenerator").Add<TrackGenerator>();
		// The ground renderer takes one of two materials, Asphalt or Snow, through
		// TrackRandomMaterial; country blocks also get a fence with two lamps.
		GameObject Block(string name, bool country)
		{
			GameObject b = Go(name);
			MeshRenderer ground = Go("Ground", b).Add<MeshRenderer>();
			TrackRandomMaterial trm = b.Add<TrackRandomMaterial>();
			trm.rendererRandom = ground;
			trm.materials = new[] { new Material { name = "Asphalt" }, new Material { name = "Snow" } };
			Go("Lights", b, typeof(MeshRenderer)).Add<FlashingLights>();
			Go("Reflections", b, typeof(MeshRenderer)).Add<MovingReflections>();
			Go("Sign", b, typeof(MeshRenderer)).Add<MaterialSelector>();
			if (country)
			{
				GameObject fence = Go("Fence", b);
				fence.Add<FlashingLightsGroup>().renderers = new[] { Go("Lamp1", fence).Add<MeshRenderer>(), Go("Lamp2", fence).Add<MeshRenderer>() };
			}
			return Prefab(b);
		}
		TrackGenerator.ThemeData Theme(ThemeId id, params GameObject[] blocks)
		{
			TrackGenerator.ThemeData t = new TrackGenerator.ThemeData { themeID = id, prefabs = new List<TrackGenerator.ThemeData.PrefabData>() };
			// Each block is listed with amount 3 and length 100.
			foreach (GameObject b in blocks) t.prefabs.Add(new TrackGenerator.ThemeData.PrefabData { prefab = b, amount = 3, length = 100f });
			return t;
		}
		tg.themeList = new List<TrackGenerator.ThemeData> {
			Theme(ThemeId.City, Block("CityRoad", false), Block("CityBridge", false)),
			Theme(ThemeId.Country, Block("CountryRoad", true)),
		};
	}
}

