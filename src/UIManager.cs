/*
 * Switches the UI panels in response to game events. Loading progress reaching 1 raises
 * LoadingEnded, which hides the loading panel, opens selection and lets the carousel show itself
 * on start. StartRace opens gameplay, RaceDead swaps gameplay for save-me, and DeadEnd shows the
 * score. Instance is set in Awake, and the panel fields must be assigned before events arrive.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	#region Public
	public GameObject panelLoading;
	public GameObject panelSelect;
	public GameObject panelOptions;
	public GameObject panelGameplay;
	public GameObject panelSaveMe;
	public GameObject panelScore;

	[HideInInspector]
	public bool SocialNetworkReward;
	#endregion

	#region Private
	static UIManager instance = null;
	float loading = 0f;
	#endregion

	#region Get/Set
	public static UIManager Instance
	{
		get{ return instance; }
	}

	public float Loading
	{
		get{ return loading; }
	}
	#endregion

	#region Unity Inheritance
	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		EventManager.Loading += loadingHandler;
		EventManager.LoadingEnded += loadingEndedHandler;
		EventManager.StartRace += startRaceHandler;
		EventManager.RaceDead += raceDeadHandler;
		EventManager.DeadEnd += deadEndHandler;
	}

	void OnDisable()
	{
		EventManager.Loading -= loadingHandler;
		EventManager.LoadingEnded -= loadingEndedHandler;
		EventManager.StartRace -= startRaceHandler;
		EventManager.RaceDead -= raceDeadHandler;
		EventManager.DeadEnd -= deadEndHandler;
	}
	#endregion

	#region Handlers
	void loadingHandler(object sender, LoadingEventArgs e)
	{
		loading = e.Progress;
		// Any progress of 1 or more, such as 1.0 after 0.97, raises LoadingEnded from inside this
		// handler.
		if (loading >= 1f) EventManager.OnLoadingEnded();
	}

	void loadingEndedHandler(object sender, System.EventArgs e)
	{
		panelLoading.SetActive(false);
		OpenPanelSelect();
		// The carousel controller must exist in the scene; it is called with a null sender and
		// null arguments.
		FindObjectOfType<CarouselPromotionsViewControllerUnityUI>().ShowIfMustShowOnStart(null, null);
	}

	void startRaceHandler(object sender, StartRaceEventArgs e)
	{
		OpenPanelGameplay();
	}

	void raceDeadHandler(object sender, RaceDeadEventArgs e)
	{
		panelGameplay.SetActive(false);
		panelSaveMe.SetActive(true);
	}

	void deadEndHandler(object sender, System.EventArgs e)
	{
		panelGameplay.SetActive(false);
		panelSaveMe.SetActive(false);
		panelScore.SetActive(true);
	}
	#endregion

	#region Public Methods
	public void OpenPanelSelect()
	{
		panelScore.SetActive(false);
		panelSelect.SetActive(true);
		// Needs SelectionManager.Instance, which is set in that manager's Awake.
		SelectionManager.Instance.ShowSelection();
	}

	public void ClosePanelSelect()
	{
		panelSelect.SetActive(false);
	}

	public void OpenPanelGameplay()
	{
		panelSaveMe.SetActive(false);
		panelGameplay.SetActive(true);
	}

	public void ClosePanelOptions()
	{
		panelOptions.SetActive(false);
	}

	public bool IsPanelSaveMe()
	{
		// activeSelf reads the panel's own flag, whether or not its parents are active.
		return panelSaveMe.activeSelf;
	}

	public bool IsPanelScore()
	{
		return panelScore.activeSelf;
	}
	#endregion
}
