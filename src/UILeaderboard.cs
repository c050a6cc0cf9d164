/*
 * Leaderboard button: shows the leaderboard when the player is signed in, otherwise asks whether
 * to sign in now.
 */
using UnityEngine;
using AlleTro;

public class UILeaderboard : MonoBehaviour
{
	void OnClick()
	{
		if(AppEventHandler.IsPlayerGameCenterAuthenticated())
		{
			Bridge.showLeaderboard (AppEventHandlerData.Instance.LeaderboardId);
		}
		else
		{
			Dialog dialog = Dialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboard. Do you want to login now?", "Yes", "No");
			// Each new dialog gets this handler; answering yes stores a flag and starts sign-in.
			dialog.OnComplete += this.onDialogComplete;
		}
	}
	private void onDialogComplete(bool result)
	{
		if(result)
		{
			Database.SaveShowingLeaderboard(true);
			Bridge.initGameCenterManager();
		}
	}
}
