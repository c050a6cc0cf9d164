/*
 * Continue button: on iPhone and Android it shows the rewarded ad "save-me"; elsewhere it raises
 * SaveMe and reopens the gameplay panel immediately.
 */
using UnityEngine;

public class UIContinueRace : MonoBehaviour {
	
	
	private void OnClick()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android )
        {
			AdsManager.ShowIncentiviced("save-me");
        }
        else
        {
            EventManager.OnSaveMe();
		    UIManager.Instance.OpenPanelGameplay();
        }
	}
}
