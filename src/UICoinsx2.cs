/*
 * Button that doubles the coins: on iPhone and Android it shows the rewarded ad "double-coins",
 * and on other platforms it raises the double event directly. The button hides once coins are
 * doubled and comes back at race end. It also hides on enable when the no-ads flag is stored.
 */
using UnityEngine;

public class UICoinsx2 : MonoBehaviour {
	
	
	private void Awake()
	{
		// Subscribed in Awake, not OnEnable, so the button still hears race end while it is hidden
		// and can show itself again.
		EventManager.EndRace += endRaceHandler;
	}
	
	private void OnDestroy()
	{
		EventManager.EndRace -= endRaceHandler;
	}
	
	private void OnEnable()
	{
		// Only listens for doubling while the button is visible.
		EventManager.DoubleScoreCoins += doubleScoreCoinsHandler;
        
        if( Database.LoadNoAds() )
        {
            this.gameObject.SetActive(false);
        }
	}
	
	private void OnDisable()
	{
		EventManager.DoubleScoreCoins -= doubleScoreCoinsHandler;
	}
	
	private void OnClick()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			AdsManager.ShowIncentiviced("double-coins");	
		else
			EventManager.OnDoubleScoreCoins();
	}
	
	private void doubleScoreCoinsHandler(object sender, System.EventArgs e)	{
		this.gameObject.SetActive(false);
	}
	
	private void endRaceHandler(object sender, System.EventArgs e) {
		this.gameObject.SetActive(true);
	}
}
