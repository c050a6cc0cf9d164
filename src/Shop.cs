/*
 * Applies shop purchases to saved data by listening to EventManager events while the component is
 * enabled. Unlock, unlock-all and no-ads events just write flags to Database. Buying a player or
 * an upgrade first checks the coin balance against the price in AppEventHandlerData, then logs the
 * balance change to Google Analytics, deducts the coins and records the result. A coin purchase
 * finishes by raising OnUnlockPlayer, which this same class handles, so the unlock itself is saved
 * through unlockPlayerHandler.
 */
using UnityEngine;

public sealed class Shop : MonoBehaviour {

	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable gives one subscription per enable, so
	/// re-enabling never doubles a handler, and a disabled Shop ignores every purchase event.
	/// </summary>
	void OnEnable()
	{
		addListeners();
	}
	void OnDisable()
	{
		removeListeners();
	}
	
	private void addListeners()
	{			
		EventManager.UnlockPlayer += unlockPlayerHandler;
		EventManager.UnlockAll += unlockAllHandler;
		EventManager.NoAds += noAdsHandler;
		EventManager.BuyPlayerWithCoins += buyPlayerWithCoinsHandler;
		EventManager.UpgradeSpeed += upgradeSpeedHandler;
		EventManager.UpgradeTurbo += upgradeTurboHandler;
		EventManager.UpgradeCombo += upgradeComboHandler;
		EventManager.UpgradeHit += upgradeHitHandler;
	}
	
	/// <summary>
	/// Must mirror addListeners exactly; any handler left out here would stay attached to the
	/// static events after the component is disabled.
	/// </summary>
	private void removeListeners()
	{			
		EventManager.UnlockPlayer -= unlockPlayerHandler;
		EventManager.UnlockAll -= unlockAllHandler;
		EventManager.NoAds -= noAdsHandler;
		EventManager.BuyPlayerWithCoins -= buyPlayerWithCoinsHandler;
		EventManager.UpgradeSpeed -= upgradeSpeedHandler;
		EventManager.UpgradeTurbo -= upgradeTurboHandler;
		EventManager.UpgradeCombo -= upgradeComboHandler;
		EventManager.UpgradeHit -= upgradeHitHandler;
	}

	//===============================================================================
	//			HANDLERS
	//===============================================================================
	private void unlockPlayerHandler(object sender, UnlockPlayerEventArgs e)
	{
		// Writes the unlock flag only and never touches coins; buyPlayerWithCoinsHandler does the
		// spending before it raises this event.
		Database.SaveUnlockPlayer(e.Player,true);
	}
	
	private void unlockAllHandler(object sender, System.EventArgs e)
	{
		Database.SaveUnlockAll(true);
	}
	
	private void noAdsHandler(object sender, System.EventArgs e)
	{
		Database.SaveNoAds(true);
	}

	/// <summary>
	/// The price is PlayerProducts[e.Player].coins, and a balance equal to the price is enough.
	/// Example: with 500 coins and a price of 300 for player index 1, it logs "Player2-300" with
	/// "200", saves 200 coins, then raises OnUnlockPlayer(1). With too few coins nothing happens,
	/// and no event or feedback is sent.
	/// </summary>
	private void buyPlayerWithCoinsHandler(object sender, BuyPlayerWithCoinsEventArgs e)
	{
		if(Database.LoadCoins() >= AppEventHandlerData.Instance.PlayerProducts[e.Player].coins)
		{
			// The label uses the one-based player number (e.Player + 1), while e.Player itself
			// stays zero-based everywhere else.
			AlleTro.Bridge.logEventGoogleAnalytics("CoinsBalanceChange", "Player"+(e.Player+1)+"-"+AppEventHandlerData.Instance.PlayerProducts[e.Player].coins, (Database.LoadCoins()-AppEventHandlerData.Instance.PlayerProducts[e.Player].coins).ToString());
			Database.SaveCoins(Database.LoadCoins() - AppEventHandlerData.Instance.PlayerProducts[e.Player].coins);
			// The unlock goes through the event instead of a direct save, so unlockPlayerHandler
			// and any other subscriber react to it.
			EventManager.OnUnlockPlayer(e.Player);
		}
	}
	
