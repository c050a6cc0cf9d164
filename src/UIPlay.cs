/*
 * Drives the play/buy button on the player selection screen. Focus and unlock events store the
 * focused player index and refresh the button. The button shows a play label when that player, or
 * everything, is unlocked. Otherwise it shows the coin price and is grayed out when the saved
 * coins fall short. A click then starts play, sends a real-money purchase through the bridge, or
 * raises the event to buy with coins.
 */
using UnityEngine;

public class UIPlay : MonoBehaviour {

	public GameObject playLb;
	public GameObject buyLb;
	public GameObject buyIcon;
	
	private UIButton btt;
	/// <summary>
	/// Index into the player product list; it is reset to 0 on each enable and replaced by every
	/// focus event.
	/// </summary>
	private int focusPlayer;
	
	private void OnEnable(){
		btt = GetComponent<UIButton>();	
		EventManager.FocusPlayer += focusPlayerHandler;
		EventManager.UnlockPlayer += unlockPlayerHandler;
		EventManager.UnlockAll += unlockAllHandler;	
		focusPlayer = 0;
	}
	
	private void OnDisable(){
		EventManager.FocusPlayer -= focusPlayerHandler;
		EventManager.UnlockPlayer -= unlockPlayerHandler;
		EventManager.UnlockAll -= unlockAllHandler;
	}
	
	private void focusPlayerHandler(object sender, FocusPlayerEventArgs e){
		focusPlayer = e.FocusedPlayer;		
		updateInfo();
	}
	
	private void unlockPlayerHandler(object sender, UnlockPlayerEventArgs e){
		updateInfo();		
	}
	
	private void unlockAllHandler(object sender, System.EventArgs e){
		updateInfo();
	}
	
	private void OnClick(){
		// An unlocked player starts the game, and the selection panel is closed before the play
		// event is raised.
		if(Database.LoadUnlockPlayer(focusPlayer) || Database.LoadUnlockAll()){
			UIManager.Instance.ClosePanelSelect();
			EventManager.OnClickToPlay();
		} else if(AppEventHandlerData.Instance.PlayerProducts[focusPlayer].prize == AppEventHandlerData.PrizeType.Euros) {
			// The Buying flag is raised before the purchase request goes out to the bridge.
			Database.Buying = true;
			AlleTro.Bridge.buyProduct(AppEventHandlerData.Instance.PlayerProducts[focusPlayer].productId);	
		} else
		if(AppEventHandlerData.Instance.PlayerProducts[focusPlayer].prize == AppEventHandlerData.PrizeType.Coins){
			EventManager.OnBuyPlayerWithCoins(focusPlayer);
		}
	}
	
	private void updateInfo(){
		if(Database.LoadUnlockAll() || Database.LoadUnlockPlayer(focusPlayer)){
			playLb.SetActive(true);
			buyLb.SetActive(false);
			buyIcon.SetActive(false);
			btt.enabled = true;
			btt.defaultColor = Color.white;
			btt.hover = Color.white;
		} else {
			playLb.SetActive(false);
			buyLb.SetActive(true);
			buyIcon.SetActive(true);
			buyLb.GetComponent<UILabel>().text = AppEventHandlerData.Instance.PlayerProducts[focusPlayer].coins.ToString();
			// Example: 500 saved coins against a price of 300 leaves the button enabled and white,
			// while 200 against 300 disables and grays it.
			if(Database.LoadCoins() >= AppEventHandlerData.Instance.PlayerProducts[focusPlayer].coins){
				btt.enabled = true;
				btt.defaultColor = Color.white;
				btt.hover = Color.white;			
			} else {
				btt.enabled = false;
				btt.defaultColor = Color.gray;	
				btt.hover = Color.gray;			
			}
		}
	}
}
