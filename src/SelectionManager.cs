/*
 * Tracks which player is focused on the selection screen. ShowSelection starts selecting and shows
 * only the focused player's model, and Left and Right keys move the focus within the player list.
 * ClickToPlay stops selecting and raises SelectToPlay with the chosen index and waitToPlay. Keys
 * are ignored whenever selection is not active.
 */
using UnityEngine;

public sealed class SelectionManager : MonoBehaviour
{
	#region Public
	public float waitToPlay = 1.5f;
	#endregion

	#region Private
	static SelectionManager instance = null;
	/// <summary>
	/// Not reset by ShowSelection, so the screen reopens on the last chosen player.
	/// </summary>
	int focusedPlayer = 0;
	bool selecting = false;
	#endregion

	public static SelectionManager Instance
	{
		get{ return instance; }
	}

	#region Unity Inheritance
	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		EventManager.SelectionInputKey += selectionInputKeyHandler;
		EventManager.ClickToPlay += clickToPlayHandler;
	}

	void OnDisable()
	{
		EventManager.SelectionInputKey -= selectionInputKeyHandler;
		EventManager.ClickToPlay -= clickToPlayHandler;
	}
	#endregion

	#region Handlers
	void selectionInputKeyHandler(object sender, SelectionInputKeyEventArgs e)
	{
		if (!selecting) return;
		int next = focusedPlayer;
		// Focus is clamped: Left at index 0 and Right at the last index change nothing, so no
		// focus event is raised.
		if (e.InputAction == InputAction.Left && next > 0) next--;
		else if (e.InputAction == InputAction.Right && next < CoreConfig.Instance.players.Count - 1) next++;
		if (next != focusedPlayer) {
			focusedPlayer = next;
			focus();
		}
	}

	void clickToPlayHandler(object sender, System.EventArgs e)
	{
		selecting = false;
		EventManager.OnSelectToPlay(focusedPlayer, waitToPlay);
	}
	#endregion

	#region Public Methods
	public void ShowSelection()
	{
		selecting = true;
		focus();
	}
	#endregion

	void focus()
	{
		for (int i = 0; i < CoreConfig.Instance.players.Count; i++) {
			CoreConfig.PlayerData data = CoreConfig.Instance.players[i];
			// Every model returns to its initial selection position, and only the focused one is
			// left active.
			data.playerSelection.transform.position = data.iniSelectionPosition;
			data.playerSelection.SetActive(i == focusedPlayer);
		}
		EventManager.OnFocusPlayer(focusedPlayer);
	}
}
