using UnityEngine;

public class UIBuyLocked : MonoBehaviour 
{
	private UIButton btt;
    private int focusPlayer;

	void Awake () 
	{
        btt = GetComponent<UIButton>();         
        EventManager.FocusPlayer += focusPlayerHandler;
    }

    void OnDestroy ()
    {
        EventManager.FocusPlayer -= focusPlayerHandler;
    }

    private void focusPlayerHandler(object sender, FocusPlayerEventArgs e)
    {
        focusPlayer = e.FocusedPlayer;
    }

    private void OnClick()
	{
        if( !Database.LoadUnlockPlayer(focusPlayer) && !Database.LoadUnlockAll() )
        {		
            if( AppEventHandlerData.Instance.PlayerProducts[focusPlayer].prize == AppEventHandlerData.PrizeType.Euros )
            {
    #if (UNITY_IPHONE || UNITY_ANDROID  || UNITY_WINRT)
                Database.Buying  =   true;
                AlleTro.Bridge.buyProduct(AppEventHandlerData.Instance.PlayerProducts[focusPlayer].productId);
    #endif
            }
            else if( AppEventHandlerData.Instance.PlayerProducts[focusPlayer].prize == AppEventHandlerData.PrizeType.Coins )
            {
                EventManager.OnBuyPlayerWithCoins(focusPlayer);
            }
        }
    }
}
