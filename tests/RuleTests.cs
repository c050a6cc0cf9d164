/*
 * Each test starts the host's game on a fresh prefs file through TestGame, drives it with text
 * commands (click, tap, wait, pause, resume, look) and then checks the shared static state in
 * GameplayData, CoreConfig, PlayerPrefs and Database. Several tests edit CoreConfig.Instance
 * between loading and Play, so the race picks up shorter checkpoint times. Others subscribe to
 * EventManager events to record values at the moment they change. The tests move time forward with
 * wait commands, and Until polls a condition between short waits. Because all tests share this
 * static state, TestGame's assembly attribute makes them run one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using NiceJson;
using UnityEngine;
using Xunit;

// The rules, branches and error paths the jobs rest on, played through the host's game.
public class RuleTests
{
	/// <summary>
	/// Saved prefs that mark the tutorial and the first race as done, so Play goes straight into a
	/// normal race. A null value instead gives an empty save, which the tutorial test relies on.
	/// </summary>
	const string Done = "{\"TutorialDone\":1,\"FirstRaceDone\":1}";

	// A race started after `setup` changed the loaded config.
	static Game Race(string prefs = Done, Action setup = null, params string[] opts)
	{
		// setup runs after the config has loaded but before Play, so its edits to
		// CoreConfig.Instance apply to this race. The 2-second wait lets the race start.
		Game g = TestGame.With(prefs, opts);
		setup?.Invoke();
		g.Do("click Play");
		g.Do("wait 2");
		return g;
	}

	static bool Until(Game g, Func<bool> done, float seconds = 120)
	{
		// At most seconds / 0.25 waits, which is 480 with the default. The final check counts a
		// condition that turns true on the last wait. Some callers assert the result, and others
		// ignore it and assert afterwards.
		for (float t = 0; t < seconds && !done(); t += 0.25f) g.Do("wait 0.25");
		return done();
	}

	/// <summary>
	/// A 3-second first checkpoint makes the first time-out, and the SaveMe panel, arrive quickly.
	/// </summary>
	static void FirstTime3() { CoreConfig.Instance.checkpointTimes[0] = 3; }

	[Fact]
	public void Checkpoints_EachAddsItsOwnTime_ThenTheLastRepeats_SpawnGapsMoveByTheirDelta()
	{
		List<float> times = null;
		// times is assigned before RemoveRange reads times.Count, so only the first two checkpoint
		// times remain. For five entries this is RemoveRange(2, 3). Every crossing after the first
		// should then add times[1].
		Game g = Race(Done, () => (times = CoreConfig.Instance.checkpointTimes).RemoveRange(2, times.Count - 2));
		List<SpawnObj> spawn = UnityEngine.Object.FindObjectOfType<SpawnManager>().spawnList;
		SpawnObj cp = spawn.First(s => s.type == PoolObjType.Checkpoint), opp = spawn.First(s => s.type == PoolObjType.Opponent);
		// expect follows the checkpoint time predicted from AddTime events, so each crossing's own
		// addition is measured without other bonuses. next is the last opponent spawn position
		// seen.
		float expect = GameplayData.CheckpointTime, next = opp.NextSpawnPos;
		List<float> added = new List<float>(), ends = new List<float> { GameplayData.CheckpointEnd };
		List<float>[] gaps = { new List<float>(), new List<float>() };
		EventManager.AddTime += (s, e) => expect += e.ExtraTime;
		EventManager.SpawnOpponent += (s, e) =>
		{
			// When a new spawn position is picked, its gap ahead of the player is filed by
			// crossings so far: gaps[0] before the first checkpoint, gaps[1] between the first and
			// second.
			if (opp.NextSpawnPos != next && added.Count < 2) gaps[added.Count].Add(opp.NextSpawnPos - GameplayData.Player.transform.position.z);
			next = opp.NextSpawnPos;
		};
		EventManager.CheckpointCrossing += (s, e) =>
		{
			added.Add(GameplayData.CheckpointTime - expect);
			expect = GameplayData.CheckpointTime;
			ends.Add(GameplayData.CheckpointEnd);
		};
		Assert.True(Until(g, () => added.Count == 2));
		Assert.Equal(times[1], added[0], 3);
		Assert.Equal(times[1], added[1], 3);
		// This is the second difference of checkpoint end positions. Ends of 100, 300 and 550 give
		// 250 - 200 = 50, which must equal cp.DistDelta.
		Assert.Equal(cp.DistDelta, (ends[2] - ends[1]) - (ends[1] - ends[0]), 0);
		for (int k = 0; k < 2; k++)
		{
			Assert.True(gaps[k].Count > 5);
			Assert.All(gaps[k], d => Assert.InRange(d, opp.StartDistMin + k * opp.DistDelta, opp.StartDistMax + k * opp.DistDelta));
		}
		// At least one gap below the base minimum shows the range really moved.
		Assert.Contains(gaps[1], d => d < opp.StartDistMin);
	}

	[Fact]
	public void Combos_CappedAtMax_EveryNthSingleComboAddsTime_EndAfterDuration()
	{
		Game g = Race();
		int max = GameplayData.MaxCombos, every = GameplayData.NumCombosAddTime;
		float ct = GameplayData.CheckpointTime;
		// The loop adds one combo past the cap. The time bonus uses integer division: with every =
		// 3 and i = 7 it is 2 × AddTimeCombos, and it stops growing once the count is capped.
		for (int i = 1; i <= max + 1; i++)
		{
			EventManager.OnAddCombo(1);
			Assert.Equal(Math.Min(i, max), GameplayData.ComboAmount);
			Assert.Equal(ct + Math.Min(i, max) / every * GameplayData.AddTimeCombos, GameplayData.CheckpointTime, 3);
		}
		// The invariant culture keeps '.' as the decimal mark in the command text.
		g.Do("wait " + (GameplayData.ComboDuration + 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.Equal(0, GameplayData.ComboAmount);
		ct = GameplayData.CheckpointTime;
		// Adding max combos in one call sets the count but adds no time. The test expects the
		// bonus to come only from single combos.
		EventManager.OnAddCombo(max);
		Assert.Equal(max, GameplayData.ComboAmount);
		Assert.Equal(ct, GameplayData.CheckpointTime);
	}

	[Fact]
	public void Turbo_StartsAtTheNthItem_HoldsTimeOutAndSpawnsNoItems_EndsAfterDuration()
	{
		Game g = Race(Done, FirstTime3);
		GameObject item = new GameObject("TurboItem");
		int spawned = 0;
		EventManager.SpawnItem += (s, e) => spawned++;
		// One combo first, so the test can see turbo reset the combo count to 0.
		EventManager.OnAddCombo(1);
		for (int i = 1; i < GameplayData.TurboMax; i++)
		{
			EventManager.OnTakeTurbo(item);
			Assert.Equal(i, GameplayData.TurboAmount);
			Assert.False(GameplayData.IsTurboEnabled);
		}
		// The TurboMax-th pickup switches turbo on. It clears both counters and sets TurboMeters
		// to AddMetersTurbo, and later combos are ignored.
		EventManager.OnTakeTurbo(item);
		float start = GameplayData.RaceTime;
		Assert.True(GameplayData.IsTurboEnabled);
		Assert.Equal(0, GameplayData.TurboAmount);
		Assert.Equal(0, GameplayData.ComboAmount);
		Assert.Equal(GameplayData.AddMetersTurbo, GameplayData.TurboMeters);
		EventManager.OnAddCombo(1);
		Assert.Equal(0, GameplayData.ComboAmount);
		// Even past the checkpoint time the state stays Racing, because turbo holds the time-out
		// back.
		Until(g, () => GameplayData.RaceTime > GameplayData.CheckpointTime + 1);
		Assert.Equal(Gameplay.State.Racing, GameplayData.GameplayState);
		Assert.False(GameplayData.IsTurboEnding);
		Until(g, () => GameplayData.IsTurboEnding || !GameplayData.IsTurboEnabled, 20);
		Assert.True(GameplayData.IsTurboEnding);
		// IsTurboEnding must begin no earlier than about 3.3 s before TurboDuration runs out.
		Assert.True(GameplayData.RaceTime > start + GameplayData.TurboDuration - 3.3f);
		Until(g, () => !GameplayData.IsTurboEnabled, 20);
		// Turbo ends at start + TurboDuration, to the nearest second, and the held time-out then
		// takes effect at once.
		Assert.Equal(start + GameplayData.TurboDuration, GameplayData.RaceTime, 0);
		Assert.Equal(Gameplay.State.TimeOut, GameplayData.GameplayState);
		Assert.Equal(0, spawned);
		// After the time-out, turbo pickups and combos change nothing.
		EventManager.OnTakeTurbo(item);
		EventManager.OnAddCombo(1);
		Assert.Equal(0, GameplayData.TurboAmount);
		Assert.Equal(0, GameplayData.ComboAmount);
	}

	[Fact]
	public void Immunity_EndsAfterItsDurationOrAtTheTimeOut_NoneAfterIt()
	{
		// The first checkpoint gets immuneDuration + 3 s, so the first immunity runs its full
		// duration. The second is expected to be cut off by the time-out.
		Game g = Race(Done, () => CoreConfig.Instance.checkpointTimes[0] = CoreConfig.Instance.immuneDuration + 3);
		EventManager.OnEnableImmune();
		float start = GameplayData.RaceTime;
		Assert.True(Until(g, () => !GameplayData.IsImmuneEnabled, 20));
		Assert.Equal(start + GameplayData.ImmuneDuration, GameplayData.RaceTime, 0);
		EventManager.OnEnableImmune();
		Assert.True(GameplayData.IsImmuneEnabled);
		Assert.True(Until(g, () => !GameplayData.IsImmuneEnabled, 20));
		Assert.Equal(Gameplay.State.TimeOut, GameplayData.GameplayState);
		// Once the race has timed out, enabling immunity has no effect.
		EventManager.OnEnableImmune();
		Assert.False(GameplayData.IsImmuneEnabled);
	}

	static CoreConfig.UpgradePlayerConfig Upgrade(string type)
	{
		CoreConfig.PlayerData p = CoreConfig.Instance.players[0];
		// Any name other than Speed, Turbo or Combo falls through to the hit upgrade.
		return type == "Speed" ? p.speed.upgrade : type == "Turbo" ? p.turbo.upgrade : type == "Combo" ? p.combo.upgrade : p.hit.upgrade;
	}

	[Theory]
	[InlineData("Speed")]
	[InlineData("Turbo")]
	[InlineData("Combo")]
	[InlineData("Hit")]
	public void Upgrade_ChargesThePriceOfEachLevel_NothingWhenShort_SavesIt_MaxAtTheLast(string type)
	{
		AppEventHandlerData.PlayerData prod = AppEventHandlerData.Instance.PlayerProducts[0];
		int[] price = type == "Speed" ? prod.upgradeSpeedCoins : type == "Turbo" ? prod.upgradeTurboCoins : type == "Combo" ? prod.upgradeComboCoins : prod.upgradeHitCoins;
		// Starting one coin short of the total price makes only the last purchase fail on its
		// first click.
		Game g = TestGame.With("{\"Coins\":" + (price.Sum() - 1) + "}");
		int levels = Upgrade(type).upgradeableLevels, left = price.Sum() - 1;
		for (int i = 0; i < levels; i++)
		{
			Assert.DoesNotContain(type + "Max: MAX", g.Look());
			g.Do("click Upgrade" + type);
			// On the last level, the first click bought nothing, so coins and level are unchanged.
			// left is now price[i] - 1, and ++left gives exactly enough. With prices {10, 20, 30}:
			// 59 coins, then 29 after two buys, the click fails, coins are set to 30, and the buy
			// leaves 0.
			if (i == levels - 1)
			{
				Assert.Equal(left, Database.LoadCoins());
				Assert.Equal(i, PlayerPrefs.GetInt("Player_0_" + type + "Level"));
				PlayerPrefs.SetInt("Coins", ++left);
				g.Do("click Upgrade" + type);
			}
			Assert.Equal(left -= price[i], Database.LoadCoins());
			Assert.Equal(i + 1, PlayerPrefs.GetInt("Player_0_" + type + "Level"));
		}
		string look = g.Look();
		Assert.Contains(type + "Max: MAX", look);
		// At max, the upgrade button is gone and the bar shows one '#' per MaxUpgradeableLevel.
		Assert.DoesNotContain(" Upgrade" + type + " ", look);
		Assert.Contains(type + "Levels levels " + new string('#', Upgrade(type).MaxUpgradeableLevel), look);
		(type == "Speed" ? EventManager.OnUpgradeSpeed : type == "Turbo" ? EventManager.OnUpgradeTurbo : type == "Combo" ? (Action<int>)EventManager.OnUpgradeCombo : EventManager.OnUpgradeHit)(0);
		Assert.Equal(levels, Upgrade(type).UpgradededLevels);
		Assert.Equal(levels, PlayerPrefs.GetInt("Player_0_" + type + "Level"));
	}

	[Fact]
	public void BuyPlayer_TooFewCoinsDoesNothing_NorBuyingItAgain()
	{
		// One coin short of player 1's price.
		int coins = AppEventHandlerData.Instance.PlayerProducts[1].coins - 1;
		Game g = TestGame.With("{\"Coins\":" + coins + "}");
		// Player 1 is locked, so Play is disabled. Neither Play nor Buy changes coins or the
		// unlock, and the Select panel stays.
		g.Do("click Right");
		Assert.Contains("Play(disabled)", g.Look());
		g.Do("click Play");
		g.Do("click Buy");
		Assert.False(Database.LoadUnlockPlayer(1));
		Assert.Equal(coins, Database.LoadCoins());
		Assert.Contains("panels: Select", g.Look());
		// 2 × coins + 2 is twice the price. With a price of 100, coins go to 200, one buy leaves
		// 100, and a repeat Buy must leave 100.
		PlayerPrefs.SetInt("Coins", 2 * coins + 2);
		g.Do("click Buy");
		Assert.True(Database.LoadUnlockPlayer(1));
		g.Do("click Buy");
		Assert.Equal(coins + 1, Database.LoadCoins());
	}

	[Fact]
	public void Purchases_NoAdsAndUnlockAll_EachDoOnlyTheirOwn()
	{
		AppEventHandlerData data = AppEventHandlerData.Instance;
		Game g = TestGame.New();
		// The bridge completes a store purchase by product id. No-ads must set only its own flag.
		AlleTro.Bridge.TestCompletePurchase(data.noAdsProduct.productId);
		Assert.True(Database.LoadNoAds());
		Assert.False(Database.LoadUnlockAll());
		Assert.False(Database.LoadUnlockPlayer(1));
		AlleTro.Bridge.TestCompletePurchase(data.unlockAllProduct.productId);
		Assert.True(Database.LoadUnlockAll());
		// After unlock-all, each player reached with Right shows PLAY, and Play starts a race with
		// the last player.
		for (int i = 1; i < data.PlayerProducts.Length; i++)
		{
			g.Do("click Right");
			Assert.Contains("PlayLabel: PLAY", g.Look());
		}
		g.Do("click Play");
		g.Do("wait 2");
		Assert.Equal(data.PlayerProducts.Length - 1, GameplayData.PlayerInd);
		Assert.Equal(Gameplay.State.Racing, GameplayData.GameplayState);
	}

	[Fact]
	public void LaneChanges_StopAtTheRoadsEdges_ATapEarlyInAChangeIsDropped()
	{
		Game g = Race();
		// Left and Right sit two lane steps either side of the middle, checked within 0.3.
		float step = Lane.MiddleRight.Pos - Lane.Middle.Pos;
		void Taps(string side, int n) { for (int i = 0; i < n; i++) { g.Do("tap " + side); g.Do("wait 0.4"); } }
		// From Middle, the third left tap hits the road's edge.
		Taps("left", 3);
		Assert.Equal(Lane.Left, GameplayData.Player.CurrentLane);
		Assert.InRange(GameplayData.Player.transform.position.x, -2 * step - 0.3f, -2 * step + 0.3f);
		// Two taps with no wait between them: the second falls early in the change and is dropped,
		// so the player moves only one lane.
		g.Do("tap right");
		g.Do("tap right");
		g.Do("wait 0.4");
		Assert.Equal(Lane.MiddleLeft, GameplayData.Player.CurrentLane);
		// From MiddleLeft, three of the four taps move the player and the last meets the edge.
		Taps("right", 4);
		Assert.Equal(Lane.Right, GameplayData.Player.CurrentLane);
		Assert.InRange(GameplayData.Player.transform.position.x, 2 * step - 0.3f, 2 * step + 0.3f);
	}

	[Fact]
	public void Tutorial_IgnoresTapsWhileBlocked_TheWrongSide_AndASuspend_ClockAndScoreStandStill()
	{
		// A null save runs the tutorial. A tap during BlockInput is ignored and the lane stays
		// Middle.
		Game g = Race(null);
		g.Do("tap left");
		g.Do("wait 0.5");
		Assert.Contains("tutorial Left BlockInput lane Middle", g.Look());
		Assert.True(Until(g, () => g.Look().Contains("WaitInputLeft"), 30));
		g.Do("tap left");
		Assert.True(Until(g, () => g.Look().Contains("tutorial Right WaitInputRight"), 30));
		Lane lane = GameplayData.Player.CurrentLane;
		// A left tap while the tutorial waits for the right side changes nothing.
		g.Do("tap left");
		g.Do("wait 1");
		Assert.Contains("tutorial Right WaitInputRight", g.Look());
		Assert.Equal(lane, GameplayData.Player.CurrentLane);
		float z = GameplayData.Player.transform.position.z;
		// Pause and resume do not advance the tutorial, and position, race time and meters stay
		// put.
		g.Do("pause");
		g.Do("resume");
		g.Do("wait 3");
		Assert.Contains("race: Racing tutorial Right WaitInputRight", g.Look());
		Assert.Equal(z, GameplayData.Player.transform.position.z, 0);
		Assert.Equal(0f, GameplayData.RaceTime);
		Assert.Equal(0f, GameplayData.TotalMeters);
	}

	[Fact]
	public void Sheets_ServedRowsReachTheGame_AMissingSheetStaysOffline()
	{
		int port;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		// Port 0 lets the OS choose a free port. The probe is stopped so HttpListener can bind to
		// it.
		probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
		HttpListener http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Sheets");
		bool framesRan = false;
		// The server gives Checkpoints.json inline rows, returns 404 for GeneralConfig.json and
		// serves other names from the local Sheets folder.
		new System.Threading.Thread(() =>
		{
			while (http.IsListening)
			{
				HttpListenerContext c;
				// GetContext throws once http.Stop runs, which ends the thread.
				try { c = http.GetContext(); } catch { return; }
				string name = Path.GetFileName(c.Request.Url.AbsolutePath);
				if (name == "Players.json")
				{
					float asked = Time.time;
					// The Players.json reply is held until the game's Time.time moves 0.1 s on, or
					// 300 sleeps of 10 ms pass. framesRan records whether frames kept running.
					for (int i = 0; i < 300 && Time.time < asked + 0.1f; i++) System.Threading.Thread.Sleep(10);
					framesRan = Time.time >= asked + 0.1f;
				}
				string body = name == "Checkpoints.json" ? "[{\"t0\":51.0,\"t1\":50.0},{\"t0\":61.0,\"t1\":60.0}]"
					: name == "GeneralConfig.json" ? null : File.ReadAllText(Path.Combine(dir, name));
				c.Response.StatusCode = body == null ? 404 : 200;
				byte[] b = System.Text.Encoding.UTF8.GetBytes(body ?? "");
				c.Response.ContentLength64 = b.Length;
				c.Response.OutputStream.Write(b, 0, b.Length);
				c.Response.Close();
			}
		}) { IsBackground = true }.Start();
		try
		{
			Game g = Race(Done, null, "--sheets", "http://127.0.0.1:" + port);
			Assert.True(framesRan, "the game froze while a sheet downloaded");
			// The served Checkpoints rows reach the shots-off times and the HUD.
			Assert.Equal(new float[] { 61, 60 }, CoreConfig.Instance.checkpointTimes_ShotsOff.Take(2));
			Assert.Contains("Time: 61\"", g.Look());
			// GeneralConfig got a 404, so its values must match the local file.
			JsonNode general = JsonNode.ParseJsonString(File.ReadAllText(Path.Combine(dir, "GeneralConfig.json")))[0];
			Assert.Equal((int)general["turbos_to_enable"], CoreConfig.Instance.turbosToEnable);
			Assert.Equal((float)general["meters_factor"], CoreConfig.Instance.metersFactor);
		}
		finally { http.Stop(); }
	}

	[Fact]
	public void SaveMe_ContinueAddsTheCheckpointTimePlusTheBonus_UnansweredTheCounterEndsTheRace()
	{
		Game g = Race(Done, FirstTime3);
		Assert.True(Until(g, () => UIManager.Instance.IsPanelSaveMe(), 10));
		g.Do("click Continue");
		Assert.Equal(Gameplay.State.Racing, GameplayData.GameplayState);
		// Continue leaves the first checkpoint time plus AddTimeSaveMe, to the nearest second.
		Assert.Equal(CoreConfig.Instance.checkpointTimes[0] + GameplayData.AddTimeSaveMe, GameplayData.CheckpointTime - GameplayData.RaceTime, 0);
		Assert.True(Until(g, () => UIManager.Instance.IsPanelSaveMe(), 30));
		// The second SaveMe is left unanswered: its counter ends in Dead, then DeadEnd a second
		// later, with SaveMeCount still 1.
		g.Do("wait 3.5");
		Assert.Equal(Gameplay.State.Dead, GameplayData.GameplayState);
		g.Do("wait 1");
		Assert.Equal(Gameplay.State.DeadEnd, GameplayData.GameplayState);
		Assert.Equal(1, GameplayData.SaveMeCount);
		Assert.Contains("panels: Score", g.Look());
	}

	[Fact]
	public void EndRace_LowerScore_KeepsTheHighScore_ReportsNothing()
	{
		// A stored high score of 1,000,000 outranks this race, and signin is on, so reporting is
		// possible but should not happen.
		Game g = Race("{\"TutorialDone\":1,\"FirstRaceDone\":1,\"HighScoreUser\":1000000.0,\"Coins\":7}", FirstTime3, "--signin", "yes");
		Assert.True(Until(g, () => UIManager.Instance.IsPanelSaveMe(), 10));
		g.Do("click GiveUp");
		float meters = GameplayData.TotalMeters;
		int coins = GameplayData.Coins;
		// The output of both commands is joined and searched for a report line.
		string output = g.Do("wait 5") + g.Do("click EndRace");
		Assert.DoesNotContain("score reported", output);
		Assert.Equal(1000000f, Database.LoadHighscore());
		// The last score is saved anyway, and the race's coins are added to the stored 7.
		Assert.Equal(meters, Database.LoadLastScore());
		Assert.Equal(7 + coins, Database.LoadCoins());
		Assert.Contains("panels: Select", g.Look());
	}
}
