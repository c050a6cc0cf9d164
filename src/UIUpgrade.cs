/*
 * Upgrade button: it stores the player index last sent by EventManager.FocusPlayer, 0 before any,
 * and on click raises the upgrade event matching upgradeType for that player. OnDestroy
 * unsubscribes, so a destroyed button no longer receives focus events.
 */
using UnityEngine;

public class UIUpgrade : MonoBehaviour
{
	public CoreConfig.UpgradeType upgradeType;

	private int focusPlayer;

	void Awake()
	{
		EventManager.FocusPlayer += focusPlayerHandler;
	}

	void OnDestroy()
	{
		EventManager.FocusPlayer -= focusPlayerHandler;
	}

	private void focusPlayerHandler(object sender, FocusPlayerEventArgs e)
	{
		focusPlayer = e.FocusedPlayer;
	}

	private void OnClick()
	{
		switch (upgradeType) {
		case CoreConfig.UpgradeType.Speed: EventManager.OnUpgradeSpeed(focusPlayer); break;
		case CoreConfig.UpgradeType.Turbo: EventManager.OnUpgradeTurbo(focusPlayer); break;
		case CoreConfig.UpgradeType.Combo: EventManager.OnUpgradeCombo(focusPlayer); break;
		case CoreConfig.UpgradeType.Hit: EventManager.OnUpgradeHit(focusPlayer); break;
		}
	}
}