	/// <summary>
	/// The price of the next level is indexed by the number of levels already bought. Example: with
	/// UpgradededLevels 2 and upgradeableLevels 5, it charges upgradeSpeedCoins[2], and the saved
	/// count becomes 3. Once the count reaches upgradeableLevels the event is ignored, so each
	/// price array needs at least upgradeableLevels entries. The turbo, combo and hit handlers
	/// follow the same steps, each with its own price array, analytics label and save call.
	/// </summary>
	private void upgradeSpeedHandler(object sender, UpgradeEventArgs e)
	{
		CoreConfig.UpgradePlayerConfig readUpgrade = CoreConfig.Instance.players[e.FocusedPlayer].speed.upgrade;
		
		if(readUpgrade.UpgradededLevels < readUpgrade.upgradeableLevels)
		{
			if(Database.LoadCoins() >= AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeSpeedCoins[readUpgrade.UpgradededLevels])
			{
				// For this stat the analytics label is "Upgrade_Nitro", not a name containing
				// Speed.
				AlleTro.Bridge.logEventGoogleAnalytics("CoinsBalanceChange", "Upgrade_Nitro-"+ AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeSpeedCoins[readUpgrade.UpgradededLevels], (Database.LoadCoins()-AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeSpeedCoins[readUpgrade.UpgradededLevels]).ToString());
				Database.SaveCoins(Database.LoadCoins() - AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeSpeedCoins[readUpgrade.UpgradededLevels]);
				readUpgrade.UpgradededLevels++;
				// The saved value is the count after the increment, i.e. how many levels have been
				// bought, not the index of the level just bought.
				Database.SaveSpeedUpgradedLevels(e.FocusedPlayer,readUpgrade.UpgradededLevels);
			}
		}
	}


	/// <summary>
	/// Same steps as upgradeSpeedHandler, priced from upgradeTurboCoins and saved through
	/// SaveTurboUpgradedLevels.
	/// </summary>
	private void upgradeTurboHandler(object sender, UpgradeEventArgs e)
	{
		CoreConfig.UpgradePlayerConfig readUpgrade = CoreConfig.Instance.players[e.FocusedPlayer].turbo.upgrade;

		if(readUpgrade.UpgradededLevels < readUpgrade.upgradeableLevels)
		{
			if(Database.LoadCoins() >= AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeTurboCoins[readUpgrade.UpgradededLevels])
			{
				AlleTro.Bridge.logEventGoogleAnalytics("CoinsBalanceChange", "Upgrade_Turbo-"+ AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeTurboCoins[readUpgrade.UpgradededLevels], (Database.LoadCoins()-AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeTurboCoins[readUpgrade.UpgradededLevels]).ToString());
				Database.SaveCoins(Database.LoadCoins() - AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeTurboCoins[readUpgrade.UpgradededLevels]);
				readUpgrade.UpgradededLevels++;
				Database.SaveTurboUpgradedLevels(e.FocusedPlayer,readUpgrade.UpgradededLevels);
			}
		}
	}
	
	/// <summary>
	/// Same steps as upgradeSpeedHandler, priced from upgradeComboCoins and saved through
	/// SaveComboUpgradedLevels.
	/// </summary>
	private void upgradeComboHandler(object sender, UpgradeEventArgs e)
	{
		CoreConfig.UpgradePlayerConfig readUpgrade = CoreConfig.Instance.players[e.FocusedPlayer].combo.upgrade;

		if(readUpgrade.UpgradededLevels < readUpgrade.upgradeableLevels)
		{
			if(Database.LoadCoins() >= AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeComboCoins[readUpgrade.UpgradededLevels])
			{
				AlleTro.Bridge.logEventGoogleAnalytics("CoinsBalanceChange", "Upgrade_Combo-"+ AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeComboCoins[readUpgrade.UpgradededLevels], (Database.LoadCoins()-AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeComboCoins[readUpgrade.UpgradededLevels]).ToString());
				Database.SaveCoins(Database.LoadCoins() - AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeComboCoins[readUpgrade.UpgradededLevels]);
				readUpgrade.UpgradededLevels++;
				Database.SaveComboUpgradedLevels(e.FocusedPlayer,readUpgrade.UpgradededLevels);
			}
		}
	}
	
	/// <summary>
	/// Same steps as upgradeSpeedHandler, priced from upgradeHitCoins, logged as "Upgrade_Hit" and
	/// saved through SaveHitUpgradedLevels.
	/// </summary>
	private void upgradeHitHandler(object sender, UpgradeEventArgs e) //HIT
	{
		CoreConfig.UpgradePlayerConfig readUpgrade = CoreConfig.Instance.players[e.FocusedPlayer].hit.upgrade;

		if(readUpgrade.UpgradededLevels < readUpgrade.upgradeableLevels)
		{
			if(Database.LoadCoins() >= AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeHitCoins[readUpgrade.UpgradededLevels])
			{
				AlleTro.Bridge.logEventGoogleAnalytics("CoinsBalanceChange", "Upgrade_Hit-"+ AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeHitCoins[readUpgrade.UpgradededLevels], (Database.LoadCoins()-AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeHitCoins[readUpgrade.UpgradededLevels]).ToString());
				Database.SaveCoins(Database.LoadCoins() - AppEventHandlerData.Instance.PlayerProducts[e.FocusedPlayer].upgradeHitCoins[readUpgrade.UpgradededLevels]);
				readUpgrade.UpgradededLevels++;
				Database.SaveHitUpgradedLevels(e.FocusedPlayer,readUpgrade.UpgradededLevels);
			}
		}
	}

}
