/*
 * Loads game tuning values from seven spreadsheets into CoreConfig, the main camera's
 * CameraFollow, and the spawn and opponent initialisation events. On Start, unless the type is
 * Disabled, it fetches every sheet online when no sync time is saved, the saved time has passed,
 * or the type is Test, and then schedules the next sync for the coming 03:00 local time; otherwise
 * it reads each sheet's offline data. Online, each sheet's reader runs from its own GetData
 * callback; offline, readDatabase calls all seven in a fixed order. Every reader addresses rows by
 * position and columns by exact key, so the sheet layout must match the code.
 */
using UnityEngine;
using NiceJson;
using AlleTro;
using System.Collections.Generic;

public class GoogleDatabase : MonoBehaviour {

	//Database type
	public enum DatabaseType
	{
		Real,
		Test,
		Disabled,
	};

	//To know if it must be used online or offline
	[HideInInspector]
	public DatabaseType databaseType;
	
	/// <summary>
	/// Each sheet feeds exactly one reader below; all seven must be assigned whenever the type is
	/// not Disabled, because Start dereferences them without null checks.
	/// </summary>
	public GoogleSpreadsheet sheetPlayer;
	public GoogleSpreadsheet sheetUpgrades;
	public GoogleSpreadsheet sheetCheckpoints;
	public GoogleSpreadsheet sheetGeneralConfig;
	public GoogleSpreadsheet sheetSpawn;
	public GoogleSpreadsheet sheetCamera;
	public GoogleSpreadsheet sheetOpponent;
	
	//===============================================================================
	//===============================================================================
	//			MAIN
	//===============================================================================
	//===============================================================================
	void Start()
	{
		// With Disabled nothing is fetched or read, and the saved sync time is neither checked nor
		// updated.
		if(databaseType != DatabaseType.Disabled)
		{
			// Only the online path reschedules the sync; the offline path leaves the saved time as
			// it is, so the next Start checks the same deadline again.
			if(theTimeIsNow())
			{
				getOnlineData();
				setSyncTime();
			}else{
				getOfflineData();
			}
		}
	}

	/// <summary>
	/// True when the saved value is -1, treated here as no sync time saved yet, when the saved
	/// moment has already passed, or when the type is Test.
	/// </summary>
	private bool theTimeIsNow()
	{
		long timeToSync = Database.LoadTimeGoogleSync();
		
		return (timeToSync == -1 || exceededSyncTime(timeToSync) || databaseType == DatabaseType.Test);
	}

	/// <summary>
	/// Compares raw ticks with DateTime.Now.Ticks; setSyncTime stores ticks built from the local
	/// clock, so both sides count on the same clock and a saved 03:00 counts as passed from 03:00
	/// onward.
	/// </summary>
	private bool exceededSyncTime(long timeToSync)
	{
		return (timeToSync < System.DateTime.Now.Ticks);
	}
	
	/// <summary>
	/// Saves the ticks of the next 03:00:00 on the local clock. Both reference values share the
	/// same placeholder day, so CompareTo only weighs time of day. Example: at 01:30 the current
	/// time is earlier than 03:00, so today at 03:00 is saved; at 14:00, or at exactly 03:00:00
	/// where CompareTo returns 0, tomorrow at 03:00 is saved.
	/// </summary>
	private void setSyncTime()
	{
		System.DateTime googleDatabaseSyncTime = new System.DateTime(1,1,1,
		                                                             3,0,0,
		                                                             System.DateTimeKind.Utc);
		
		System.DateTime dateTimeNow = System.DateTime.Now;
		
		System.DateTime timeToSync;
		
		// Rebuilds now on the placeholder day, keeping hours, minutes and seconds but dropping
		// milliseconds, so the comparison ignores the calendar date.
		System.DateTime compareTimeNow = new System.DateTime(1,1,1,dateTimeNow.Hour,dateTimeNow.Minute,dateTimeNow.Second,System.DateTimeKind.Utc);
		if(compareTimeNow.CompareTo(googleDatabaseSyncTime) < 0)
		{
			timeToSync = new System.DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day,googleDatabaseSyncTime.Hour,googleDatabaseSyncTime.Minute,googleDatabaseSyncTime.Second);
		}else{
			// Adding a day before rebuilding lets DateTime handle month and year rollover, e.g.
			// the last day of a month moves to the first of the next one.
			timeToSync = dateTimeNow.AddDays(1);
			timeToSync = new System.DateTime(timeToSync.Year, timeToSync.Month, timeToSync.Day,googleDatabaseSyncTime.Hour,googleDatabaseSyncTime.Minute,googleDatabaseSyncTime.Second);
		}
		
