/*
 * Drives a three-panel cross-promotion carousel built with Unity UI on top of the base
 * controller's initialize-then-load hooks. Initialization picks a layout panel, clones its
 * template panel into left, centre and right copies and parks the layout off to the right. The
 * load callback stores the promotions, fills the panels and may arm a one-shot show on start,
 * counted in PlayerPrefs. ShowView and HideView slide the layout in and out through the
 * MoveRectTransform coroutine. While it is open, Update reads mouse input and moves the panels by
 * dragging, swipe snapping, easing back or timed auto-scroll. Panels that cross the outer bounds
 * wrap to the far end and shift panelIndex, which decides the promotion each panel shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using AlleTro;

public class CarouselPromotionsViewControllerUnityUI : CrossPromotionsViewController
{
    // CROSS PROMOTIONS INTERNAL

    public static string SHOW_ON_START_KEY = "SHOW_ON_START";
    /// <summary>
    /// Used both as the options key for the maximum number of shows and as the PlayerPrefs key for
    /// the count already shown.
    /// </summary>
    public static string SHOW_ON_START_TIMES_KEY = "SHOW_ON_START_TIMES";
    /// <summary>
    /// PlayerPrefs key holding the app version the stored show count belongs to; a different
    /// version restarts the count.
    /// </summary>
    public static string SHOW_ON_START_VERSION_KEY = "SHOWED_ON_START_VERSION";
    /// <summary>
    /// PlayerPrefs key holding GetPromotionsHashCode from the last count reset; a different hash
    /// also restarts the count.
    /// </summary>
    public static string SHOW_ON_START_PROMOTIONS_HASH_KEY = "SHOW_ON_START_PROMOTIONS_HASH_KEY";
    /// <summary>
    /// Static, so the delay given to ShowIfMustShowOnStart is still there when the load callback
    /// calls it again.
    /// </summary>
    public static float showOnStartDelay = 0f;
    /// <summary>
    /// Set by NotifyLoadedPromotions when checkShowOnStart passes and cleared by the first
    /// ShowIfMustShowOnStart that sees it; static, so every instance shares it.
    /// </summary>
    public static bool mustShowOnStart = false;
    /// <summary>
    /// A times value equal to this removes the cap on shows.
    /// </summary>
    public static int SHOW_ON_START_INFINITE_TIMES = -1;
    /// <summary>
    /// Counts NotifyInitialized calls across all instances; the show-on-start check runs only while
    /// it is exactly 1.
    /// </summary>
    public static int timesInitialized = 0;

    // VARS
    [Header("Generic vars")]
    [Space(2)]
    public GameObject showButton;
    /// <summary>
    /// One of these three becomes mainPanel in NotifyInitialized, chosen by orientation and screen
    /// width.
    /// </summary>
    public RectTransform mainPanelPortrait;
    public RectTransform mainPanelPortraitSmall;
    public RectTransform mainPanelLandscape;

    [Header("Main panel vars")]
    [Space(2)]
    public float mainPanelShowTime;
    /// <summary>
    /// The show and hide durations and curves are handed to MoveRectTransform by ShowView and
    /// HideView.
    /// </summary>
    public AnimationCurve mainPanelShowCurve;
    public float mainPanelHideTime;
    public AnimationCurve mainPanelHideCurve;

    [Header("Input vars")]
    [Space(2)]
    public float minDragableScreenHeight;
    /// <summary>
    /// Horizontal pixels the pointer must move from the press point before the offset is recorded,
    /// so smaller moves leave the panels still; minDragableScreenHeight is the fraction of screen
    /// height a press must reach to start a drag.
    /// </summary>
    public float minMoveToDrag;
    public float minMoveToDragFlag;
    /// <summary>
    /// A release counts as a swipe only if the drag lasted less than this many seconds and its
    /// speed, recorded x offset over drag time, exceeds minSpeedToSwipe.
    /// </summary>
    public float maxTimeToSwipe;
    public float minSpeedToSwipe;
    /// <summary>
    /// The easing Lerp factor is Time.deltaTime times this, so each frame covers that fraction of
    /// the remaining gap.
    /// </summary>
    public float panningSpeedMultiplier;

    [Header("Animation vars")]
    [Space(2)]
    public AnimationCurve animateCarouselCurve;
    /// <summary>
    /// Idle seconds before auto-scroll starts; each step then lasts animationTimeStep, with
    /// timeBetweenAnimations between steps.
    /// </summary>
    public float timeToAnimate;
    public float animationTimeStep;
    public float timeBetweenAnimations;

    private RectTransform mainPanel;
    private CarouselPagerControllerUnityUI pagerController;
    private RectTransform initPromotionalPanel;
    private List<CarouselPromotion> promotions;
    /// <summary>
    /// Starts true so ShowView and HideView are ignored until NotifyInitialized finishes; also true
    /// while a slide coroutine runs.
    /// </summary>
    private bool inMainPanelTransition = true;
    /// <summary>
    /// Set when a show slide completes and not cleared on hide, so later ShowView calls need the
    /// panel inactive.
    /// </summary>
    private bool hasBeenShowed;
    /// <summary>
    /// Set when ShowIfMustShowOnStart is called before promotions arrive, so the load callback
    /// repeats that call.
    /// </summary>
    private bool showOnLoadIfMustShowOnStart;
    /// <summary>
    /// Callbacks stored by ShowIfMustShowOnStart; the shown callback reports whether the start show
    /// happens.
    /// </summary>
    private NotifyCarouselShownOnStart notifyShownOnStart;
    private NotifyCarouselClosed notifyClosed;

    /// <summary>
    /// hidePosition is one mainPanel width to the right of showPosition, which is zero.
    /// </summary>
    private Vector2 hidePosition;
    private Vector2 showPosition;

    private bool touching;
    private bool initDragging;
    private bool dragging;

    /// <summary>
    /// Pointer state from UpdateInputData: lastDeltaInputPosition holds the last offset from the
    /// press point whose x passed minMoveToDrag, and draggingTime the seconds held.
    /// </summary>
    private Vector2 auxDeltaInput;
    private Vector2 initInputPosition;
    private Vector2 lastDeltaInputPosition;
    private float draggingTime;

    /// <summary>
    /// Set on a swipe release by the finger's direction (left for a rightward move) and consumed by
    /// UpdateSwappingPositions in that same frame.
    /// </summary>
    private bool swappingLeft;
    private bool swappingRight;

    /// <summary>
    /// True while a promotion game is open; it stops easing and auto-scroll.
    /// </summary>
    private bool animationPause;
    /// <summary>
    /// Idle countdown to auto-scroll, step countdown (zero between steps) and pause countdown
    /// between steps; afterAnimatePanelPositions holds each step's end positions.
    /// </summary>
    private float initAnimationTimer;
    private float moveAnimationTimer;
    private float betweenAnimationStepsTimer;
    private Dictionary<RectTransform, Vector2> afterAnimatePanelPositions;

    // PANELS VARS
    private float maxPanelPosition;
    /// <summary>
    /// A panel whose anchored x passes either bound wraps to the other end; InstantiatePanels
    /// derives both values.
    /// </summary>
    private float minPanelPosition;
    /// <summary>
    /// Spacing between neighbouring panels, used for every wrap and every auto-scroll step.
    /// </summary>
    private float panelsDistance;
    private float panelOffset;
    /// <summary>
    /// Float copy of panelIndex from the last content refresh; Update compares the two to detect a
    /// wrap.
    /// </summary>
    private float lastPanelIndex;
    /// <summary>
    /// Promotion index shown by the leftmost panel; the centre panel shows the next index and the
    /// right one the one after, modulo the promotion count.
    /// </summary>
    private int panelIndex;
    /// <summary>
    /// The three panel rects and their starting positions, index-matched; panelsList is re-sorted
    /// by x in several places, panelsInitPositions never.
    /// </summary>
    private List<RectTransform> panelsList;
    private List<Vector2> panelsInitPositions;
    /// <summary>
    /// Per panel, the drag baseline, the easing target or the auto-scroll step start, depending on
    /// which mode is running.
    /// </summary>
    private Dictionary<RectTransform, Vector2> beforeMovePanelPositions;

    // PANNING
    private bool initPanning;

    // PUBLIC VARS

    public bool isDragging
    {
        get
        {
            // Needs a drag in progress whose recorded offset passed minMoveToDrag;
            // lastDeltaInputPosition stays zero until then.
            return dragging && Mathf.Abs(lastDeltaInputPosition.x) > minMoveToDrag;
        }
    }

    #region VIEW CONTROLLER EVENTS

    /// <summary>
    /// Chooses landscape when width exceeds height, otherwise portrait for widths of 750 pixels or
    /// more and the small portrait panel below that; e.g. 720x1280 gets the small portrait panel.
    /// </summary>
    protected override void NotifyInitialized()
    {
        // INITIALIZATING MAIN PANEL

        if (Screen.width > Screen.height)
        {
            mainPanel = mainPanelLandscape;
        }
        else
        {
            if (Screen.width >= 750)
            {
                mainPanel = mainPanelPortrait;
            }
            else
            {
                mainPanel = mainPanelPortraitSmall;
            }
        }
        mainPanel.gameObject.SetActive(true);

        // INITIALIZATING SWIPE PANELS
        initPromotionalPanel = mainPanel.transform.FindChild("CarouselPromotionsPanels").FindChild("Panel").GetComponent<RectTransform>();
        // Finds the template panel and pager under the chosen panel by child name and by
        // component.
        pagerController = mainPanel.GetComponentInChildren<CarouselPagerControllerUnityUI>();
        // The show button stays hidden until a valid promotion set loads.
        ShowButton(false);

        // INSTANTIATING SWIPE PANELS

        InstantiatePanels();

        // INITIALIZATING POSITIONS

        showPosition = Vector2.zero;
        hidePosition = Vector2.right * mainPanel.rect.width;

        // The panel stays active but off to the right until ShowView slides it in.
        mainPanel.anchoredPosition = hidePosition;

        inMainPanelTransition = false;

        initDragging = false;
        dragging = false;
        touching = false;

        // Counted after setup; Start runs this before requesting promotions, so the first
        // instance's load callback sees 1.
        timesInitialized++;
    }

    protected override void NotifyLoadedPromotions(Promotions loadedPromotion)
    {
        // A null or invalid set tells any waiting caller that the carousel will not show on start.
        if (loadedPromotion != null && loadedPromotion.IsValidPromotion<CarouselPromotion>())
        {
            // GUARDING PROMOTIONS
            promotions = loadedPromotion.GetPromotionList<CarouselPromotion>();

            // Shuffled, then sorted by order, so order decides the sequence while ties come out in
            // no fixed order.
            SortPromotions();

            // UPDATING PAGER
            pagerController.Initialize(promotions.Count);

            // ENABLING SHOW BUTTON
            ShowButton(true);

            // UPDATE PROMOTIONS
            panelIndex = promotions.Count - 1;
            // panelIndex of Count-1 puts promotion 0 in the centre panel; e.g. with 3 promotions
            // the panels show 2, 0, 1.
            UpdatePromotionsData();

            // ONLY ONE PROMO? DISABLE DESIGN
            if (promotions.Count == 1)
            {
                // With one promotion the pager is hidden, and Update skips all movement.
                pagerController.gameObject.SetActive(false);
            }

            // SHOW ON START?
            if (timesInitialized == 1)
            {
                // Only for the first initialization in the process; later instances never set
                // mustShowOnStart.
                if (checkShowOnStart(loadedPromotion))
                {
                    mustShowOnStart = true;
                    // A caller that asked before promotions arrived gets the show now, with its
                    // stored callbacks and delay.
                    if (showOnLoadIfMustShowOnStart)
                    {
                        ShowIfMustShowOnStart(notifyShownOnStart, notifyClosed, showOnStartDelay);
                    }
                }
                else
                {
                    // Answer a waiting caller with false and drop the callback so it is not
                    // answered twice.
                    if (notifyShownOnStart != null)
                        notifyShownOnStart(false);
                    notifyShownOnStart = null;
                }
            }
        }
        else
        {
            if (notifyShownOnStart != null)
                notifyShownOnStart(false);
            notifyShownOnStart = null;
        }
    }

    /// <summary>
    /// Returns true and bumps the stored count when the options carry SHOW_ON_START_KEY and the
    /// count for this app version and promotion set is below the cap. E.g. with times 2: the first
    /// launch turns 0 into 1 and shows, the second turns 1 into 2 and shows, the third fails 2 &lt;
    /// 2; a new version or changed bundle list resets the count to 0.
    /// </summary>
    private bool checkShowOnStart(Promotions loadedPromotion)
    {
        Dictionary<string, string> optionsDictionary = loadedPromotion.GetOptionsDictionary();
        // Without a times option the number of shows is unlimited.
        int times = SHOW_ON_START_INFINITE_TIMES;
        int promotionsHash = GetPromotionsHashCode();

        if (optionsDictionary.ContainsKey(SHOW_ON_START_KEY))
        {
            if (optionsDictionary.ContainsKey(SHOW_ON_START_TIMES_KEY))
            {
                // An unparsable value leaves times at 0, which allows no shows.
                int.TryParse(optionsDictionary[SHOW_ON_START_TIMES_KEY], out times);
            }

            // INIT VERSION KEYS ON FIRST USE
            if (!PlayerPrefs.HasKey(SHOW_ON_START_VERSION_KEY) ||
                 (PlayerPrefs.HasKey(SHOW_ON_START_VERSION_KEY) && !(PlayerPrefs.GetString(SHOW_ON_START_VERSION_KEY).Equals(Application.version))) ||
                 (!PlayerPrefs.HasKey(SHOW_ON_START_PROMOTIONS_HASH_KEY) || (PlayerPrefs.HasKey(SHOW_ON_START_PROMOTIONS_HASH_KEY) && (PlayerPrefs.GetInt(SHOW_ON_START_PROMOTIONS_HASH_KEY) != promotionsHash))))
            {
                // Restart the count when the stored version or hash is missing or differs from the
                // current one.
                PlayerPrefs.SetString(SHOW_ON_START_VERSION_KEY, Application.version);
                PlayerPrefs.SetInt(SHOW_ON_START_TIMES_KEY, 0);
                PlayerPrefs.SetInt(SHOW_ON_START_PROMOTIONS_HASH_KEY, promotionsHash);
            }
            // The version key exists by this point, so this reads the stored count.
            int shownTimes = PlayerPrefs.HasKey(SHOW_ON_START_VERSION_KEY) ? PlayerPrefs.GetInt(SHOW_ON_START_TIMES_KEY) : 0;

            // INCREASE TIMES
            if (PlayerPrefs.HasKey(SHOW_ON_START_TIMES_KEY))
            {
                if (times == SHOW_ON_START_INFINITE_TIMES || shownTimes < times)
                {
                    PlayerPrefs.SetInt(SHOW_ON_START_TIMES_KEY, shownTimes + 1);

                    return true;
                }
            }

            return false;
        }

        return false;
    }

    // TIME UPDATE
    void Update()
    {
        // Input and panel movement run only while the carousel is open, not sliding and holding
        // more than one promotion.
        if (!inMainPanelTransition &&
             mainPanel.gameObject.activeSelf &&
             hasBeenShowed &&
             promotions.Count > 1)
        {
            UpdateInputData();
            UpdatePanelsMovement();

            // A wrap changed panelIndex, so refill the panels and move the pager to the new
            // centre.
            if (lastPanelIndex != panelIndex)
            {
                // UPDATE ORDER
                lastPanelIndex = panelIndex;

                // UPDATE PANELS DATA
                UpdatePromotionsData();
                UpdatePager();
            }
        }               
    }

    #endregion

    #region EXTERNAL EVENTS

    // SHOW SPECIFICATIONS

    public void ShowView(bool showingOnStart = false)
    {
        // Ignored during a slide and while already shown; the first call passes because
        // hasBeenShowed is still false although the panel is active.
        if (inMainPanelTransition == false)
        {
            if (mainPanel.gameObject.activeSelf == false || hasBeenShowed == false)
            {
                inMainPanelTransition = true;
                mainPanel.gameObject.SetActive(true);
                // ResetInitialVars reads promotions, so this expects them to be loaded.
                ResetInitialVars();

                StartCoroutine(MoveRectTransform(mainPanel, hidePosition, showPosition, mainPanelShowTime, mainPanelShowCurve, NotifyEndShow));
                CrossPromotionsExternal.OpenCarousel(showingOnStart);
            }
        }
    }

    public delegate void NotifyCarouselShownOnStart(bool shown);
    public delegate void NotifyCarouselClosed();

    /// <summary>
    /// Called to request the start show, and again by NotifyLoadedPromotions when the request came
    /// early. If the load already armed mustShowOnStart, it is consumed and the carousel shows
    /// after the delay unless already open; if promotions are still null the request waits for the
    /// load; otherwise the caller is told false at once.
    /// </summary>
    public void ShowIfMustShowOnStart(NotifyCarouselShownOnStart carouselShownEvent, NotifyCarouselClosed carouselClosedEvent, float delay=4.5f)
    {
        notifyShownOnStart = carouselShownEvent;
        notifyClosed = carouselClosedEvent;
        showOnStartDelay = delay;

        if (mustShowOnStart)
        {
            // Consumed here so the start show happens once per process.
            mustShowOnStart = false;
            showOnLoadIfMustShowOnStart = false;

            if (mainPanel.gameObject.activeSelf == false || hasBeenShowed == false)
            {
                StartCoroutine(ShowDelayed(showOnStartDelay));
            }
            else
            {
                // Already open: report false and drop the close callback.
                if (notifyShownOnStart != null)
                    notifyShownOnStart(false);

                notifyClosed = null;
            }
        }
        else
        {
            if (promotions == null)
            {
                // Promotions are not loaded yet; NotifyLoadedPromotions calls back here if it arms
                // the show.
                showOnLoadIfMustShowOnStart = true;
            }
            else
            {
                if (notifyShownOnStart != null)
                    notifyShownOnStart(false);

                notifyClosed = null;
            }
        }
    }

    IEnumerator ShowDelayed(float time)
    {
        yield return new WaitForSeconds(time);

        // Reports true before ShowView runs, and ShowView can still ignore the call during a
        // slide.
        if (notifyShownOnStart != null)
            notifyShownOnStart(true);

        ShowView();
    }

    public bool IsActive()
    {
        // Open means the panel exists, is active and has finished at least one show slide.
        return (mainPanel != null && mainPanel.gameObject.activeSelf && hasBeenShowed);
    }

    // HIDE SPECIFICATIONS

    public void HideView()
    {
        if (inMainPanelTransition == false)
        {
            // Hides only an active panel; the close callback fires when the slide starts, not when
            // it ends, and is kept for later hides.
            if (mainPanel.gameObject.activeSelf == true)
            {
                inMainPanelTransition = true;

                StartCoroutine(MoveRectTransform(mainPanel, showPosition, hidePosition, mainPanelHideTime, mainPanelHideCurve, NotifyEndHide));
                CrossPromotionsExternal.CloseCarousel();

                if (notifyClosed != null)
                    notifyClosed();
            }
        }
    }

    /// <summary>
    /// The show slide's end unlocks input and marks the carousel shown; the hide slide's end
    /// deactivates the panel.
    /// </summary>
    public void NotifyEndShow()
    {
        inMainPanelTransition = false;
        hasBeenShowed = true;
    }

    public void NotifyEndHide()
    {
        inMainPanelTransition = false;
        mainPanel.gameObject.SetActive(false);
    }

    // MOVE MAIN PANEL

    public delegate void NotifyEndMovementCallback();

    /// <summary>
    /// Counts timer down from time and samples curve at progress 1 - timer/time; e.g. time 0.5 and
    /// 0.1 s in gives 0.2. The timer is clamped to 0 so the last frame samples 1, and a time of 0
    /// or less skips the loop and calls back at once.
    /// </summary>
    public IEnumerator MoveRectTransform(RectTransform panel, Vector2 positionFrom, Vector2 positionTo, float time, AnimationCurve curve, NotifyEndMovementCallback callback)
    {
        float timer = time;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer < 0) timer = 0;

            panel.anchoredPosition = Vector2.Lerp(positionFrom, positionTo, curve.Evaluate(1 - (timer / time)));

            yield return null;
        }

        callback();
    }

    // SHOW ADD SPECIFICATIONS

    public void ShowPromotionGame(string title, int order, string url)
    {
        // Auto-scroll and easing stop until CrossPromotionsExternal calls OnShowingGameClosed.
        animationPause = true;

        CrossPromotionsExternal.OpenCarouselPromotionGame(title, order, url, OnShowingGameClosed);
    }

    public void OnShowingGameClosed()
    {
        animationPause = false;
    }

    #endregion

    #region INTERNAL CONTROLLER METHODS

    /// <summary>
    /// showButton is optional; a null one is skipped.
    /// </summary>
    private void ShowButton(bool show)
    {
        if (showButton != null)
        {
            showButton.SetActive(show);
        }
    }

    #endregion

    #region PANELS ANIMATION METHODS

    /// <summary>
    /// Clones the template into a left and a right copy under the same parent and records all three
    /// start positions. Bounds come from the template width and right offset: width 600 and
    /// offsetMax.x 40 give maxPanelPosition 620 and minPanelPosition -580. The clones sit exactly
    /// on the bounds, so the strict bound tests do not fire at rest. panelsDistance is the template
    /// x minus the left clone x, 580 if the template sits at 0.
    /// </summary>
    private void InstantiatePanels()
    {
        // INIT ELEMENTS
        panelsList = new List<RectTransform>();
        panelsInitPositions = new List<Vector2>();
        beforeMovePanelPositions = new Dictionary<RectTransform, Vector2>();
        afterAnimatePanelPositions = new Dictionary<RectTransform, Vector2>();

        // INIT VARS
        panelOffset = initPromotionalPanel.offsetMax.x;
        maxPanelPosition = initPromotionalPanel.rect.size.x + (panelOffset) / 2;
        minPanelPosition = -(initPromotionalPanel.rect.size.x - panelOffset / 2);

        // INSTANTIATE PANELS

        // === LEFTER ===
        RectTransform leftPanel = Instantiate(initPromotionalPanel);
        leftPanel.name = initPromotionalPanel.name;
        leftPanel.SetParent(initPromotionalPanel.parent);
        leftPanel.localScale = Vector3.one;
        leftPanel.sizeDelta = initPromotionalPanel.sizeDelta;
        leftPanel.anchoredPosition = Vector2.right * minPanelPosition;

        // === RIGHTER ===
        RectTransform rightPanel = Instantiate(initPromotionalPanel);
        rightPanel.name = initPromotionalPanel.name;
        rightPanel.SetParent(initPromotionalPanel.parent);
        rightPanel.localScale = Vector3.one;
        rightPanel.sizeDelta = initPromotionalPanel.sizeDelta;
        rightPanel.anchoredPosition = Vector2.right * maxPanelPosition;

        // SET ELEMENTS       

        // ADD PANELS IN PANELS LIST
        panelsList.Add(leftPanel);
        // Listed left, centre, right, matching panelsInitPositions by index.
        panelsList.Add(initPromotionalPanel);
        panelsList.Add(rightPanel);

        // ADD INIT POSITIONS
        panelsInitPositions.Add(leftPanel.anchoredPosition);
        panelsInitPositions.Add(initPromotionalPanel.anchoredPosition);
        panelsInitPositions.Add(rightPanel.anchoredPosition);

        // ADD BEFORE MOVE POSITIONS
        beforeMovePanelPositions.Add(leftPanel, Vector2.zero);
        // Placeholder baselines; ResetInitialVars overwrites them before the first show.
        beforeMovePanelPositions.Add(initPromotionalPanel, Vector2.zero);
        beforeMovePanelPositions.Add(rightPanel, Vector2.zero);

        // INIT LOOK VARS
        panelsDistance = (panelsList[1].anchoredPosition.x - panelsList[0].anchoredPosition.x);
    }

    /// <summary>
    /// Restores the opening state for each show: promotion 0 centred, pager on page 0, panels on
    /// their start positions, idle countdown full.
    /// </summary>
    private void ResetInitialVars() {

        panelIndex = promotions.Count - 1;
        lastPanelIndex = panelIndex;

        dragging = false;
        initDragging = false;

        initAnimationTimer = timeToAnimate;
        initPanning = false;

        // Pairs each list entry with the start position at the same index and makes that its
        // baseline.
        for (int i = 0; i < panelsList.Count; i++)
        {
            panelsList[i].anchoredPosition = panelsInitPositions[i];
            beforeMovePanelPositions[panelsList[i]] = panelsList[i].anchoredPosition;
        }
        pagerController.SetSelectedPage(0);

        UpdatePromotionsData();
    }

    private void UpdateInputData() {
        if (Input.GetMouseButtonDown(0))
        {
            touching = true;
            // Presses below the minDragableScreenHeight fraction of screen height, measured from
            // the bottom, set touching but start no drag.
            if (Input.mousePosition.y / Screen.height >= minDragableScreenHeight)
            {
                initInputPosition = Input.mousePosition;
                lastDeltaInputPosition = Vector2.zero;
                initDragging = true;
                dragging = true;

                draggingTime = 0;
            }
        }
        else if (Input.GetMouseButton(0) && dragging)
        {
            touching = true;
            draggingTime += Time.deltaTime;

            // initDragging lasts only the press frame, so OnDragReset runs once per drag.
            initDragging = false;
            auxDeltaInput = (Vector2)Input.mousePosition - initInputPosition;

            if (Mathf.Abs(auxDeltaInput.x) > minMoveToDrag)
            {
                lastDeltaInputPosition = auxDeltaInput;
            }
        }else
        if (Input.GetMouseButtonUp(0))
        {
            // A swipe needs a nonzero recorded offset, a drag shorter than maxTimeToSwipe and a
            // speed above minSpeedToSwipe; e.g. 300 px in 0.2 s is 1500 px/s. A rightward move
            // sets swappingLeft.
            if (dragging)
            {
                // TEST SWIPE
                if (draggingTime > 0 &&
                    Mathf.Abs(lastDeltaInputPosition.x) > 0 &&
                    maxTimeToSwipe > draggingTime &&
                    Mathf.Abs(lastDeltaInputPosition.x / draggingTime) > minSpeedToSwipe) 
                {
                    if (lastDeltaInputPosition.x > 0) {
                        swappingLeft = true;
                    } else {
                        swappingRight = true;
                    }
                }
            }

            touching = false;
            initDragging = false;
            dragging = false;          
        } else {
            // No button activity clears every flag, including swipe flags left from the previous
            // release frame; a hold that never began a drag also lands here.
            touching = false;
            initDragging = false;
            dragging = false;
            swappingLeft = false;
            swappingRight = false;
        }
    }

    /// <summary>
    /// Sorts panels left to right and fills each from promotion panelIndex + i, wrapped by Mod.
    /// </summary>
    private void UpdatePromotionsData()
    {
        // ASC SORT BY LEFT POSITIONT
        panelsList.Sort(ComparePanelsOrder);

        CarouselPanelViewUnityUI view;
        int dataIndex = 0;
        for (int i = 0; i < panelsList.Count; i++)
        {
            dataIndex = Mod(panelIndex + i, promotions.Count);

            // ASSIGNING VALUES
            view = panelsList[i].GetComponent<CarouselPanelViewUnityUI>();
            view.icon.texture = promotions[dataIndex].icon;
            view.image.texture = promotions[dataIndex].image;
            view.order = promotions[dataIndex].order;
            view.url = promotions[dataIndex].url;
            view.title = promotions[dataIndex].title;
        }
    }

    private void UpdatePager()
    {
        // The pager tracks the centre panel, panelIndex + 1; e.g. panelIndex 2 of 3 promotions
        // selects page 0.
        pagerController.SetSelectedPage(Mod(panelIndex + 1, promotions.Count));
    }

    /// <summary>
    /// The press frame snapshots positions, a held drag follows the pointer, and with no touch and
    /// no open game the panels ease to their targets until the idle countdown ends, after which
    /// auto-scroll takes over.
    /// </summary>
    private void UpdatePanelsMovement()
    {
        // RESET
        if (initDragging)
        {
            OnDragReset();
            // PRIMARY DRAGING
        } else if (dragging)
        {
            UpdateDraggingPanelPositions();
            // OTHER METHODS OF MOVEMENT CARE
        } else if (!touching && !animationPause) {
            if (!CheckTimeToAnimateTimer())
            {
                UpdateSwappingPositions();
                UpdatePanningPanelPositions();
            }
            else
            {
                UpdateAnimatingPanelPositions();
            }
        }
    }

    /// <summary>
    /// Uses current positions as the drag baseline and restarts the idle countdown, so auto-scroll
    /// waits timeToAnimate plus timeBetweenAnimations after each touch.
    /// </summary>
    private void OnDragReset()
    {
        foreach (RectTransform rect in panelsList)
        {
            beforeMovePanelPositions[rect] = rect.anchoredPosition;
        }

        // ANIMATION VARS RESET
        initAnimationTimer = timeToAnimate;
        moveAnimationTimer = 0;
        betweenAnimationStepsTimer = timeBetweenAnimations;

        // RESET PANNING
        initPanning = false;
    }

    private void UpdateDraggingPanelPositions() {

        foreach (RectTransform rect in panelsList)
        {
            // Each panel sits at its baseline plus the recorded x offset.
            rect.anchoredPosition = beforeMovePanelPositions[rect] + Vector2.right * lastDeltaInputPosition.x;
        }

        foreach (RectTransform rect in panelsList)
        {
            if (rect.anchoredPosition.x < minPanelPosition)
            {
                // A panel past the left bound wraps only once the last list entry is the centred
                // one; it moves one spacing right of the rightmost panel, its baseline is shifted
                // so baseline plus offset still equals its new spot, and panelIndex advances.
                if (panelsList[panelsList.Count - 1] == GetCenteredPanel())
                {
                    rect.anchoredPosition = GetRighterPanel().anchoredPosition + Vector2.right * panelsDistance;
                    beforeMovePanelPositions[rect] = rect.anchoredPosition - Vector2.right * lastDeltaInputPosition.x;

                    panelIndex = Mod(panelIndex + 1, promotions.Count);
                }
            }
            else if (rect.anchoredPosition.x > maxPanelPosition)
            {
                // Mirror case: move one spacing left of the leftmost panel and step panelIndex
                // back.
                if (panelsList[0] == GetCenteredPanel())
                {
                    rect.anchoredPosition = GetLefterPanel().anchoredPosition - Vector2.right * panelsDistance;
                    beforeMovePanelPositions[rect] = rect.anchoredPosition - Vector2.right * lastDeltaInputPosition.x;

                    panelIndex = Mod(panelIndex - 1, promotions.Count);
                }
            }
        }
    }

    /// <summary>
    /// Runs each idle frame to set easing targets as start positions plus swapDistance. A swipe
    /// whose drag covered less than half a spacing shifts the targets a full spacing its way; a
    /// longer one has already wrapped during the drag, so the plain start positions finish it. E.g.
    /// spacing 580 and a 200 px rightward swipe put targets 580 to the right.
    /// </summary>
    private void UpdateSwappingPositions() {
        float swapDistance = 0;
        if (swappingLeft)
        {
            // INIT ANIMATIONS and RESET
            swappingLeft = false;
            if (Mathf.Abs(lastDeltaInputPosition.x) < (panelsDistance / 2))
            {
                swapDistance += panelsDistance;
            }

        }
        else if (swappingRight)
        {
            // INIT ANIMATIONS and RESET
            swappingRight = false;
            if (Mathf.Abs(lastDeltaInputPosition.x) < (panelsDistance / 2))
            {
                swapDistance -= panelsDistance;
            }
        }

        // Targets are set once per release, or again on a swipe; initPanning is cleared by a new
        // press or a show.
        if (swapDistance != 0 || ((swapDistance == 0) && !initPanning))
        {
            initPanning = true;

            // INIT ANIMATIONS and RESET
            for (int i = 0; i < panelsList.Count; i++)
            {
                beforeMovePanelPositions[panelsList[i]] = panelsInitPositions[i] + Vector2.right * (swapDistance);
            }
        }
    }

    private void UpdatePanningPanelPositions()
    {
        // ASC SORT BY LEFT POSITIONT
        panelsList.Sort(ComparePanelsOrder);

        // MOVE IN BACH POSITION
        for (int i = 0; i < panelsList.Count; i++)
        {
            panelsList[i].anchoredPosition = Vector2.Lerp(panelsList[i].anchoredPosition, beforeMovePanelPositions[panelsList[i]], Time.deltaTime * panningSpeedMultiplier);
        }

        // REORDER IF NECCESSARY
        panelsList.Sort(ComparePanelsOrder);

        foreach (RectTransform rect in panelsList)
        {
            if (rect.anchoredPosition.x < minPanelPosition)
            {
                if (panelsList[panelsList.Count - 1] == GetCenteredPanel())
                {
                    // A wrapped panel takes its target and position one spacing beyond the far-end
                    // panel, so spacing survives the wrap.
                    beforeMovePanelPositions[rect] = beforeMovePanelPositions[GetRighterPanel()] + Vector2.right * panelsDistance;
                    rect.anchoredPosition = GetRighterPanel().anchoredPosition + Vector2.right * panelsDistance;

                    panelIndex = Mod(panelIndex + 1, promotions.Count);
                }
            }
            else if (rect.anchoredPosition.x > maxPanelPosition)
            {
                if (panelsList[0] == GetCenteredPanel())
                {
                    beforeMovePanelPositions[rect] = beforeMovePanelPositions[GetLefterPanel()] - Vector2.right * panelsDistance;
                    rect.anchoredPosition = GetLefterPanel().anchoredPosition - Vector2.right * panelsDistance;

                    panelIndex = Mod(panelIndex - 1, promotions.Count);
                }
            }
        }
    }

    /// <summary>
    /// Counts the idle countdown down each idle frame; once it reaches zero this stays true until a
    /// press or show resets it.
    /// </summary>
    private bool CheckTimeToAnimateTimer()
    {
        initAnimationTimer -= Time.deltaTime;
        if (initAnimationTimer <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Alternates between waiting betweenAnimationStepsTimer and a step of animationTimeStep that
    /// moves every panel one spacing left, so each step brings the next promotion to the centre.
    /// E.g. step 0.5 s and 0.2 s in gives progress 1 - 0.3/0.5 = 0.4 on the curve.
    /// </summary>
    private void UpdateAnimatingPanelPositions() {
        if (moveAnimationTimer == 0)
        {
            if (betweenAnimationStepsTimer <= 0)
            {
                // CALCULATE NEXT MOVE ANIMATION
                moveAnimationTimer = animationTimeStep;

                foreach (RectTransform rect in panelsList)
                {
                    beforeMovePanelPositions[rect] = rect.anchoredPosition;
                    afterAnimatePanelPositions[rect] = rect.anchoredPosition - Vector2.right * panelsDistance;
                }
            }
            else
            {
                betweenAnimationStepsTimer -= Time.deltaTime;
            }
        }
        else
        {
            moveAnimationTimer -= Time.deltaTime;
            if (moveAnimationTimer <= 0)
            {
                // Zeroed before the move below, so the final frame samples the curve at 1 and the
                // wait restarts.
                moveAnimationTimer = 0;
                betweenAnimationStepsTimer = timeBetweenAnimations;
            }

            // MOVE PANELS
            foreach (RectTransform rect in panelsList)
            {
                rect.anchoredPosition = Vector2.Lerp(beforeMovePanelPositions[rect], afterAnimatePanelPositions[rect], animateCarouselCurve.Evaluate(1 - (moveAnimationTimer / animationTimeStep)));
            }

            // RESET POSITIONS IF NEEDED
            panelsList.Sort(ComparePanelsOrder);
            foreach (RectTransform rect in panelsList)
            {
                if (rect.anchoredPosition.x < minPanelPosition)
                {
                    // Wrapping shifts start, end and current positions together from the far-end
                    // panel, keeping the step on course.
                    if (panelsList[panelsList.Count - 1] == GetCenteredPanel())
                    {
                        beforeMovePanelPositions[rect] = beforeMovePanelPositions[GetRighterPanel()] + Vector2.right * panelsDistance;
                        afterAnimatePanelPositions[rect] = afterAnimatePanelPositions[GetRighterPanel()] + Vector2.right * panelsDistance;
                        rect.anchoredPosition = GetRighterPanel().anchoredPosition + Vector2.right * panelsDistance;

                        panelIndex = Mod(panelIndex + 1, promotions.Count);
                    }
                }
                else if (rect.anchoredPosition.x > maxPanelPosition)
                {
                    if (panelsList[0] == GetCenteredPanel())
                    {
                        beforeMovePanelPositions[rect] = beforeMovePanelPositions[GetLefterPanel()] - Vector2.right * panelsDistance;
                        afterAnimatePanelPositions[rect] = afterAnimatePanelPositions[GetLefterPanel()] - Vector2.right * panelsDistance;
                        rect.anchoredPosition = GetLefterPanel().anchoredPosition - Vector2.right * panelsDistance;

                        panelIndex = Mod(panelIndex - 1, promotions.Count);
                    }
                }
            }
        }
    }

    // METHODS

    private RectTransform GetCenteredPanel()
    {
        // Picks the panel with the smallest absolute local x. Half of panelOffset is added to each
        // candidate but not to the stored best, so with a positive offset a later panel must be
        // closer by more than that margin to replace an earlier one.
        float centerDist = float.MaxValue;
        RectTransform centerRect = null;

        // GET CENTERED PANEL
        foreach (RectTransform rect in panelsList)
        {
            if (Mathf.Abs(rect.localPosition.x) + panelOffset / 2 < centerDist)
            {
                centerRect = rect;
                centerDist = Mathf.Abs(rect.localPosition.x);
            }
        }

        return centerRect;
    }

    private RectTransform GetLefterPanel()
    {
        // Leftmost panel by local x.
        float lefterDist = float.MaxValue;
        RectTransform lefterRect = null;

        // GET LEFTER PANEL
        foreach (RectTransform rect in panelsList)
        {
            if (rect.localPosition.x < lefterDist)
            {
                lefterRect = rect;
                lefterDist = rect.localPosition.x;
            }
        }

        return lefterRect;
    }

    private RectTransform GetRighterPanel()
    {
        // Rightmost panel by local x.
        float righterDist = float.MinValue;
        RectTransform righterRect = null;

        // GET RIGHTER PANEL
        foreach (RectTransform rect in panelsList)
        {
            if (rect.localPosition.x > righterDist)
            {
                righterRect = rect;
                righterDist = rect.localPosition.x;
            }
        }

        return righterRect;
    }

    /// <summary>
    /// Fisher-Yates shuffle with Random.Range(i, Count), whose upper bound is exclusive, then an
    /// ascending sort by order.
    /// </summary>
    void SortPromotions()
    {
        // SHUFFLE
        for (int i = 0; i < promotions.Count; i++)
        {
            CarouselPromotion temporal = promotions[i];
            int random = UnityEngine.Random.Range(i, promotions.Count);
            promotions[i] = promotions[random];
            promotions[random] = temporal;
        }

        // SORT BY ORDER
        promotions.Sort(delegate (CarouselPromotion iPromo1, CarouselPromotion iPromo2)
        {
            return (iPromo1.order.CompareTo(iPromo2.order));
        });
    }

    /// <summary>
    /// Joins the bundleId of each non-null item in the list's current order and hashes the result
    /// with the rolling h*31 + c formula, unchecked so it wraps on overflow; e.g. "ab" gives 97*31
    /// + 98 = 3105.
    /// </summary>
    public int GetPromotionsHashCode()
    {
        int hashCode = 0;
        string strForHash = string.Empty;

        foreach (PromotionItem temporalPromo in promotions)
        {
            if (temporalPromo != null)
            {
                if (temporalPromo.bundleId != null)
                {
                    strForHash = strForHash + temporalPromo.bundleId;
                }
            }
        }
        foreach (char c in strForHash) hashCode = unchecked(hashCode * 31 + c); // string.GetHashCode changes with each run on .NET

        return hashCode;
    }

    /// <summary>
    /// Orders panels by anchored x ascending, left to right.
    /// </summary>
    private int ComparePanelsOrder(RectTransform panelA, RectTransform panelB)
    {
        return panelA.anchoredPosition.x.CompareTo(panelB.anchoredPosition.x);
    }

    /// <summary>
    /// C# % keeps the dividend's sign, so negative results are shifted up by n: Mod(-1, 3) gives 2.
    /// n must be nonzero.
    /// </summary>
    private int Mod(int number, int n)
    {
        int ans = number % n;
        return ans < 0 ? ans + n : ans;
    }

    #endregion
}
