/*
 * Plays the game end to end through a Game session from TestGame, driving it with text commands
 * passed to Do (click, tap, wait, drag, key, answer, pause, resume). Each test checks the text
 * that Do, Look and StartOutput return, alongside static state read from GameplayData, Database,
 * PlayerPrefs, CoreConfig and the device bridge. Race opens a session and starts a race. Drive
 * steers toward the nearest object of a chosen type in 0.1 s steps, and Until waits in 0.5 s
 * steps; each stops as soon as its condition holds. Line picks one readout out of a Look dump, so
 * single values can be compared between snapshots.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// One test a job of SCOPE.md, played through the host's scene and commands.
public class JobTests
{
	/// <summary>
	/// Saved prefs that mark the tutorial and first race as done. Races started with them go
	/// straight to racing, while J15 passes an empty object to get the tutorial.
	/// </summary>
	const string Done = "{\"TutorialDone\":1,\"FirstRaceDone\":1}";
	static AppEventHandlerData Data => AppEventHandlerData.Instance;

	/// <summary>
	/// Starts a session from the given prefs JSON and command-line options, clicks Play and lets
	/// two seconds pass, so callers begin with a race already running.
	/// </summary>
	static Game Race(string prefs = Done, params string[] opts)
	{
		Game g = TestGame.With(prefs, opts);
		g.Do("click Play");
		g.Do("wait 2");
		return g;
	}

	// Plays until done() or `seconds` of game time, steering to the lane of the nearest T more than `ahead` m in front.
	static bool Drive<T>(Game g, Func<bool> done, float seconds = 300, float ahead = 3) where T : Component
	{
		// t grows by 0.1 per command, so seconds bounds the number of steps rather than measured
		// game time: the default 300 allows at most 3000 commands.
		for (float t = 0; t < seconds && !done(); t += 0.1f)
		{
			Vector3 p = GameplayData.Player.transform.position;
			// Only objects more than ahead metres in front of the player count; the one with the
			// smallest z among them is the target.
			T next = UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.transform.position.z > p.z + ahead).OrderBy(c => c.transform.position.z).FirstOrDefault();
			float dx = next == null ? 0 : next.transform.position.x - p.x;
			// For a target at x = 2 and the player at x = -1.5, dx = 3.5 > 1.75, so the step taps
			// right. Within ±1.75, or with no target (dx = 0), the step only waits 0.1 s.
			g.Do(dx < -1.75f ? "tap left" : dx > 1.75f ? "tap right" : "wait 0.1");
		}
		// The condition is checked once more, so a condition met by the last step still counts as
		// success.
		return done();
	}

	static bool Until(Game g, Func<bool> done, float seconds = 400)
	{
		// Waits in 0.5 s steps, so the default 400 allows up to 800 waits.
		for (float t = 0; t < seconds && !done(); t += 0.5f) g.Do("wait 0.5");
		return done();
	}

	/// <summary>
	/// Returns the first line whose text, after leading spaces, starts with the prefix, trimmed. A
	/// prefix such as "Select/Play" also matches longer keys, and the first match wins. If no line
	/// matches, First throws and the test fails.
	/// </summary>
	static string Line(string look, string start) { return look.Split('\n').First(l => l.TrimStart().StartsWith(start)).Trim(); }
	static Vector3 Pos => GameplayData.Player.transform.position;
	/// <summary>
	/// Forward speed is the z component of the player's Rigidbody velocity.
	/// </summary>
	static float Speed => GameplayData.Player.GetComponent<Rigidbody>().velocity.z;
	static bool SaveMe() => UIManager.Instance.IsPanelSaveMe();

	[Fact]
	public void J01_StartLoadsConfigUnlocksFreePlayerAndOpensSelect()
	{
		Game g = TestGame.New();
		string look = g.Look();
		Assert.Contains("loaded 100%", g.StartOutput);
		Assert.Contains("panels: Select\n", look);
		Assert.Contains("Select/Play/PlayLabel: PLAY", look);
		// Player 0 must be unlocked from the start, and player 1 must still be locked.
		Assert.True(Database.LoadUnlockPlayer(0));
		Assert.False(Database.LoadUnlockPlayer(1));
		// Reads the player sheet from the build output; row i must give the forward speed loaded
		// into players[i], so rows and players line up one to one.
		JsonElement[] rows = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Sheets/Players.json"))).RootElement.EnumerateArray().ToArray();
		for (int i = 0; i < rows.Length; i++)
			Assert.Equal(rows[i].GetProperty("speed_GameForward").GetSingle(), CoreConfig.Instance.players[i].speed.speedPlayer_GameDirectionFW);
		// FindObjectsOfTypeAll also counts prefab and inactive objects, so the spawn templates
		// loaded at start are enough to pass this check.
		Assert.True(Resources.FindObjectsOfTypeAll(typeof(Opponent)).Length > 3);
		Assert.True(Resources.FindObjectsOfTypeAll(typeof(TrackRandomMaterial)).Length > 3);
	}

	[Fact]
	public void J02_BrowsePlayersByButtonAndTouch()
	{
		Game g = TestGame.New();
		string first = g.Look();
		g.Do("click Right");
		string second = g.Look();
		// After one click Right, the shown player is index 1, so its coin price is displayed.
		Assert.Contains("Select/Play/Price: " + Data.PlayerProducts[1].coins, second);
		Assert.Contains("Play(disabled)", second);
		Assert.NotEqual(Line(first, "Select/SpeedBar"), Line(second, "Select/SpeedBar"));
		Assert.NotEqual(Line(first, "Select/SpeedLevels"), Line(second, "Select/SpeedLevels"));
		// The index goes 0 → 1 by button and 1 → 2 by swipe, where the Right arrow hides. Two left
		// taps bring it back to 0, and the whole dump must then equal the first one.
		g.Do("tap right");
		Assert.Contains("Right(hidden)", g.Look());
		g.Do("tap left");
		g.Do("tap left");
		Assert.Equal(first, g.Look());
	}

	[Fact]
	public void J03_BuyPlayerWithCoins()
	{
		Game g = TestGame.With("{\"Coins\":1000}");
		g.Do("click Right");
		g.Do("click Play");
		Assert.True(Database.LoadUnlockPlayer(1));
		// With 1000 coins in prefs, the balance must drop by exactly player 1's price.
		Assert.Equal(1000 - Data.PlayerProducts[1].coins, Database.LoadCoins());
		// The unlock must already be written to the prefs file, stored under the key Player_1 with
		// value 1.
		Assert.Contains("\"Player_1\":1", File.ReadAllText(PlayerPrefs.FilePath));
		string look = g.Look();
		Assert.Contains("Select/Coins: " + (1000 - Data.PlayerProducts[1].coins), look);
		Assert.Contains("Select/Play/PlayLabel: PLAY", look);
	}

	[Fact]
	public void J04_PremiumPlayerStaysLockedUnpaid()
	{
		Game g = TestGame.New();
		g.Do("click Right");
		g.Do("click Right");
		string id = Data.PlayerProducts[2].productId;
		// The purchase is asked for but left unpaid, and restoring finds nothing, so player 2
		// stays locked.
		Assert.Contains("[device] purchase asked: " + id + " (unpaid)", g.Do("click Play"));
		Assert.Contains("[device] restore purchases: nothing restored", g.Do("click Restore"));
		Assert.False(Database.LoadUnlockPlayer(2));
		Assert.DoesNotContain("PLAY", g.Look());
		// Simulates the store completing the purchase; the unlock and the PLAY label must follow
		// without any further click.
		AlleTro.Bridge.TestCompletePurchase(id);
		Assert.True(Database.LoadUnlockPlayer(2));
		Assert.Contains("Select/Play/PlayLabel: PLAY", g.Look());
	}

	[Fact]
	public void J05_UpgradeUntilMax()
	{
		Game g = TestGame.With("{\"Coins\":10000}");
		// Counts the filled marks in the speed level bar before any upgrade.
		int hashes = Line(g.Look(), "Select/SpeedLevels").Count(c => c == '#');
		// Six clicks are sent, one more than the five levels asserted below. Coins must fall by
		// exactly the sum of upgradeSpeedCoins, so the extra click past the maximum must spend
		// nothing.
		for (int i = 0; i < 6; i++) g.Do("click UpgradeSpeed");
		string look = g.Look();
		Assert.Equal(10000 - Data.PlayerProducts[0].upgradeSpeedCoins.Sum(), Database.LoadCoins());
		Assert.Equal(5, Database.LoadSpeedUpgradedLevels(0));
		Assert.Equal(hashes + 5, Line(look, "Select/SpeedLevels").Count(c => c == '#'));
		Assert.Contains("Select/SpeedMax: MAX", look);
		Assert.DoesNotContain("UpgradeSpeed", look);
		Assert.Contains("UpgradeTurbo", look);
	}

	[Fact]
	public void J06_RaceRunsRecyclesRoadSpawnsTrafficAndChangesLane()
	{
		Game g = Race();
		string a = g.Look();
		// From the starting lane, one left tap must put the car in MiddleLeft.
		g.Do("tap left");
		g.Do("wait 1");
		Assert.Contains("race: Racing lane MiddleLeft", g.Look());
		g.Do("wait 10");
		string b = g.Look();
		Assert.Contains("panels: Gameplay", b);
		// About 13 s into the race, the car must be more than 300 m down the road.
		Assert.True(Pos.z > 300);
		Assert.Contains("car@", Line(b, "near:"));
		// Every road piece must lie between 150 m behind and 300 m ahead of the player, which
		// holds only if passed pieces are moved forward again.
		Assert.All(UnityEngine.Object.FindObjectsOfType<TrackRandomMaterial>(), t => Assert.InRange(t.transform.position.z - Pos.z, -150f, 300f));
		// Score, time and distance readouts must all have changed between the two snapshots.
		foreach (string l in new[] { "Gameplay/Score", "Gameplay/Time", "Gameplay/DistanceBar" }) Assert.NotEqual(Line(a, l), Line(b, l));
	}

	[Fact]
	public void J07_CoinsAreCounted()
	{
		Game g = Race();
		// Steers onto coin pickups for up to 60 s until three have been collected.
		Assert.True(Drive<CoinTrigger>(g, () => GameplayData.Coins >= 3, 60));
		Assert.Contains("Gameplay/Coins: " + GameplayData.Coins, g.Look());
	}

	[Fact]
	public void J08_ThreeTurbosStartTurboThatExplodesOpponents()
	{
		Game g = Race();
		Assert.True(Drive<TurboTrigger>(g, () => GameplayData.IsTurboEnabled, 200));
		// Right when the turbo starts, its meter must equal the amount one turbo adds.
		Assert.Equal(GameplayData.AddMetersTurbo, GameplayData.TurboMeters);
		g.Do("wait 1");
		// One second into the turbo, speed must exceed normal player speed by more than 5.
		Assert.True(Speed > GameplayData.SpeedNormalPlayer + 5);
		Assert.True(Drive<Opponent>(g, () => GameplayData.ExplosionsMeters > 0, 5));
		Assert.Contains("TURBO", g.Look());
		// Reports, for each opponent, whether its slipstream child object is active. Passing true
		// to GetComponentInChildren also finds the child while it is inactive.
		Func<bool[]> items = () => UnityEngine.Object.FindObjectsOfType<Opponent>().Select(o => o.GetComponentInChildren<ItemSlipsteam>(true).gameObject.activeSelf).ToArray();
		Assert.NotEmpty(items());
		// While the turbo runs, every opponent's slipstream object must be off; after the turbo
		// ends, all must be back on.
		Assert.DoesNotContain(true, items());
		Assert.True(Until(g, () => !GameplayData.IsTurboEnabled, 30));
		Assert.DoesNotContain(false, items());
	}

	[Fact]
	public void J09_SlipstreamAddsCombosMultipliesMetersAndAddsTime()
	{
		// Ramps are off here, and the look-ahead is 14 m, so the car lines up behind opponents
		// early.
		Game g = Race(Done, "--ramps", "off");
		float before = 0;
		// before keeps being overwritten until the combo count reaches the threshold, so it holds
		// the checkpoint time from the step just before. That time must rise by exactly
		// AddTimeCombos.
		Assert.True(Drive<Opponent>(g, () => { if (GameplayData.ComboAmount >= GameplayData.NumCombosAddTime) return true; before = GameplayData.CheckpointTime; return false; }, 200, 14));
		Assert.Equal(before + GameplayData.AddTimeCombos, GameplayData.CheckpointTime);
		// At least 15 combos' worth of meters must have been added.
		Assert.True(GameplayData.ComboMeters >= GameplayData.AddMetersCombo * 15);
		// A short wait lets the combo readout catch up before the dump is read.
		g.Do("wait 0.05");
		Assert.Contains("Gameplay/Combo: x" + GameplayData.ComboAmount, g.Look());
	}

	[Fact]
	public void J10_HitSlowsResetsCombosAndPushesToNextLane()
	{
		Game g = Race();
		bool hit = false, opponentHit = false;
		// Remembers whether the latest player hit was a front hit; Drive stops at the first front
		// hit.
		EventManager.PlayerHit += (s, e) => hit = e.FrontHit;
		EventManager.OpponentHit += (s, e) => opponentHit = true;
		Assert.True(Drive<Opponent>(g, () => hit, 100));
		// The car's x at the moment of the hit is the base for the push checked below.
		float x = Pos.x;
		g.Do("wait 0.5");
		Assert.True(opponentHit);
		Assert.Equal(0, GameplayData.ComboAmount);
		Assert.True(Speed < GameplayData.SpeedNormalPlayer - 5);
		// Within half a second, the car must have been pushed sideways by between 1.5 and 5 m.
		Assert.InRange(Math.Abs(Pos.x - x), 1.5f, 5f);
	}

	[Fact]
	public void J11_RampJumpsWithImmunityFullCombosAndCoins()
	{
		Game g = Race();
		// First drives until some ramp is more than 40 m ahead. The second Drive then steers onto
		// it until the car is above 0.5 m.
		Assert.True(Drive<Ramp>(g, () => UnityEngine.Object.FindObjectsOfType<Ramp>().Any(r => r.transform.position.z > Pos.z + 40), 200));
		int coins = GameplayData.Coins;
		Assert.True(Drive<Ramp>(g, () => Pos.y > 0.5f, 10));
		Assert.True(GameplayData.IsImmuneEnabled);
		// Taking the ramp must grant immunity, set combos to their maximum and add at least three
		// coins.
		Assert.Equal(GameplayData.MaxCombos, GameplayData.ComboAmount);
		Assert.True(GameplayData.Coins >= coins + 3);
		g.Do("wait 0.5");
		Assert.True(Pos.y > 2);
	}

	[Fact]
	public void J12_CheckpointExtendsTimeAndRestartsDistance()
	{
		Game g = Race();
		float time = GameplayData.CheckpointTime, end = GameplayData.CheckpointEnd;
		Assert.True(Until(g, () => GameplayData.CheckpointTime > time, 60));
		// Compared to two decimal places: the time must grow by checkpointTimes[1], the amount for
		// the second checkpoint.
		Assert.Equal(time + CoreConfig.Instance.checkpointTimes[1], GameplayData.CheckpointTime, 2);
		Assert.True(GameplayData.CheckpointEnd > end);
		// The third space-separated field of the distance readout must be a fraction between 0 and
		// 0.2 right after the checkpoint.
		Assert.InRange(float.Parse(Line(g.Look(), "Gameplay/DistanceBar").Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture), 0f, 0.2f);
	}

	[Fact]
	public void J13_TimeOutThenSaveMeContinues()
	{
		Game g = Race();
		// Drives into opponents with the default 300 s limit until the SaveMe panel is shown.
		Assert.True(Drive<Opponent>(g, SaveMe));
		Assert.Contains("panels: SaveMe\n", g.Look());
		g.Do("click Continue");
		Assert.Contains("panels: Gameplay\n", g.Look());
		Assert.Equal(Gameplay.State.Racing, GameplayData.GameplayState);
		// After Continue, the time left must be at least AddTimeSaveMe and no more than 100.
		Assert.InRange(GameplayData.CheckpointTime - GameplayData.RaceTime, GameplayData.AddTimeSaveMe, 100);
		g.Do("wait 1");
		Assert.True(Speed > 10);
	}

	[Fact]
	public void J14_ScoreScreenDoublesCoinsSavesAndReportsScore()
	{
		Game g = Race(Done, "--signin", "yes");
		Assert.True(Drive<CoinTrigger>(g, () => GameplayData.Coins > 0, 60));
		Assert.True(Drive<Opponent>(g, SaveMe));
		g.Do("click GiveUp");
		g.Do("wait 3");
		string look = g.Look();
		// The score screen shows total meters rounded up; for example, 812.2 m shows as 813.
		int coins = GameplayData.Coins, total = Mathf.CeilToInt(GameplayData.TotalMeters);
		Assert.Contains("Score/Total: " + total, look);
		Assert.Contains("Score/Coins: " + coins, look);
		// Done has no Coins key, so after Coinsx2 the saved balance must be exactly twice the
		// coins from this race.
		g.Do("click Coinsx2");
		string end = g.Do("click EndRace");
		// The reported score is the saved highscore cast to long, followed by the leaderboard it
		// goes to.
		Assert.Contains("[device] score reported: " + (long)Database.LoadHighscore() + " to ", end);
		Assert.Equal(2 * coins, Database.LoadCoins());
		Assert.Equal(Database.LoadHighscore(), Database.LoadLastScore());
		Assert.Equal(total, Mathf.CeilToInt(Database.LoadLastScore()));
		look = g.Look();
		Assert.Contains("panels: Select\n", look);
		Assert.Contains("Select/Coins: " + 2 * coins, look);
	}

	[Fact]
	public void J15_TutorialWaitsForEachInputThenIsSaved()
	{
		// Empty prefs make the race start with the tutorial.
		Game g = Race("{}");
		g.Do("wait 3");
		Assert.Contains("tutorial Left WaitInputLeft", g.Look());
		float z = Pos.z;
		// A right tap while the tutorial waits for a left tap must change nothing, and the car
		// must move less than 5 m in the next 2 s.
		g.Do("tap right");
		g.Do("wait 2");
		Assert.Contains("tutorial Left WaitInputLeft", g.Look());
		Assert.InRange(Pos.z - z, 0f, 5f);
		// Each correct tap is followed by a 3 s wait, which brings the tutorial to its turbo step
		// with the turbo running.
		foreach (string tap in new[] { "left", "right", "left", "left" }) { g.Do("tap " + tap); g.Do("wait 3"); }
		Assert.Contains("tutorial Turbo FreeInput", g.Look());
		Assert.True(GameplayData.IsTurboEnabled);
		// The tutorial counts as done only after its last step ends, six seconds later.
		Assert.False(Database.LoadTutorialDone());
		g.Do("wait 6");
		Assert.False(GameplayData.TutorialActive);
		Assert.True(Database.LoadTutorialDone());
	}

	[Fact]
	public void J16_SoundOffAndOnIsSaved()
	{
		Game g = TestGame.New();
		g.Do("click Options");
		g.Do("click Sound");
		string look = g.Look();
		Assert.Contains("Sound[SoundOff]", look);
		Assert.Contains("audio: off", look);
		Assert.False(Database.LoadSound());
		// A fresh session reads the prefs file the first one wrote, so the sound setting must
		// survive a restart.
		g = Game.Start("--prefs", PlayerPrefs.FilePath);
		Assert.Contains("audio: off", g.Look());
		g.Do("click Options");
		g.Do("click Sound");
		Assert.Contains("audio: music", g.Look());
		Assert.True(Database.LoadSound());
	}

	[Fact]
	public void J17_SuspendPausesThenResumesAfterCountDown()
	{
		Game g = Race();
		g.Do("pause");
		g.Do("resume");
		float z = Pos.z;
		// One second after resuming, the countdown still holds the race in Pause, and the car has
		// not moved at all.
		g.Do("wait 1");
		Assert.Contains("race: Pause", g.Look());
		Assert.Equal(z, Pos.z);
		// After 2.5 s in total, the race must be running again and the car more than 10 m further
		// on.
		g.Do("wait 1.5");
		Assert.Contains("race: Racing", g.Look());
		Assert.True(Pos.z > z + 10);
	}

	[Fact]
	public void J18_LeaderboardAndAchievements()
	{
		Game g = TestGame.New();
		Assert.Contains("[device] dialog: Leaderboard", g.Do("click Leaderboard"));
		// Without a sign-in, the Leaderboard button opens a dialog, and answering yes asks for a
		// sign-in.
		Assert.Contains("[device] sign-in asked", g.Do("answer yes"));
		g = TestGame.With(Done, "--signin", "yes");
		Assert.Contains("[device] sign-in asked: signed in", g.StartOutput);
		Assert.Contains("[device] leaderboard shown: " + Data.LeaderboardId, g.Do("click Leaderboard"));
		string race = g.Do("click Play");
		// Collects the output of up to 100 half-second waits, so the unlock message is found
		// whichever step printed it.
		for (int i = 0; i < 100 && GameplayData.TotalMeters < Data.AchievementPoints[0]; i++) race += g.Do("wait 0.5");
		Assert.Contains("[device] achievement unlocked: " + Data.Achievements[0], race);
	}

	[Fact]
	public void J19_LinksAndHiddenTestAds()
	{
		Game g = TestGame.New();
		// The TestAds control must not appear in the dump.
		Assert.DoesNotContain("TestAds", g.Look());
		g.Do("click Options");
		Assert.Contains("[device] open url: https://www.facebook.com/", g.Do("click Facebook"));
		Assert.Contains("[device] open url: https://plus.google.com/", g.Do("click Google"));
		Assert.Contains("[device] rate us opened", g.Do("click RateUs"));
		g.Do("click CloseOptions");
		Assert.Contains("panels: Select\n", g.Look());
		Assert.Contains("[device] revmob link opened", g.Do("click Gift"));
	}

	[Fact]
	public void J20_PhoneAdsUntilNoAdsPurchase()
	{
		Game g = TestGame.With(Done, "--platform", "android");
		// The interstitial may appear during startup or within the next 2 s, so both outputs are
		// searched.
		Assert.Contains("[device] ad shown: admob interstitial", g.StartOutput + g.Do("wait 2"));
		g.Do("click Play");
		g.Do("wait 2");
		// Drive's result is not checked here; the next assertion relies on SaveMe having been
		// reached.
		Drive<Opponent>(g, SaveMe);
		Assert.Contains("[device] ad shown: heyzap rewarded video save-me", g.Do("click Continue"));
		Assert.Contains("panels: Gameplay\n", g.Look());
		Drive<Opponent>(g, SaveMe);
		g.Do("click GiveUp");
		g.Do("wait 3");
		Assert.Contains("[device] ad shown: heyzap interstitial", g.Do("click EndRace"));
		// Once the no-ads purchase completes, the next race must end with no Coinsx2 button and no
		// ad.
		AlleTro.Bridge.TestCompletePurchase(Data.noAdsProduct.productId);
		Assert.True(Database.LoadNoAds());
		g.Do("click Play");
		g.Do("wait 2");
		Drive<Opponent>(g, () => UIManager.Instance.IsPanelScore());
		g.Do("wait 3");
		Assert.DoesNotContain("Coinsx2", g.Look());
		Assert.DoesNotContain("ad shown", g.Do("click EndRace") + g.Do("wait 3"));
		g = TestGame.With(Done, "--platform", "android");
		// The platform is switched only after the session has started. The AdsManager created next
		// reads it and must load the iOS premium unit set just before.
		Application.platform = RuntimePlatform.IPhonePlayer;
		AdsManagerData.Instance.iOS_admobPremiumAdUnit = "ios-premium-unit";
		new GameObject("AdsManager").AddComponent<AdsManager>();
		Assert.Contains("admob interstitial loaded: ios-premium-unit", g.Do("wait 0.1"));
	}

	[Fact]
	public void J21_CrossPromotionIconShowsNextAfterRaceAndOpensStore()
	{
		Game g = TestGame.With(Done);
		// Before any race, the promo icon shows the first promoted game and opens its store page.
		Assert.Contains("PromoIcon[monstertrucks_icon.png]", g.Look());
		Assert.Contains("[device] store product shown: https://play.google.com/store/apps/details?id=com.example.monstertrucks", g.Do("click PromoIcon"));
		g.Do("click Play");
		g.Do("wait 2");
		Drive<Opponent>(g, SaveMe);
		g.Do("click GiveUp");
		g.Do("wait 3");
		g.Do("click EndRace");
		string look = g.Look();
		// After one race, the icon must show some other game than the first one or the one
		// excluded here.
		Assert.Contains("PromoIcon[", look);
		Assert.DoesNotContain("PromoIcon[monstertrucks", look);
		Assert.DoesNotContain("dodgepro", look);
	}

	[Fact]
	public void J22_CarouselShowsSwipesOpensAndHides()
	{
		Game g = TestGame.New();
		// The first launch has already counted one start.
		Assert.Equal(1, PlayerPrefs.GetInt("SHOW_ON_START_TIMES"));
		// The carousel must not be up at 3.5 s but must be up by 5 s.
		g.Do("wait 3.5");
		Assert.DoesNotContain("carousel:", g.Look());
		g.Do("wait 1.5");
		Assert.Contains("carousel: Sky Jumper (skyjumper_image.png) page 1/3", g.Look());
		// Dragging from x 900 to x 500 moves to the next page, and the reverse drag moves back.
		g.Do("drag 900 500");
		g.Do("wait 1");
		Assert.Contains("carousel: Monster Trucks (monstertrucks_image.png) page 2/3", g.Look());
		g.Do("drag 500 900");
		g.Do("wait 1");
		Assert.Contains("carousel: Sky Jumper (skyjumper_image.png) page 1/3", g.Look());
		// Clicking the panel opens the store for the page currently shown.
		Assert.Contains("[device] store product shown: https://play.google.com/store/apps/details?id=com.example.skyjumper", g.Do("click Panel"));
		g.Do("click CarouselClose");
		g.Do("wait 1");
		Assert.DoesNotContain("carousel:", g.Look());
		g.Do("click CarouselButton");
		g.Do("wait 1");
		Assert.Contains("carousel: Sky Jumper (skyjumper_image.png) page 1/3", g.Look());
		// GetTempFileName creates the file, so deleting it leaves an unused path, and the first
		// host run starts with no prefs.
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		// Three separate host processes share one prefs file. The carousel must appear on launches
		// 1 and 2 only, and the counter must read 1, 2, then 2.
		for (int i = 1; i <= 3; i++)
		{
			var host = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet", $"\"{AppContext.BaseDirectory}Host.dll\" --prefs \"{prefs}\"") { RedirectStandardInput = true, RedirectStandardOutput = true });
			host.StandardInput.WriteLine("wait 6\nlook\nquit");
			host.StandardInput.Close();
			Assert.Equal(i <= 2, host.StandardOutput.ReadToEnd().Contains("carousel:"));
			host.WaitForExit();
			Assert.Equal(Math.Min(i, 2), JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("SHOW_ON_START_TIMES").GetInt32());
		}
	}

	[Fact]
	public void J23_BackKeyAsksThenQuits()
	{
		Game g = TestGame.New();
		Assert.Contains("[device] dialog: Quit", g.Do("key escape"));
		// Answering no must leave the app running; a second escape answered yes quits it.
		g.Do("answer no");
		Assert.False(Application.QuitCalled);
		g.Do("key escape");
		Assert.Contains("[device] application quit", g.Do("answer yes"));
		Assert.True(Application.QuitCalled);
	}

	[Fact]
	public void J24_PhoneNotificationsOnPauseAndQuitCancelledOnResume()
	{
		Game g = TestGame.New("--platform", "android");
		// Pausing on the phone platform schedules one notification for each entry in
		// NotificationsTime.
		Assert.Contains("[device] notification scheduled in ", g.Do("pause"));
		Assert.Equal(Data.NotificationsTime.Length, AlleTro.Bridge.Notifications.Count);
		Assert.Contains("[device] notifications cancelled", g.Do("resume"));
		Assert.Empty(AlleTro.Bridge.Notifications);
		// Quitting through the back key and yes must schedule the same number of notifications
		// again.
		g.Do("key escape");
		g.Do("answer yes");
		Assert.Equal(Data.NotificationsTime.Length, AlleTro.Bridge.Notifications.Count);
	}

	[Fact]
	public void J25_GameModesFromConfig()
	{
		Game g = Race(Done, "--direction", "static", "--ramps", "off", "--shots", "on");
		// With shots on, the first checkpoint time comes from the shots-on table.
		Assert.Equal(CoreConfig.Instance.checkpointTimes_ShotsOn[0], GameplayData.CheckpointTime);
		g.Do("wait 3");
		// In static direction mode, every opponent's forward speed must stay within ±0.5.
		Assert.All(UnityEngine.Object.FindObjectsOfType<Opponent>(), o => Assert.InRange(o.GetComponent<Rigidbody>().velocity.z, -0.5f, 0.5f));
		int near = 0, far = 0;
		// Counts shot hits on the player that land within 4 m of it and those farther away; only
		// near hits may occur.
		EventManager.ShotHitPlayer += (s, e) => { if ((e.Shot.transform.position - Pos).magnitude < 4) near++; else far++; };
		Assert.True(Drive<Opponent>(g, () => near > 0, 60, 14));
		Assert.Equal(0, far);
		// Even past 1200 m, with ramps off, no ramp may exist.
		Assert.True(Until(g, () => Pos.z > 1200, 60));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Ramp>());
		g = Race(Done, "--direction", "backward");
		g.Do("wait 3");
		// In backward mode, at least one opponent must move at the configured backward traffic
		// speed, within 0.5.
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Opponent>(), o => Math.Abs(o.GetComponent<Rigidbody>().velocity.z - CoreConfig.Instance.speedTraffic_GameDirectionBW) < 0.5f);
		// The track theme must change to Country within the longest theme change time plus 5 s.
		Assert.True(Until(g, () => Line(g.Look(), "track:").Contains("Country"), GameplayData.ThemeChangeTimeMax + 5));
	}

	[Fact]
	public void J26_CameraFollowsAndShakesOnHit()
	{
		Game g = Race();
		CameraFollow cam = Camera.main.GetComponent<CameraFollow>();
		Vector3 d = Camera.main.transform.position - Pos;
		// At the start of a race, the camera sits exactly at the default height above the player
		// and the default distance behind it.
		Assert.Equal(new Vector3(0, cam.heightToPlayerDefault, -cam.distToPlayerDefault), d);
		bool hit = false;
		EventManager.CameraShake += (s, e) => hit = true;
		Assert.True(Drive<Opponent>(g, () => hit, 100));
		// The shake from a hit moves the camera sideways off the player's x; one second later it
		// must be centred again.
		Assert.NotEqual(0f, Camera.main.transform.position.x - Pos.x);
		g.Do("wait 1");
		Assert.Equal(0f, Camera.main.transform.position.x - Pos.x);
	}

	[Fact]
	public void J27_UiFitsTheScreen()
	{
		Game g = TestGame.New("--screen", "1136x640");
		Assert.Contains("screen: 1136x640 device iPhone5 uiroot 640", g.Look());
		Assert.Equal("bg_iphone", GameObject.Find("Background").GetComponent<UITexture>().mainTexture.name);
		g = TestGame.New("--screen", "2048x1536");
		Assert.Contains("device iPad2x uiroot 768", g.Look());
		Assert.Equal("bg_ipad", GameObject.Find("Background").GetComponent<UITexture>().mainTexture.name);
	}

	[Fact]
	public void J28_EffectsFollowTheRace()
	{
		Game g = TestGame.With(Done);
		// Joins the click output and the dump, so the start-race sounds may be found in either.
		Assert.Contains("audio: startRace bttStartRace", g.Do("click Play") + g.Look());
		g.Do("wait 2");
		string look = g.Look();
		Assert.Contains("player: anim Run ", look);
		Assert.Contains("audio: idle music", look);
		Assert.True(Drive<CoinTrigger>(g, () => GameplayData.Coins > 0, 60));
		look = g.Look();
		Assert.Contains("TakeCoinFx", Line(look, "player:"));
		Assert.Contains(" coin", Line(look, "audio:"));
		Assert.True(Drive<TurboTrigger>(g, () => GameplayData.IsTurboEnabled, 200));
		Assert.Contains("TurboCamRays", Line(g.Look(), "player:"));
		Assert.True(Until(g, () => !GameplayData.IsTurboEnabled));
		Assert.DoesNotContain("TurboCamRays", Line(g.Look(), "player:"));
		// Prefs with player 1 already unlocked, so Right then Play races with that player.
		g = TestGame.With("{\"TutorialDone\":1,\"FirstRaceDone\":1,\"Player_1\":1}");
		g.Do("click Right");
		g.Do("click Play");
		g.Do("wait 2");
		// Player 1's run animation name is lowercase, unlike the default player's Run.
		Assert.Contains("player: anim run ", g.Look());
		// The racing player must be the very Player from player 1's configured gameplay object.
		Assert.Same(CoreConfig.Instance.players[1].playerGameplay.GetComponent<Player>(), GameplayData.Player);
		float hitAt = -1;
		// Keeps the time of the first front hit only; later hits do not move it.
		EventManager.PlayerHit += (s, e) => { if (e.FrontHit && hitAt < 0) hitAt = Time.time; };
		Animator ar = GameplayData.Player.GetComponentInChildren<Animator>();
		Assert.True(Drive<Opponent>(g, () => hitAt >= 0, 100));
		Assert.True(ar.GetBool("hit"));
		while (Time.time < hitAt + 0.35f) g.Do("wait 0.05");
		Assert.False(ar.GetBool("hit"), "the hit animation lasts its clip's 0.3 s, not the hit's " + GameplayData.HitDuration + " s");
	}
}