		// Persisted straight away so that theTimeIsNow on the next Start sees the new deadline.
		Database.SaveTimeGoogleSync(timeToSync.Ticks);
		Database.SaveToDisk();
	}

	//===============================================================================
	//===============================================================================
	//			INIT DATA
	//===============================================================================
	//===============================================================================
	
	private void getOnlineData()
	{
		// Each sheet gets its own callback that hands the received JsonArray to the matching
		// reader. The readers write to separate targets, so none depends on another having run
		// first. The second GetData argument is passed as null.
		sheetPlayer.GetData(delegate(JsonArray jsonArray)
		           {
		readDatabasePlayers(jsonArray);
		},null);
		
		sheetUpgrades.GetData(delegate(JsonArray jsonArray)
		           {
		readDatabaseUpgrades(jsonArray);
		},null);
		
		sheetCheckpoints.GetData(delegate(JsonArray jsonArray)
		           {
		readDatabaseCheckpoints(jsonArray);
		},null);
		
		sheetGeneralConfig.GetData(delegate(JsonArray jsonArray)
		           {
		readDatabaseGeneralConfig(jsonArray);
		},null);

		sheetSpawn.GetData(delegate(JsonArray jsonArray)
		           {
		readDatabaseSpawn(jsonArray);
		},null);

		sheetCamera.GetData(delegate(JsonArray jsonArray)
		           {
		readDatabaseCamera(jsonArray);
		},null);

		sheetOpponent.GetData(delegate(JsonArray jsonArray)
		           {
		readDatabaseOpponent(jsonArray);
		},null);
	}
	
	private void getOfflineData()
	{
		 // Reads all seven locally stored sheets first, then applies them in one pass through
		 // readDatabase.
		 readDatabase(
			sheetPlayer.GetOfflineData(),
			sheetUpgrades.GetOfflineData(),
			sheetCheckpoints.GetOfflineData(),
			sheetGeneralConfig.GetOfflineData(),
			sheetSpawn.GetOfflineData(),
			sheetCamera.GetOfflineData(),
			sheetOpponent.GetOfflineData()
			);
	}
	
	/// <summary>
	/// Applies the seven sheets in a fixed order; an exception thrown by one reader stops every
	/// reader after it.
	/// </summary>
	private void readDatabase(JsonArray playerDatabase,JsonArray upgradeDatabase,JsonArray checkpointDatabase, JsonArray generalConfigDatabase, JsonArray spawnDatabase, JsonArray cameraDatabase, JsonArray opponentDatabase)
	{
		readDatabasePlayers(playerDatabase);
		readDatabaseUpgrades(upgradeDatabase);
		readDatabaseCheckpoints(checkpointDatabase);
		readDatabaseGeneralConfig(generalConfigDatabase);
		readDatabaseSpawn(spawnDatabase);
		readDatabaseCamera(cameraDatabase);
		readDatabaseOpponent(opponentDatabase);
	}
	
	/// <summary>
	/// Rows map to players by position: row 0 overwrites CoreConfig.Instance.players[0], row 1
	/// players[1], and so on. Each column is converted with an explicit float or int cast on the
	/// JsonNode, so every listed key must be present in every row.
	/// </summary>
	private void readDatabasePlayers(JsonArray database)
	{
		JsonNode readNode;
		for(int i=0;i<database.Count;i++)
		{
			readNode = database[i];
			
			// Indexing by i means the sheet must not have more rows than the players list has
			// entries.
			CoreConfig.PlayerData playerData = CoreConfig.Instance.players[i];
			
			playerData.speed.speedPlayer_GameDirectionFW = (float)readNode["speed_GameForward"];
			playerData.speed.speedPlayer_GameDirectionBW = (float)readNode["speed_GameBackward"];
			playerData.speed.speedPlayer_GameDirectionST = (float)readNode["speed_GameStatic"];
			playerData.speed.speedPlayer_GameShots = (float)readNode["speed_GameShots"];
			playerData.speed.speedPlayerMax = (float)readNode["speed_max"];
			// Each stat (speed, turbo, combo, hit) gets a start level and the number of levels
			// that can be bought; Shop stops selling upgrades for a stat once its bought count
			// reaches upgradeableLevels.
			playerData.speed.upgrade.startLevel = (int)readNode["speed_start_level"];
			playerData.speed.upgrade.upgradeableLevels = (int)readNode["speed_upgradeable_levels"];
			
			playerData.turbo.turboSpeedInc = (float)readNode["turbo_speed_inc"];
			playerData.turbo.turboDuration = (float)readNode["turbo_duration"];
			playerData.turbo.upgrade.startLevel = (int)readNode["turbo_start_level"];
			playerData.turbo.upgrade.upgradeableLevels = (int)readNode["turbo_upgradeable_levels"];
			
			playerData.combo.comboSpeedInc = (float)readNode["combo_speed_inc"];
			playerData.combo.comboDuration = (float)readNode["combo_duration"];
			playerData.combo.upgrade.startLevel = (int)readNode["combo_start_level"];
			playerData.combo.upgrade.upgradeableLevels = (int)readNode["combo_upgradeable_levels"];
			
			playerData.hit.hitSpeedDec = (float)readNode["hit_speed_dec"];
			playerData.hit.hitDuration = (float)readNode["hit_duration"];
			playerData.hit.upgrade.startLevel = (int)readNode["hit_start_level"];
			playerData.hit.upgrade.upgradeableLevels = (int)readNode["hit_upgradeable_levels"];
		}
	}
	
	/// <summary>
	/// Rows are fixed by position: 0 speed, 1 turbo, 2 combo, 3 hit, so the sheet needs at least
	/// four rows. The shared column delta_speedMax/Duration feeds levelDeltaSpeedMax for the speed
	/// row and levelDeltaDuration for the other three.
	/// </summary>
	private void readDatabaseUpgrades(JsonArray database)
	{
		CoreConfig.Instance.speedUpgrade.levelDeltaSpeed = (float)database[0]["delta_speed"];
		CoreConfig.Instance.speedUpgrade.levelDeltaSpeedMax = (float)database[0]["delta_speedMax/Duration"];
		
		CoreConfig.Instance.turboUpgrade.levelDeltaSpeed = (float)database[1]["delta_speed"];
		CoreConfig.Instance.turboUpgrade.levelDeltaDuration = (float)database[1]["delta_speedMax/Duration"];
		
		CoreConfig.Instance.comboUpgrade.levelDeltaSpeed = (float)database[2]["delta_speed"];
		CoreConfig.Instance.comboUpgrade.levelDeltaDuration = (float)database[2]["delta_speedMax/Duration"];
		
		CoreConfig.Instance.hitUpgrade.levelDeltaSpeed = (float)database[3]["delta_speed"];
		CoreConfig.Instance.hitUpgrade.levelDeltaDuration = (float)database[3]["delta_speedMax/Duration"];
	}

	/// <summary>
	/// Row 0 holds the shots-on times and row 1 the shots-off times, in columns t0, t1, and so on.
	/// The loop count is the number of columns in row 0, so that row is expected to hold only tN
	/// columns. Only indexes below the ShotsOn list's count are written, which means extra columns
	/// are ignored and a short sheet leaves later entries unchanged. Example: five columns and a
	/// list of three fill indexes 0 to 2. The ShotsOff list must be at least as long as ShotsOn,
	/// since only the ShotsOn count bounds the index.
	/// </summary>
	private void readDatabaseCheckpoints(JsonArray database)
	{
		for(int i=0;i<((JsonObject)database[0]).Values.Count;i++)
		{
			if(i<CoreConfig.Instance.checkpointTimes_ShotsOn.Count)
			{
				CoreConfig.Instance.checkpointTimes_ShotsOn[i] = (float)database[0]["t"+i];
				CoreConfig.Instance.checkpointTimes_ShotsOff[i] = (float)database[1]["t"+i];
			}
		}
	}

	/// <summary>
	/// Every value comes from row 0, one column per CoreConfig field; columns ending in GameForward
	/// or GameBackward feed the matching DirectionFW or DirectionBW fields.
	/// </summary>
	private void readDatabaseGeneralConfig(JsonArray database)
	{
		CoreConfig.Instance.accelPlayerFw = (float)database[0]["accel_player_fw"];
		CoreConfig.Instance.accelPlayerBw = (float)database[0]["accel_player_bw"];
		CoreConfig.Instance.accelOpponentFw_GameDirectionFW = (float)database[0]["accel_opponent_fw_GameForward"];
		CoreConfig.Instance.accelOpponentBw_GameDirectionFW = (float)database[0]["accel_opponent_bw_GameForward"];
		CoreConfig.Instance.accelOpponentFw_GameDirectionBW = (float)database[0]["accel_opponent_fw_GameBackward"];
		CoreConfig.Instance.accelOpponentBw_GameDirectionBW = (float)database[0]["accel_opponent_bw_GameBackward"];
		
		CoreConfig.Instance.speedTraffic_GameDirectionFW = (float)database[0]["speed_traffic_GameForward"];
		CoreConfig.Instance.speedSlowTraffic_GameDirectionFW = (float)database[0]["speed_slowTraffic_GameForward"];
		CoreConfig.Instance.speedTraffic_GameDirectionBW = (float)database[0]["speed_traffic_GameBackward"];
		CoreConfig.Instance.speedSlowTraffic_GameDirectionBW = (float)database[0]["speed_slowTraffic_GameBackward"];
		
		CoreConfig.Instance.turbosToEnable = (int)database[0]["turbos_to_enable"];
		CoreConfig.Instance.immuneDuration = (float)database[0]["immune_duration"];
		
		CoreConfig.Instance.metersFactor = (float)database[0]["meters_factor"];
		CoreConfig.Instance.addMetersTurbo = (float)database[0]["add_meters_turbo"];
		CoreConfig.Instance.addMetersExplosion = (float)database[0]["add_meters_explosion"];
		CoreConfig.Instance.addMetersCombo = (float)database[0]["add_meters_combo"];
		
		CoreConfig.Instance.addTimeSaveMe = (float)database[0]["add_time_saveMe"];
		CoreConfig.Instance.addTimeCombos = (float)database[0]["add_time_combos"];
		CoreConfig.Instance.numCombosAddTime = (int)database[0]["num_combos_add_time"];
		CoreConfig.Instance.maxCombos = (int)database[0]["max_combos"];
		
		CoreConfig.Instance.distSlipsteam_GameDirectionFW = (float)database[0]["dist_slipsteam_GameForward"];
		CoreConfig.Instance.distSlipsteam_GameDirectionBW = (float)database[0]["dist_slipsteam_GameBackward"];
	}

	/// <summary>
	/// Builds one SpawnObj per row whose element names a known type and maps that text to a
	/// PoolObjType. All seven cases read the same priority, ignore and forward/backward distance
	/// columns. Rows with any other element value are skipped without error.
	/// </summary>
	private void readDatabaseSpawn(JsonArray database)
	{
		List<SpawnObj> spawnObjList = new List<SpawnObj>();

		JsonNode readNode = null;
		for(int i=0;i<database.Count;i++)
		{
			readNode = database[i];
			// C# string switch matching is exact and case-sensitive, so for example "Coin" or
			// "coin " would add nothing.
			switch(readNode["element"].ToString())
			{
				case "opponent":
					spawnObjList.Add(new SpawnObj(PoolObjType.Opponent,
						(int)readNode["priority"],(int)readNode["ignore"],
						(float)readNode["start_dist_min_GameForward"],(float)readNode["start_dist_max_GameForward"],
						(float)readNode["end_dist_min_GameForward"],(float)readNode["end_dist_max_GameForward"],
						(float)readNode["dist_delta_GameForward"],
						(float)readNode["start_dist_min_GameBackward"],(float)readNode["start_dist_max_GameBackward"],
						(float)readNode["end_dist_min_GameBackward"],(float)readNode["end_dist_max_GameBackward"],
						(float)readNode["dist_delta_GameBackward"]));
				break;
				case "checkpoint":
					spawnObjList.Add(new SpawnObj(PoolObjType.Checkpoint,
						(int)readNode["priority"],(int)readNode["ignore"],
						(float)readNode["start_dist_min_GameForward"],(float)readNode["start_dist_max_GameForward"],
						(float)readNode["end_dist_min_GameForward"],(float)readNode["end_dist_max_GameForward"],
						(float)readNode["dist_delta_GameForward"],
						(float)readNode["start_dist_min_GameBackward"],(float)readNode["start_dist_max_GameBackward"],
						(float)readNode["end_dist_min_GameBackward"],(float)readNode["end_dist_max_GameBackward"],
						(float)readNode["dist_delta_GameBackward"]));
				break;
				case "turbo":
					spawnObjList.Add(new SpawnObj(PoolObjType.Turbo,
						(int)readNode["priority"],(int)readNode["ignore"],
						(float)readNode["start_dist_min_GameForward"],(float)readNode["start_dist_max_GameForward"],
						(float)readNode["end_dist_min_GameForward"],(float)readNode["end_dist_max_GameForward"],
						(float)readNode["dist_delta_GameForward"],
						(float)readNode["start_dist_min_GameBackward"],(float)readNode["start_dist_max_GameBackward"],
						(float)readNode["end_dist_min_GameBackward"],(float)readNode["end_dist_max_GameBackward"],
						(float)readNode["dist_delta_GameBackward"]));
				break;
				case "coin":
					spawnObjList.Add(new SpawnObj(PoolObjType.Coin,
						(int)readNode["priority"],(int)readNode["ignore"],
						(float)readNode["start_dist_min_GameForward"],(float)readNode["start_dist_max_GameForward"],
						(float)readNode["end_dist_min_GameForward"],(float)readNode["end_dist_max_GameForward"],
						(float)readNode["dist_delta_GameForward"],
						(float)readNode["start_dist_min_GameBackward"],(float)readNode["start_dist_max_GameBackward"],
						(float)readNode["end_dist_min_GameBackward"],(float)readNode["end_dist_max_GameBackward"],
						(float)readNode["dist_delta_GameBackward"]));
				break;
				case "opponent_slow":
					spawnObjList.Add(new SpawnObj(PoolObjType.Opponent_Slow,
						(int)readNode["priority"],(int)readNode["ignore"],
						(float)readNode["start_dist_min_GameForward"],(float)readNode["start_dist_max_GameForward"],
						(float)readNode["end_dist_min_GameForward"],(float)readNode["end_dist_max_GameForward"],
						(float)readNode["dist_delta_GameForward"],
						(float)readNode["start_dist_min_GameBackward"],(float)readNode["start_dist_max_GameBackward"],
						(float)readNode["end_dist_min_GameBackward"],(float)readNode["end_dist_max_GameBackward"],
						(float)readNode["dist_delta_GameBackward"]));
				break;
				case "ramp":
					spawnObjList.Add(new SpawnObj(PoolObjType.Ramp,
						(int)readNode["priority"],(int)readNode["ignore"],
						(float)readNode["start_dist_min_GameForward"],(float)readNode["start_dist_max_GameForward"],
						(float)readNode["end_dist_min_GameForward"],(float)readNode["end_dist_max_GameForward"],
						(float)readNode["dist_delta_GameForward"],
						(float)readNode["start_dist_min_GameBackward"],(float)readNode["start_dist_max_GameBackward"],
						(float)readNode["end_dist_min_GameBackward"],(float)readNode["end_dist_max_GameBackward"],
						(float)readNode["dist_delta_GameBackward"]));
				break;
				case "ramp_coin":
					spawnObjList.Add(new SpawnObj(PoolObjType.RampCoin,
						(int)readNode["priority"],(int)readNode["ignore"],
						(float)readNode["start_dist_min_GameForward"],(float)readNode["start_dist_max_GameForward"],
						(float)readNode["end_dist_min_GameForward"],(float)readNode["end_dist_max_GameForward"],
						(float)readNode["dist_delta_GameForward"],
						(float)readNode["start_dist_min_GameBackward"],(float)readNode["start_dist_max_GameBackward"],
						(float)readNode["end_dist_min_GameBackward"],(float)readNode["end_dist_max_GameBackward"],
						(float)readNode["dist_delta_GameBackward"]));
				break;
			}
		}

		// Raised once after all rows are processed, with entries in sheet order; it is raised even
		// when no row matched and the list is empty.
		EventManager.OnInitializeSpawn(spawnObjList);
	}
	
	/// <summary>
	/// Writes row 0 straight onto the CameraFollow component of Camera.main. A camera tagged
	/// MainCamera that carries that component must exist when this runs, since neither lookup is
	/// null-checked.
	/// </summary>
	private void readDatabaseCamera(JsonArray database)
	{
		JsonNode readNode = database[0];
		
		CameraFollow cameraFollowScript = Camera.main.GetComponent<CameraFollow>();
		cameraFollowScript.distToPlayerDefault = (float)readNode["dist_default"];
		cameraFollowScript.distToPlayerSpeedUp = (float)readNode["dist_speedUp"];
		cameraFollowScript.heightToPlayerDefault = (float)readNode["height_default"];
		cameraFollowScript.heightToPlayerSpeedUpLand = (float)readNode["height_speedUp_land"];
		cameraFollowScript.heightToPlayerSpeedUpAir = (float)readNode["height_speedUp_air"];
		cameraFollowScript.fovDefault = (float)readNode["fov_default"];
		cameraFollowScript.fovSpeedUpLand = (float)readNode["fov_speedUp_land"];
		cameraFollowScript.fovSpeedUpAir = (float)readNode["fov_speedUp_air"];
		cameraFollowScript.rotationDefault = (float)readNode["rotation_default"];
		cameraFollowScript.rotationSpeedUp = (float)readNode["rotation_speedUp"];
		cameraFollowScript.incDistToPlayer = (float)readNode["inc_dist"];
		cameraFollowScript.decDistToPlayer = (float)readNode["dec_dist"];
		cameraFollowScript.decDistToPlayerAfterHit = (float)readNode["dec_dist_after_hit"];
		cameraFollowScript.incHeightToPlayer = (float)readNode["inc_height"];
		cameraFollowScript.decHeightToPlayer = (float)readNode["dec_height"];
		cameraFollowScript.decHeightToPlayerAfterHit = (float)readNode["dec_height_after_hit"];
		cameraFollowScript.incFov = (float)readNode["inc_fov"];
		cameraFollowScript.decFov = (float)readNode["dec_fov"];
		cameraFollowScript.decFovAfterHit  = (float)readNode["dec_fov_after_hit"];
		cameraFollowScript.incRotation = (float)readNode["inc_rotation"];
		cameraFollowScript.decRotation = (float)readNode["dec_rotation"];
		cameraFollowScript.decRotationAfterHitLand = (float)readNode["dec_rotation_after_hit_land"];
		cameraFollowScript.decRotationAfterHitAir = (float)readNode["dec_rotation_after_hit_air"];
		cameraFollowScript.shakeHitMaxDisplacement = (float)readNode["shake_hit_dist"];
		cameraFollowScript.shakeHitSpeed = (float)readNode["shake_hit_speed"];
		cameraFollowScript.shakeHitDuration = (float)readNode["shake_hit_duration"];
		cameraFollowScript.shakeTurboMaxDisplacement = (float)readNode["shake_turbo_dist"];
		cameraFollowScript.shakeTurboSpeed = (float)readNode["shake_turbo_speed"];
	}

	/// <summary>
	/// Row 0's five lane-change values are not stored here; they are forwarded as arguments to
	/// EventManager.OnInitializeOpponent for its listeners to apply.
	/// </summary>
	private void readDatabaseOpponent(JsonArray database)
	{
		JsonNode readNode = database[0];

		EventManager.OnInitializeOpponent((float)readNode["change_lane_time_min"],
		                                  (float)readNode["change_lane_time_max"],
		                                  (int)readNode["change_lane_odds"],
		                                  (float)readNode["change_lane_dist_min"],
		                                  (float)readNode["change_lane_dist_max"]);
	}
	
	
}
