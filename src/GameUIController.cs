/*
 * Drives the game screen. Each frame it turns mouse and touch input into taps, pans and
 * pinch-zooms, ticks the visible and hidden timers, and applies a finished rewarded ad.
 * GameController reports game events through the public On… and Do… methods and receives the
 * player's choices through its Attempt… methods. The _listenToUserInput flag gates input, timer
 * ticking and boosters: the paths that pause play turn it off and the paths that resume play turn
 * it back on. Shape taps pass through a selection filter that the tutorial narrows and widens,
 * with tutorial progress kept in UserDataManager.GameCompletion.Tuto. Start hands over to
 * GameController.InitGame only after Awake has cached the global controllers and parked the bottom
 * panel off screen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameUIController : MonoBehaviour
{
    /// <summary>
    /// Slides in and out through the shared show and hide helpers only when the mode has a timer
    /// (_timerExistsInCurrentMode); its width is reported as 0 otherwise.
    /// </summary>
    [SerializeField]
    private TimerPanelUIController _timerPanelUIController;
    /// <summary>
    /// Holds the booster and flip buttons. Awake parks it below the screen, and DOTween moves it
    /// between the hidden Y and the shown Y.
    /// </summary>
    [SerializeField]
    private Transform _bottomPanelTransform;
    [SerializeField]
    private FlipPanelUIController _flipPanelUIController;
    [SerializeField]
    private BoostPanelUIController _boostPanelUIController;

    [SerializeField]
    private SkipperStockPanelUIController _skipperStockPanelUIController;
    [SerializeField]
    private TutorialBottomPanelUIController _tutorialBottomPanelUIController;
    [SerializeField]
    private TutorialStartOrContinuePanelUIController _tutorialStartOrContinuePanelUIController;
    [SerializeField]
    private ChooseGameModePanelUIController _chooseGameModePanelUIController;
    [SerializeField]
    private NoSkipperAvailablePanelUIController _noSkipperAvailablePanelUIController;
    [SerializeField]
    private SkipUnicPanelUIController _skipUnicPanelUIController;
    [SerializeField]
    private SpoilUnicPanelUIController _spoilUnicPanelUIController;
    [SerializeField]
    private UnicRushPanelUIController _unicRushPanelUIController;
    [SerializeField]
    private VignettePanelUIController _vignettePanelUIController;
    [SerializeField]
    private EndOfGamePanelUIController _endOfGamePanelUIController;
    [SerializeField]
    private PausePanelUIController _pausePanelUIController;
    [SerializeField]
    private PreviewBoosterPanelUIController _previewBoosterPanelUIController;
    [SerializeField]
    private BuyGameModePanelUIController _buyGameModePanelUIController;
    [SerializeField]
    private ConfirmQuitPanelUIController _confirmQuitPanelUIController;
    [SerializeField]
    private ChevronsBackPanelUIController _chevronsBackPanelUIController;

    /// <summary>
    /// Scene object named "Global Controllers". The sound, ads, purchase, transition and
    /// message-box components are read from it once in Awake, so that object must exist before this
    /// scene's Awake runs.
    /// </summary>
    private GameObject _globalControllers;

    private GameController _gameController;

    private SoundManager _soundManager;
    private AchievementsManager _achievementsManager;
    private PleaseWaitUIController _pleaseWaitUIController;
    private AdsManager _adsManager;
    private MessageBoxUIController _messageBoxUIController;
    private TransitionUIController _transitionUIController;
    private PurchaseController _purchaseController;

    /// <summary>
    /// Reads the RectTransform height on each access, so it follows any layout change made after
    /// Awake.
    /// </summary>
    public float BottomPanelHeight => _bottomPanelTransform.GetComponent<RectTransform>().sizeDelta.y;
    public float AdBannerHeightInPixels => _adsManager.AdBannerHeightInPixels;
    /// <summary>
    /// Reports 0 when the current mode has no timer, so callers can reserve screen space without
    /// checking the mode themselves.
    /// </summary>
    public float TimerPanelWidth => _timerExistsInCurrentMode ? _timerPanelUIController.Width : 0.0f;

    /// <summary>
    /// Per-game usage counters: zeroed in Start and incremented only in the continue and booster
    /// handlers below.
    /// </summary>
    public int ContinueCounter { get; private set; }
    public int TimeFreezeCounter { get; private set; }
    public int HintCounter { get; private set; }
    public int UnicBombCounter { get; private set; }
    public int FlipBunchCounter { get; private set; }

    /// <summary>
    /// Created only by SetupUnicRushTimer. It stays null until then, so UpdateTimer null-checks it
    /// and OnGameControllerRestartUnicRushHiddenTimer needs that setup first.
    /// </summary>
    private HiddenUnicRushTimerController _hiddenUnicRushTimer;
    /// <summary>
    /// Created only when SetupTemporaryFlip is told the mode has temporary flips; otherwise it
    /// stays null and the temporary flip paths are skipped.
    /// </summary>
    private HiddenTemporaryFlipTimerController _hiddenTemporaryFlipTimer;


    /**
     * Behavior variables
     */
    private bool _listenToUserInput;
    /// <summary>
    /// Decides which shapes a tap may select or confirm. NoFilter is normal play; the tutorial
    /// switches it to TrueUnicSelectionOnly, FalseUnicSelectionOnly or DoublonSelectionOnly.
    /// </summary>
    private ShapeselectionInputModeEnum _shapeselectionInputFilter;
    /// <summary>
    /// At most one shape is selected at a time. A tap on a second shape tries a flip, and a second
    /// tap on the same shape confirms it as the unic.
    /// </summary>
    private ShapeController _selectedShape;

    // Panning info
    private Vector3 _lastInputFirstPosition;
    /// <summary>
    /// Lets the drag branch notice that a different finger is now first and re-anchor, instead of
    /// panning by the jump between the two fingers.
    /// </summary>
    private int _lastInputFirstFingerId;
    /// <summary>
    /// Set on press and cleared on release and in StartListeningToUserInput, so a release whose
    /// press began while input was off is ignored.
    /// </summary>
    private bool _hasTouchPhaseBeginHappened;

    // Double tap info
    private Vector3 _lastUpPosition;
    /// <summary>
    /// Despite the name, this stays true for the whole drag once the pan threshold is crossed, and
    /// is cleared only on release or when a pinch takes over.
    /// </summary>
    private bool _wasCameraPanningLastFrame;
    private bool _wasCameraZoomingLastFrame;
    /// <summary>
    /// Time.time of the last empty-space tap. It starts at 0, which is why the double-click test
    /// also requires Time.time to exceed the double-click window.
    /// </summary>
    private float _lastClickTime;

    //Check if Camera need to repan inside bound
    private bool _isPanningOutOfBounds;

    // Watch Ad behavior
    private bool _hasJustWatchedAnAdUntilTheEnd;
    /// <summary>
    /// The two ad flags are set by the rewarded-ad handlers and read in ManageAds. The reward
    /// applies only when both the finished and closed events have arrived.
    /// </summary>
    private bool _hasJustClosedAnAd;

    /// <summary>
    /// Despite the name, this holds the hidden Y that Awake computes, plus 40 when the safe area is
    /// shorter than the screen. HideBottomPanel moves here, and the show target is this minus
    /// _offsetBottomPanelYOutOfScreen.
    /// </summary>
    private float _initialBottomPanelY;
    /// <summary>
    /// Negative distance that pushes the bottom panel off screen: the panel height times the canvas
    /// scale factor, minus 40 more on screens with a reduced safe area.
    /// </summary>
    private float _offsetBottomPanelYOutOfScreen;

    /**
     * Game Settings
     */
    private bool _timerExistsInCurrentMode;
    private bool _boosterExistsInCurrentMode;
    private bool _temporaryFlipExistsInCurrentMode;

    // Cache
    private Camera _camera;



    #region Init

    private void Awake()
    {
        // GameObject.Find searches the loaded scenes by name; the lookups on the next lines fail
        // if the object is absent.
        _globalControllers = GameObject.Find("Global Controllers");

        //Init script
        _gameController = GetComponent<GameController>();

        _soundManager = _globalControllers.GetComponent<SoundManager>();
        _achievementsManager = _globalControllers.GetComponent<AchievementsManager>();
        _pleaseWaitUIController = _globalControllers.GetComponent<PleaseWaitUIController>();
        _adsManager = _globalControllers.GetComponent<AdsManager>();
        _messageBoxUIController = _globalControllers.GetComponent<MessageBoxUIController>();
        _transitionUIController = _globalControllers.GetComponent<TransitionUIController>();
        _purchaseController = _globalControllers.GetComponent<PurchaseController>();
        // Both purchase events are unsubscribed in OnDestroy, so a purchase made after this scene
        // unloads does not reach destroyed panels.
        _purchaseController.OnProductPurchasedEvent += PurchaseController_OnProductPurchasedEvent;
        _purchaseController.OnVirtualMoneyItemPurchasedEvent += PurchaseController_OnVirtualMoneyItemPurchasedEvent;


        // Setup Bottom Panel out of screen position before the game start
        // to avoid a blink in the next line
        float bottomPanelHeight = _bottomPanelTransform.GetComponent<RectTransform>().sizeDelta.y;
        // sizeDelta is in canvas units, so it is multiplied by the canvas scale factor to get a
        // world-space offset for a Screen Space Overlay canvas. Example: height 200 at scale 2
        // gives -400.
        float localScaleFactor = _bottomPanelTransform.GetComponentInParent<Canvas>().scaleFactor;
        _offsetBottomPanelYOutOfScreen = -bottomPanelHeight * localScaleFactor;

        // A safe area shorter than the screen adds 40 more units below, so the panel clears any
        // bottom inset when hidden.
        bool hasSafeAreaDifferentThanScreenArea = Screen.safeArea.height < Screen.height;
        if (hasSafeAreaDifferentThanScreenArea)
        {
            _offsetBottomPanelYOutOfScreen -= 40;
        }

        // The panel is moved before the first frame is drawn, so it never appears at its editor
        // position before sliding in.
        _bottomPanelTransform.transform.position = new Vector3(_bottomPanelTransform.transform.position.x, _bottomPanelTransform.transform.position.y + _offsetBottomPanelYOutOfScreen, _bottomPanelTransform.transform.position.z);
        // Worked through: original y 100, height 200, scale 2 with a safe area gives an offset of
        // -440. The panel goes to -340, this field becomes -300, and the show target is -300 + 440
        // = 140, which sits 40 above the original.
        _initialBottomPanelY = _bottomPanelTransform.position.y;

        if (hasSafeAreaDifferentThanScreenArea)
        {
            _initialBottomPanelY += 40;
        }

        //Cache Camera
        _camera = Camera.main;
    }

    /// <summary>
    /// Start runs after every Awake in the scene, so the game state is reset here and
    /// GameController.InitGame runs only once this screen's references exist. InitGame then calls
    /// the Setup methods below.
    /// </summary>
    private IEnumerator Start()
    {
        // Makes this game scene the active scene, so objects created during the game are placed in
        // it.
        ApplicationHelper.SetActiveScene(gameObject.scene);

        _listenToUserInput = false;
        _shapeselectionInputFilter = ShapeselectionInputModeEnum.NoFilter;
        _selectedShape = null;

        _timerExistsInCurrentMode = false;
        _boosterExistsInCurrentMode = false;
        _temporaryFlipExistsInCurrentMode = false;

        ContinueCounter = 0;
        TimeFreezeCounter = 0;
        HintCounter = 0;
        UnicBombCounter = 0;
        FlipBunchCounter = 0;

        // Start waits for the whole InitGame coroutine. The Setup… calls it makes set the mode
        // flags that were just reset to false above.
        yield return StartCoroutine(_gameController.InitGame()); // Should be launched only when all game UI stuff have been initialized

    }



    private void OnDestroy()
    {
        // The null checks cover a destroy before Awake finished assigning these references.
        if (_purchaseController != null)
        {
            _purchaseController.OnProductPurchasedEvent -= PurchaseController_OnProductPurchasedEvent;
            _purchaseController.OnVirtualMoneyItemPurchasedEvent -= PurchaseController_OnVirtualMoneyItemPurchasedEvent;
        }

        // Clean Ad Events
        if (_adsManager != null)
        {
            // The ad handlers are added while an ad is showing, and the finished one stays after an
            // ad closed before the end. Removing them here covers both.
            _adsManager.RewardedAdFinishedEvent -= AdsManager_RewardedAdFinishedEvent;
            _adsManager.RewardedAdClosedEvent -= AdsManager_RewardedAdClosedEvent;
            _adsManager.InterstitialAdClosedEvent -= AdsManager_InterstitialAdClosedEvent;
        }

    }

    /// <summary>
    /// Marks the mode as timed and sets up a single, unsplit timer bar of the given duration.
    /// </summary>
    public void SetupNoSplitTimer(float timerDuration)
    {
        _timerExistsInCurrentMode = true;

        _timerPanelUIController.NoSplitModeSetup(timerDuration);
    }

    /// <summary>
    /// Dual-timer setup is a coroutine, so callers can wait for the timer panel to finish its setup
    /// (which takes the previous time left and the bonus time) before play starts.
    /// </summary>
    public IEnumerator DoWaitSetupDualTimer(float timerDuration, float dualStep, float timeLeftFromPrevious, float bonusTime)
    {
        _timerExistsInCurrentMode = true;

        yield return StartCoroutine(_timerPanelUIController.DoWaitDualModeSetup(timerDuration, dualStep, timeLeftFromPrevious, bonusTime));
    }

    /// <summary>
    /// The mode has boosters, so the bottom panel will slide in. The second and third Setup flags
    /// are fixed at true and the fourth at false; only the time freeze permission comes from the
    /// caller.
    /// </summary>
    public void SetupBoostAndFlip(bool allowTimeFreezeBoost, int nbAvailableFlip)
    {
        _boosterExistsInCurrentMode = true;
        _boostPanelUIController.Setup(allowTimeFreezeBoost, true, true, false);
        _flipPanelUIController.Setup(nbAvailableFlip);

        // A flip count of -1 is the unlimited-flip case; the flip panel plays its unlimited alert
        // after 0.5 s.
        if (nbAvailableFlip == -1)
        {
            StartCoroutine(_flipPanelUIController.DoAlertUnlimitedFlipMode(0.5f));
        }
    }

    /// <summary>
    /// The hidden temporary flip timer is created here but started only in
    /// DoOnGameControllerStartGame. It is set up again with fresh durations each time a new true
    /// unic appears.
    /// </summary>
    public void SetupTemporaryFlip(bool temporaryFlipExistsInCurrentMode, float temporaryFlipWaitDuration, float temporaryFlipSpoilDuration)
    {
        _temporaryFlipExistsInCurrentMode = temporaryFlipExistsInCurrentMode;

        if (_temporaryFlipExistsInCurrentMode)
        {
            _hiddenTemporaryFlipTimer = new HiddenTemporaryFlipTimerController();
            _hiddenTemporaryFlipTimer.Setup(temporaryFlipWaitDuration, temporaryFlipSpoilDuration);
        }
    }

    #endregion



    #region Main Logics

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // The skipper stock view is refreshed every frame, so it picks up stock changes from any
        // source without an event.
        _skipperStockPanelUIController.RefreshView();

        // Order matters: input runs first, so a tap that ends the round is handled before the
        // timers tick in the same frame.
        ManageInput();
        ManageAds();
        UpdateTimer();
    }

    /// <summary>
    /// Timers tick only while input is listened to, so pause, tutorial messages, skip panels and
    /// unic-rush intros all freeze them. A false return from TryDecreaseTimer is treated as that
    /// timer running out.
    /// </summary>
    private void UpdateTimer()
    {
        if (_listenToUserInput)
        {
            // TIMER
            if (_timerPanelUIController.IsStarted && !_timerPanelUIController.TryDecreaseTimer(Time.deltaTime))
            {
                HandleTimerHasReachedEndInput();
            }

            // UNIC RUSH
            if (_hiddenUnicRushTimer != null && _hiddenUnicRushTimer.IsStarted && !_hiddenUnicRushTimer.TryDecreaseTimer(Time.deltaTime))
            {
                HandleHiddenUnicRushTimerHasReachedEndInput();
            }

            // TEMPORARY FLIP
            if (_hiddenTemporaryFlipTimer != null && _hiddenTemporaryFlipTimer.IsStarted && !_hiddenTemporaryFlipTimer.TryDecreaseTimer(Time.deltaTime))
            {
                HandleHiddenTemporaryFlipTimerHasReachedEndInput();
            }
        }
    }

    #endregion



    #region Input Management

    /// <summary>
    /// Manages different inputs type for user
    /// </summary>
    private void ManageInput()
    {
        // Branches are tested in this order: press, one-pointer drag, two-finger pinch, single
        // release, one finger of two lifted. Mouse wheel zoom runs after them on every listening
        // frame.
        if (_listenToUserInput)
        {
            // On touch devices the simulated mouse button is used only to detect the press; the
            // recorded position comes from the first touch when one exists.
            if (Input.GetMouseButtonDown(0))
            {
                if (Input.touchCount > 0)
                {
                    _lastInputFirstPosition = Input.GetTouch(0).position;
                    _lastInputFirstFingerId = Input.GetTouch(0).fingerId;
                }
                else
                {
                    _lastInputFirstPosition = Input.mousePosition;
                }

                _hasTouchPhaseBeginHappened = true;
            }
            else if ((Input.GetMouseButton(0) && Input.touchCount == 0 ) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved))
            {
                Vector3 currentInputPosition;

                if (Input.touchCount == 1)
                {
                    Touch currentTouch = Input.GetTouch(0);

                    // If the first finger has changed (for example, the first finger lifted after
                    // a pinch), re-anchor to the new finger so the camera does not jump.
                    if (currentTouch.fingerId != _lastInputFirstFingerId)
                    {
                        _lastInputFirstPosition = currentTouch.position;
                        _lastInputFirstFingerId = currentTouch.fingerId;
                    }

                    currentInputPosition = currentTouch.position;
                }
                else
                {
                    currentInputPosition = Input.mousePosition;
                }

                // The frame that crosses the threshold only switches to panning and re-anchors;
                // actual camera moves start the next frame. Example: threshold 10 px, press at
                // (100,100), pointer at (108,100) does nothing, at (112,100) starts the pan.
                if (!_wasCameraPanningLastFrame)
                {
                    if (Vector3.Distance(currentInputPosition, _lastInputFirstPosition) > ScriptableObjectsManager.Settings.MinDistanceForPanning)
                    {
                        _wasCameraZoomingLastFrame = false;
                        _wasCameraPanningLastFrame = true;
                        _lastInputFirstPosition = currentInputPosition;
                    }
                }
                else
                {
                    // While panning, each frame moves the camera by the step from the previous
                    // frame's position, then stores the current one as the new anchor.
                    HandlePanCamera(currentInputPosition);
                    _lastInputFirstPosition = currentInputPosition;
                }
            }
            else if (Input.touchCount == 2 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved))
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                // Positive when the fingers spread, negative when they close. Example: spacing 100
                // px last frame and 112 px now gives +12, which zooms if MinDistanceForZooming is
                // below 12.
                float zoomOffset = currentMagnitude - prevMagnitude;

                if (Mathf.Abs(zoomOffset) > ScriptableObjectsManager.Settings.MinDistanceForZooming)
                {
                    HandleZoomCamera(zoomOffset, ScriptableObjectsManager.Settings.CameraZoomSpeedTouch);
                    _wasCameraPanningLastFrame = false;
                    _wasCameraZoomingLastFrame = true;
                }

                // Keeps the pan anchor on the first finger, so lifting the other finger and
                // dragging continues without a jump.
                _lastInputFirstPosition = touchZero.position;
            }
            else if (Input.GetMouseButtonUp(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended))
            {
                if (!_hasTouchPhaseBeginHappened)
                {
                    return;
                }

                Vector3 upPosition;

                if (Input.touchCount > 0)
                {
                    upPosition = Input.GetTouch(0).position;
                }
                else
                {
                    upPosition = Input.mousePosition;
                }

                // Ending a pan or zoom consumes the release, so no shape is selected or deselected
                // by it.
                if (_wasCameraPanningLastFrame)
                {
                    _wasCameraPanningLastFrame = false;
                    if (_isPanningOutOfBounds)
                    {
                        _gameController.RepanCameraInsideBounds();
                    }
                }
                else if (_wasCameraZoomingLastFrame)
                {
                    _wasCameraZoomingLastFrame = false;
                }
                else
                {
                    // The camera is fetched again here if the cached one has been destroyed, which
                    // keeps the raycast from using a dead reference.
                    if (_camera == null)
                    {
                        _camera = Camera.main;
                    }

                    // Physics.Raycast needs colliders on the shapes. Hitting a non-shape object
                    // cancels the selection just as a miss does, but only a complete miss can
                    // count toward a double click.
                    if (Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out var hit))
                    {
                        var gameObjectHit = hit.transform.gameObject;

                        var shapeHit = gameObjectHit.GetComponent<ShapeController>();

                        if (shapeHit != null)
                        {
                            HandleSelectShapeInput(shapeHit);
                        }
                        else
                        {
                            HandleCancelSelectShapeInput();
                        }
                    }
                    else
                    {
                        HandleCancelSelectShapeInput();

                        if (ScriptableObjectsManager.Settings.DoubleClickToResetCamera)
                        {
                            // The last condition stops the very first tap from counting as a
                            // double click, because _lastClickTime and _lastUpPosition start at 0.
                            // Example with a 30 px, 0.3 s window: taps at t=5.0 (100,100) and
                            // t=5.2 (110,105) are 11 px and 0.2 s apart, so the camera resets.
                            if (Vector3.Distance(upPosition, _lastUpPosition) < ScriptableObjectsManager.Settings.MaxDistanceBetweenClicksForDoubleClick
                            && Time.time - _lastClickTime < ScriptableObjectsManager.Settings.MaxDurationBetweenClicksForDoubleClick
                            && Time.time > ScriptableObjectsManager.Settings.MaxDurationBetweenClicksForDoubleClick) // Double click
                            {
                                HandleResetCamera();
                                // Returning here leaves _lastUpPosition, _lastClickTime and
                                // _hasTouchPhaseBeginHappened as they were.
                                return;
                            }

                            // Only taps on empty space update the click time, so a shape tap
                            // between two empty taps does not break the double-click window. The
                            // position is updated for every tap below.
                            _lastClickTime = Time.time;
                        }
                    }
                }

                _lastUpPosition = upPosition;
                _hasTouchPhaseBeginHappened = false;
            }
            else if (Input.touchCount == 2 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended))
            {
                if (_wasCameraZoomingLastFrame)
                {
                    _wasCameraZoomingLastFrame = false;
                    _wasCameraPanningLastFrame = false;
                    Touch remainingTouch = Input.GetTouch(0).phase == TouchPhase.Ended ? Input.GetTouch(1) : Input.GetTouch(0);
                    _lastInputFirstPosition = remainingTouch.position;
                    _lastInputFirstFingerId = remainingTouch.fingerId;
                }
                _hasTouchPhaseBeginHappened = false;
            }

            // Zoom with mouse
            float zoom = Input.GetAxis("Mouse ScrollWheel");
            // Called every listening frame, even when the wheel is idle and the offset is 0;
            // GameController receives that 0 too.
            HandleZoomCamera(zoom, ScriptableObjectsManager.Settings.CameraZoomSpeedMouse);
        }
    }

    /// <summary>
    /// Clearing the previous shape first keeps the one-selected-shape rule. Passing null only
    /// clears.
    /// </summary>
    private void SetSelectedShape(ShapeController newSelectedShape)
    {
        if (newSelectedShape != null)
        {
            ClearSelectedShape();
            _selectedShape = newSelectedShape;
            _selectedShape.SetSelected(true);
        }
        else
        {
            ClearSelectedShape();
        }
    }

    /// <summary>
    /// Clears the visual state before dropping the reference, so no shape stays highlighted without
    /// being tracked.
    /// </summary>
    private void ClearSelectedShape()
    {
        if (_selectedShape != null)
        {
            _selectedShape.SetSelected(false);
            _selectedShape = null;
        }
    }


    /// <summary>
    /// The game-mode token is consumed before the chevrons hide and before GameController starts
    /// the mode, so the token is gone even if the start attempt does nothing.
    /// </summary>
    public IEnumerator DoHandleGameStartInput(GameModeEnum currentGameMode)
    {
        // Transac game token
        UserDataManager.GameCompletion.TransacConsumeGameModeToken(currentGameMode);

        // UI stuff
        yield return StartCoroutine(_chevronsBackPanelUIController.DoWaitHideChevrons());

        // GameController stuff
        _gameController.AttemptInputStartGameMode(currentGameMode);
    }



    /// <summary>
    /// Tutorial events that DoWaitValidateTutorialStep reacts to; each is raised from the selection
    /// or game-generation handlers below.
    /// </summary>
    public enum TutorialStepValidationEnum
    {
        HasSelectedATrueUnic,
        HasGeneratedANewTrueUnic,
        HasGeneratedANewFalseUnic,
        HasFoundAFalseUnic,
        HasDoneAFlip
    }

    /// <summary>
    /// Each case checks persistent Tuto flags and sets them as it shows a message, so each
    /// explanation appears once per player. Blocking messages turn input off until they finish.
    /// </summary>
    private IEnumerator DoWaitValidateTutorialStep(TutorialStepValidationEnum validationStep)
    {
        switch (validationStep)
        {
            case TutorialStepValidationEnum.HasSelectedATrueUnic:
                // Step 0 walks through first selecting a true unic, then learning the double tap.
                // After both are learned, only a non-blocking reminder shows.
                if (UserDataManager.GameCompletion.Tuto.Step == 0)
                {
                    if (!UserDataManager.GameCompletion.Tuto.HasLearnedTrueUnicSelection)
                    {
                        _listenToUserInput = false;
                        UserDataManager.GameCompletion.Tuto.HasLearnedTrueUnicSelection = true;
                        yield return StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewBlockingMessage(ScriptLocalization.tuto.tapagain_to_confirm, 0.6f));
                        _listenToUserInput = true;
                    }
                    else if (!UserDataManager.GameCompletion.Tuto.HasLearnedTrueUnicDoubleTap)
                    {
                        _listenToUserInput = false;
                        UserDataManager.GameCompletion.Tuto.HasLearnedTrueUnicDoubleTap = true;
                        yield return StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewBlockingMessage(ScriptLocalization.tuto.tapagain_or_doubletap_to_confirm, 0.6f));
                        _listenToUserInput = true;
                    }
                    else
                    {
                        StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.tapagain_to_confirm, 0.6f));
                    }
                }
                break;
            case TutorialStepValidationEnum.HasGeneratedANewTrueUnic:
                // In step 0, after generation has been explained, the double-tap drill repeats
                // until one doublon or temporary false is left. Then it is marked trained and the
                // mistake explanation panel opens.
                if (UserDataManager.GameCompletion.Tuto.Step == 0)
                {
                    if (!UserDataManager.GameCompletion.Tuto.HasLearnedNewUnicGeneration)
                    {
                        _listenToUserInput = false;
                        UserDataManager.GameCompletion.Tuto.HasLearnedNewUnicGeneration = true;
                        yield return StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewBlockingMessage(ScriptLocalization.tuto.explain_unic_generation, 1f));
                        _listenToUserInput = true;
                    }
                    else if (!UserDataManager.GameCompletion.Tuto.HasTrainedTrueUnicDoubleTap)
                    {
                        if (_gameController.NumberOfDoublonOrTemporaryFalseLeft > 1)
                        {
                            StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.perfect_doubletap_nextunic, 0f));
                        }
                        else
                        {
                            UserDataManager.GameCompletion.Tuto.HasTrainedTrueUnicDoubleTap = true;
                            StartCoroutine(DoDisplayTutorialStartOrContinuePanel(TutorialStartOrContinuePanelModeEnum.ExplainMistake));
                        }
                    }
                }
                else if (UserDataManager.GameCompletion.Tuto.Step == 1 && !UserDataManager.GameCompletion.Tuto.HasLearnedFlip)
                {
                    if (_gameController.NumberOfDoublonOrTemporaryFalseLeft > 2)
                    {
                        StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.timegoeson_doubletap_nextunic, 0f));
                    }
                    else
                    {
                        StartCoroutine(DoDisplayTutorialStartOrContinuePanel(TutorialStartOrContinuePanelModeEnum.ExplainFlip));
                    }
                }
                break;
            case TutorialStepValidationEnum.HasFoundAFalseUnic:
                // The player has confirmed a false unic, so the filter narrows to true unics only
                // for the repair that follows.
                if (!UserDataManager.GameCompletion.Tuto.HasLearnedToRepairMistake)
                {
                    UserDataManager.GameCompletion.Tuto.HasLearnedToRepairMistake = true;
                    _shapeselectionInputFilter = ShapeselectionInputModeEnum.TrueUnicSelectionOnly;
                    StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.explain_mistake_playerhaslearned, 0f));
                }
                break;
            case TutorialStepValidationEnum.HasGeneratedANewFalseUnic:
                if (UserDataManager.GameCompletion.Tuto.Step == 1)
                {
                    // Very bad ! Should have stopped in Step 0
                    DebugHelper.Log("--------------------------------------------------------------------");
                    DebugHelper.Log("--------------------------------------------------------------------");
                    DebugHelper.Log("-----------------------------IMPOSSIBLE-----------------------------");
                    DebugHelper.Log("-------------------------REPORT THAT TO SAM-------------------------");
                    DebugHelper.Log("----------------------------IMMEDIATLY!!!---------------------------");
                    DebugHelper.Log("--------------------------------------------------------------------");
                    DebugHelper.Log("--------------------------------------------------------------------");
                }

                // Step 2 -> 5
                if (UserDataManager.GameCompletion.Tuto.Step > 1 && UserDataManager.GameCompletion.Tuto.Step < 6)
                {
                    _messageBoxUIController.Toast(ScriptLocalization.tuto.that_was_not_the_unic, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.2f);
                }
                break;
            case TutorialStepValidationEnum.HasDoneAFlip:
                // First flip in the tutorial: the filter opens to NoFilter and input pauses 1.5 s
                // so the message can be read.
                if (!UserDataManager.GameCompletion.Tuto.HasLearnedFlip)
                {
                    UserDataManager.GameCompletion.Tuto.HasLearnedFlip = true;
                    _shapeselectionInputFilter = ShapeselectionInputModeEnum.NoFilter;

                    _listenToUserInput = false;
                    StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.explain_flip_playerhaslearned, 0f));

                    yield return new WaitForSeconds(1.5f);
                    _listenToUserInput = true;
                }
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Three paths: a tap on a new shape with nothing selected selects it if the filter allows; a
    /// tap on a different shape while one is selected tries a flip between the two; a second tap on
    /// the selected shape confirms it as the unic.
    /// </summary>
    private void HandleSelectShapeInput(ShapeController shapeController)
    {
        // If the clicked shape isn't the currently selected one
        if (shapeController != _selectedShape)
        {
            if (_selectedShape != null)
            {
                _soundManager.PlaySelectSecondShapeSound();

                // Under TrueUnicSelectionOnly and FalseUnicSelectionOnly, tapping a different
                // shape while one is selected only plays the sound; no branch below handles those
                // filters.
                if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.NoFilter)
                {
                    var previousShapeSelection = _selectedShape;
                    ClearSelectedShape();

                    // A flip is spent before GameController checks the pair. When that was the
                    // last flip, the FlipBunch booster is enabled so the player can refill.
                    if (_flipPanelUIController.HasAvailableFlip) // Normal flip mode
                    {
                        _flipPanelUIController.ConsumeFlip();

                        if (!_flipPanelUIController.HasAvailableFlip)
                        {
                            _boostPanelUIController.ChangeBoostPermission(BoosterTypeEnum.FlipBunch, true);
                        }

                        _gameController.AttemptInputSelectMatchingShape(previousShapeSelection, shapeController);
                    }
                    else
                    {
                        _soundManager.PlayNoAvailableFlipSound();
                        previousShapeSelection.NegativeFlash(-1,1,0);
                        shapeController.NegativeFlash(-1, 1, 0);
                        StartCoroutine(_flipPanelUIController.DoAlertNoFlipAvailable());
                    }
                }
                else if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.DoublonSelectionOnly)
                {
                    // The demo only accepts the selected shape's own Doublon as the second tap;
                    // any other shape flashes and shows a toast.
                    if (shapeController == _selectedShape.Doublon)
                    {
                        var previousShapeSelection = _selectedShape;
                        ClearSelectedShape();
                        _gameController.AttemptInputSelectMatchingShape(previousShapeSelection, shapeController);
                        StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasDoneAFlip));
                    }
                    else
                    {
                        shapeController.NegativeFlash(-1,1,0);
                        _messageBoxUIController.Toast(ScriptLocalization.tuto.refuseselection_doublononly_patternmismatch, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 2.4f);
                    }
                }
            }
            else
            {
                _soundManager.PlaySelectFirstShapeSound();

                // We need to set as selected
                if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.NoFilter)
                {
                    SetSelectedShape(shapeController);
                }
                else if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.TrueUnicSelectionOnly)
                {
                    if (shapeController.IsTrueUnic)
                    {
                        SetSelectedShape(shapeController);
                        StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasSelectedATrueUnic));
                    }
                    else
                    {
                        shapeController.NegativeFlash(-1, 1, 0);
                        _messageBoxUIController.Toast(ScriptLocalization.tuto.this_is_not_the_unic, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 2.4f);
                    }
                }
                else if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.FalseUnicSelectionOnly)
                {
                    if (shapeController.IsFalseUnic)
                    {
                        SetSelectedShape(shapeController);
                    }
                    else
                    {
                        shapeController.NegativeFlash(-1, 1, 0);
                        _messageBoxUIController.Toast(ScriptLocalization.tuto.refuseselection_falseuniconly_notafalseunic, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 2.4f);
                    }
                }
                else if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.DoublonSelectionOnly)
                {
                    if (shapeController.IsDoublon)
                    {
                        SetSelectedShape(shapeController);
                    }
                    else
                    {
                        shapeController.NegativeFlash(-1, 1, 0);
                        _messageBoxUIController.Toast(ScriptLocalization.tuto.refuseselection_doublononly_notadoublon, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 2.4f);
                    }
                }
            }
        }
        else
        {
            _soundManager.PlaySelectSecondShapeSound();

            // Double tap on the same shape, we need to validate it
            if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.DoublonSelectionOnly)
            {
                shapeController.NegativeFlash(-1, 1, 0);
                _messageBoxUIController.Toast(ScriptLocalization.tuto.refuseselection_doublononly_sameshape, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 2.4f);
            }
            else
            {
                // Selection is cleared before the confirm attempt, so the confirmed shape is not
                // left highlighted whatever GameController decides.
                ClearSelectedShape();
                _gameController.AttemptInputSelectUnicShape(shapeController);

                if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.FalseUnicSelectionOnly)
                {
                    StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasFoundAFalseUnic));
                }
            }
        }
    }



    /// <summary>
    /// Tapping empty space drops the selection only under NoFilter, so the tutorial filters keep
    /// the player's chosen shape.
    /// </summary>
    private void HandleCancelSelectShapeInput()
    {
        if (_selectedShape != null)
        {
            if (_shapeselectionInputFilter == ShapeselectionInputModeEnum.NoFilter)
            {
                _soundManager.PlayCancelFirstSelectedShapeSound();
                ClearSelectedShape();
            }
        }
    }


    /// <summary>
    /// Spoil and skip differ only in the panel hidden and the flag passed to
    /// AttemptInputSkipTrueUnic (true for spoil). Both wait for their panel to hide, then show the
    /// game panels without waiting for them.
    /// </summary>
    private IEnumerator HandleSpoilTrueUnicInput()
    {
        yield return StartCoroutine(_spoilUnicPanelUIController.DoWaitHidePanel());

        HideSkipperStockPanel();
        StartCoroutine(DoWaitDisplayGamePanels());
        _gameController.AttemptInputSkipTrueUnic(true);
    }

    private IEnumerator HandleSkipTrueUnicInput()
    {
        yield return StartCoroutine(_skipUnicPanelUIController.DoHidePanel());

        HideSkipperStockPanel();
        StartCoroutine(DoWaitDisplayGamePanels());
        _gameController.AttemptInputSkipTrueUnic(false);
    }

    /// <summary>
    /// Used when continuing after skippers were refilled: hides the no-skipper panel and chevrons,
    /// brings the game panels back, then asks GameController to go on to the skip.
    /// </summary>
    private void HandleWillHaveToSkipTrueUnicInput()
    {
        StartCoroutine(_noSkipperAvailablePanelUIController.DoHidePanel());
        StartCoroutine(_chevronsBackPanelUIController.DoWaitHideChevrons());
        StartCoroutine(DoWaitDisplayGamePanels());
        _gameController.AttemptInputWillHaveToSkipTrueUnic();
    }

    /// <summary>
    /// Runs once the timer ends, with input stopped first so no tap lands while the outcome is
    /// chosen.
    /// </summary>
    private void HandleTimerHasReachedEndInput()
    {
        StopListeningToUserInput();

        // Probably in End Game Mode (See EndGameMode for details)
        if (_selectedShape != null && _selectedShape.IsTrueUnic)
        {
            HandleSelectShapeInput(_selectedShape);
        }
        else
        {
            ClearSelectedShape();

            if (_gameController.HasReachedUnicRushMode)
            {
                _gameController.AttemptInputTimeIsOver();
            }
            else if (_gameController.CurrentUnicIsTheLast)
            {
                _gameController.AttemptInputTimeIsOver();
            }
            else
            {
                // UnlimitedFlip mode uses its own skipper cost; every other mode uses the default
                // cost. With enough skippers the game goes to the skip panel, otherwise to the
                // no-skipper panel with continue options.
                int skipperNeeded = _gameController.CurrentGameMode == GameModeEnum.UnlimitedFlip ?
                    ScriptableObjectsManager.Settings.NbSkipperConsumedUnlimitedFlip :
                    ScriptableObjectsManager.Settings.NbSkipperConsumedDefault;

                if (UserDataManager.GameCompletion.SkipperStock.HasAtLeast(skipperNeeded))
                {
                    _gameController.AttemptInputWillHaveToSkipTrueUnic();
                }
                else
                {
                    StartCoroutine(_noSkipperAvailablePanelUIController.DoDisplayPanel(0f));
                    StartCoroutine(_chevronsBackPanelUIController.DoWaitDisplayChevrons());
                    HideGamePanels(0.3f, 0.2f, 0f);
                }
            }
        }

    }

    private void HandleHiddenUnicRushTimerHasReachedEndInput()
    {
        _gameController.AttemptInputHiddenUnicRushTimerHasReachedEnd();
    }

    /// <summary>
    /// The hidden temporary flip timer has two phases. When the wait before the next temporary flip
    /// ends, a tip toast shows the first time only; when the spoiling wait ends, GameController
    /// handles the spoil.
    /// </summary>
    private void HandleHiddenTemporaryFlipTimerHasReachedEndInput()
    {
        if (_hiddenTemporaryFlipTimer.State == HiddenTemporaryFlipTimerStateEnum.WaitingForNextTemporaryFlip)
        {
            if (!UserDataManager.GameCompletion.Tuto.HasLearnedAboutTemporaryFlip)
            {
                _messageBoxUIController.Toast(ScriptLocalization.tip.repair_blinking_shape, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.6f);
                UserDataManager.GameCompletion.Tuto.HasLearnedAboutTemporaryFlip = true;
            }

            _gameController.AttemptInputWaitingForNextTemporaryFlipHasReachedEnd();
        }
        else if (_hiddenTemporaryFlipTimer.State == HiddenTemporaryFlipTimerStateEnum.WaitingForSpoiling)
        {
            _gameController.AttemptInputWaitingForSpoilingHasReachedEnd();
        }
    }

    /// <summary>
    /// Deck size is checked before tokens. With enough pack items the player goes to the booster
    /// preview if they have a token or time left, and to the buy panel if not; without enough items
    /// a toast names the required count.
    /// </summary>
    private void HandleHasChosenATokenGameModeInput(GameModeEnum gameMode)
    {
        _soundManager.PlayButtonSound();

        if (UserDataManager.PlayerHasEnoughPackInItsDeckToPlay(gameMode))
        {
            StartCoroutine(_chooseGameModePanelUIController.DoHidePanel());

            if (UserDataManager.PlayerHasEnoughGameModeTokenOrTimeLeft(gameMode))
            {
                StartCoroutine(_previewBoosterPanelUIController.DoDisplayPanel(gameMode, false, 0.3f));
            }
            else
            {
                StartCoroutine(_buyGameModePanelUIController.DoDisplayPanel(gameMode, 0.3f));
            }
        }
        else
        {
            string gameModeStr = gameMode == GameModeEnum.UnlimitedTime ? ScriptLocalization.general.unlimited_time_title : ScriptLocalization.general.unlimited_flip_title;
            // Format arguments: {0} is the minimum deck item count for the mode, {1} the localized
            // mode title.
            _messageBoxUIController.Toast(string.Format(ScriptLocalization.desc.unlimited_game_mode_unlocked, ScriptableObjectsManager.GameConfig.GetMinDeckItemToPlay(gameMode), gameModeStr), ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 4f);
        }
    }

    /// <summary>
    /// Scripted mistake demo: the filter opens during the demo so GameController's scripted
    /// selections pass. After a 5 s explanation, only false unics may be selected, for the player's
    /// turn.
    /// </summary>
    private IEnumerator DoHandleStartMistakeDemonstrationInput()
    {
        _shapeselectionInputFilter = ShapeselectionInputModeEnum.NoFilter;
        yield return StartCoroutine(_chevronsBackPanelUIController.DoWaitHideChevrons());

        StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.explain_mistake_startdemo, 0f));
        yield return StartCoroutine(_gameController.DoAttemptInputStartMistakeDemonstration());
        StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.explain_mistake_demomistake, 0f));

        yield return new WaitForSeconds(5.0f);

        StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.explain_mistake_playerturn, 0f));
        _shapeselectionInputFilter = ShapeselectionInputModeEnum.FalseUnicSelectionOnly;
        _listenToUserInput = true;
    }

    /// <summary>
    /// Removes 0.016 s every 0.032 s, so the timer drains at about half real speed. Example: 3 s
    /// before the dual step takes about 6 s. Stops once no time is left before the dual step, or
    /// when stopped from outside.
    /// </summary>
    private IEnumerator MimicTimerDecreaseTime()
    {
        while (_timerPanelUIController.TimeLeftBeforeDualStep > 0)
        {
            yield return new WaitForSeconds(0.032f);
            _timerPanelUIController.TryDecreaseTimer(0.016f);
        }
    }

    /// <summary>
    /// Scripted flip demo: flips are made unlimited (-1) and the timer bar is animated by
    /// MimicTimerDecreaseTime, because UpdateTimer does not tick while input is off.
    /// </summary>
    private IEnumerator DoHandleStartFlipDemonstrationInput()
    {
        _listenToUserInput = false;
        _flipPanelUIController.Setup(-1);

        _shapeselectionInputFilter = ShapeselectionInputModeEnum.NoFilter;
        yield return StartCoroutine(_chevronsBackPanelUIController.DoWaitHideChevrons());
        yield return StartCoroutine(DoWaitDisplayGamePanels());

        StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.explain_flip_startdemo, 0f));

        Coroutine mimicDecendingTimerCoroutine = StartCoroutine(MimicTimerDecreaseTime());

        yield return StartCoroutine(_gameController.DoAttemptInputStartFlipDemonstration());

        StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.explain_flip_demoflip, 0f));
        yield return new WaitForSeconds(5.0f);
        StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.explain_flip_playerturn, 0f));



        yield return new WaitForSeconds(2.0f);

        // The mimic coroutine is stopped 2 s after the player-turn message and the timer is
        // halted, so the player's turn runs without the demo timer. Only doublon pairs are then
        // accepted.
        if (mimicDecendingTimerCoroutine != null)
        {
            StopCoroutine(mimicDecendingTimerCoroutine);
        }

        _timerPanelUIController.StopTimer();
        _shapeselectionInputFilter = ShapeselectionInputModeEnum.DoublonSelectionOnly;
        _listenToUserInput = true;
    }

    /// <summary>
    /// An interstitial is shown only when AdsManager both allows one for the mode and has one
    /// loaded. Its close handler loads the menu; otherwise the menu loads at once.
    /// </summary>
    private void HandleQuitGameInput()
    {
        if (_adsManager.ShouldDisplayAd(_gameController.CurrentGameMode, AnalyticsManager.AdType.InterstitialVideo) && _adsManager.IsInterstitialAdAvailable)
        {
            _adsManager.InterstitialAdClosedEvent += AdsManager_InterstitialAdClosedEvent;
            _adsManager.ShowInterstitialVideoAd();
        }
        else
        {
            StartCoroutine(_transitionUIController.DoWaitTransitionBetweenScenesAndLoadScene("MenuScene"));
        }
    }

    private void HandleZoomCamera(float offset, float speed)
    {
        _gameController.AttemptZoomCamera(offset, speed);
    }

    /// <summary>
    /// The return value records whether the camera ended outside its bounds; the release branch of
    /// ManageInput uses it to repan.
    /// </summary>
    private void HandlePanCamera(Vector3 newPosition)
    {
        _isPanningOutOfBounds = _gameController.AttemptPanCamera(newPosition, _lastInputFirstPosition);
    }

    private void HandleResetCamera()
    {
        _gameController.AttemptResetCamera();
    }

    #endregion



    #region UI Events

    /// <summary>
    /// Tutorial steps 0 to 2 restart their step and open the matching intro panel. The crazy flip
    /// intro shows once the deck is large enough and it has not been learned yet. Otherwise the
    /// chevrons and mode choice panel appear 0.2 s and 0.7 s after the call.
    /// </summary>
    public IEnumerator DoOnGameControllerReadyToChooseMode()
    {
        if (UserDataManager.GameCompletion.Tuto.Step == 0)
        {
            UserDataManager.GameCompletion.Tuto.ResetStep(0);

            AnalyticsManager.LogTutorialStartEvent(string.Empty);
            StartCoroutine(DoDisplayTutorialStartOrContinuePanel(TutorialStartOrContinuePanelModeEnum.FirstStart));
        }
        else if (UserDataManager.GameCompletion.Tuto.Step == 1)
        {
            UserDataManager.GameCompletion.Tuto.ResetStep(1);
            StartCoroutine(DoDisplayTutorialStartOrContinuePanel(TutorialStartOrContinuePanelModeEnum.FirstStartWithTimer));
        }
        else if (UserDataManager.GameCompletion.Tuto.Step == 2)
        {
            UserDataManager.GameCompletion.Tuto.ResetStep(2);
            StartCoroutine(DoDisplayTutorialStartOrContinuePanel(TutorialStartOrContinuePanelModeEnum.FirstStartWithBooster));
        }
        else if (!UserDataManager.GameCompletion.Tuto.HasLearnedAboutCrazyFlip &&
                 UserDataManager.NbFilledDeckItem >= ScriptableObjectsManager.GameConfig.NbMinDeckItemToPlayUnlimitedFlip)
        {
            StartCoroutine(DoDisplayTutorialStartOrContinuePanel(TutorialStartOrContinuePanelModeEnum.FirstStartWithCrazyFlip));
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(_chevronsBackPanelUIController.DoWaitDisplayChevrons());
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(_chooseGameModePanelUIController.DoDisplayPanel(0f));
        }
    }

    /// <summary>
    /// Steps 0 and 1 begin with only true unics selectable. The game panels get their fixed 1 s,
    /// then after 0.3 s more the timers start and input opens.
    /// </summary>
    public IEnumerator DoOnGameControllerStartGame()
    {
        if (UserDataManager.GameCompletion.Tuto.Step < 2)
        {
            _shapeselectionInputFilter = ShapeselectionInputModeEnum.TrueUnicSelectionOnly;
            StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewMessage(ScriptLocalization.tuto.find_tap_unic, 0f));
        }

        yield return StartCoroutine(DoWaitDisplayGamePanels());
        AnalyticsManager.LogLevelStartEvent();

        yield return new WaitForSeconds(0.3f);

        if (_timerExistsInCurrentMode)
        {
            _timerPanelUIController.StartTimer();

        }

        if (_temporaryFlipExistsInCurrentMode)
        {
            _hiddenTemporaryFlipTimer.StartTimer();
        }

        // Let's start to listen to the player
        StartListeningToUserInput();
    }

    /// <summary>
    /// GameController can push a selection through the same handler as a tap, so filters, sounds
    /// and tutorial checks apply to it as well.
    /// </summary>
    public void OnGameControllerForceSelectedShape(ShapeController forcedSelectedShape)
    {
        HandleSelectShapeInput(forcedSelectedShape);
    }

    /// <summary>
    /// Drops the selection without sound when GameController deactivates the selected shape, so no
    /// reference to an inactive shape remains.
    /// </summary>
    public void OnGameControllerSilentlyDeactivatingShape(ShapeController deactivatedShape)
    {
        if (_selectedShape == deactivatedShape)
        {
            ClearSelectedShape();
        }
    }

    public void OnGameControllerRequestResumeTemporaryFlipTimer()
    {
        _hiddenTemporaryFlipTimer.Resume();
    }

    /// <summary>
    /// Each new true unic resets the round. A timer stopped by a time freeze has the freeze removed
    /// before restarting; the hint, bomb and time freeze boosters are allowed again; the temporary
    /// flip timer restarts with the new durations.
    /// </summary>
    public void OnGameControllerHasGeneratedANewTrueUnic(float temporaryFlipWaitDuration, float temporaryFlipSpoilDuration)
    {
        if (_timerExistsInCurrentMode)
        {
            if (!_timerPanelUIController.IsStarted)
            {
                _timerPanelUIController.RemoveTimeFreeze();
            }
            _boostPanelUIController.ChangeBoostPermission(BoosterTypeEnum.TimeFreeze, true);
            _timerPanelUIController.StartTimer();
        }

        _boostPanelUIController.ChangeBoostPermission(BoosterTypeEnum.Hint, true);
        _boostPanelUIController.ChangeBoostPermission(BoosterTypeEnum.UnicBomb, true);

        if (_temporaryFlipExistsInCurrentMode)
        {
            _hiddenTemporaryFlipTimer.Setup(temporaryFlipWaitDuration, temporaryFlipSpoilDuration);
            _hiddenTemporaryFlipTimer.StartTimer();
        }

        StartListeningToUserInput();

        if (UserDataManager.GameCompletion.Tuto.Step < 2)
        {
            StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasGeneratedANewTrueUnic));
        }
    }

    /// <summary>
    /// Only tutorial steps 0 to 5 react to a new false unic.
    /// </summary>
    public void OnGameControllerHasGeneratedANewFalseUnic()
    {
        if (UserDataManager.GameCompletion.Tuto.Step < 6)
        {
            StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasGeneratedANewFalseUnic));
        }
    }

    public float TimeLeftBeforeDualTime => _timerPanelUIController.TimeLeftBeforeDualStep;

    /// <summary>
    /// In dual-timer mode with time left before the dual step, the leftover time is animated into
    /// stock before GameController goes on; otherwise this waits one frame.
    /// </summary>
    public IEnumerator DoOnGameControllerHasFoundTrueUnicOutOfUnicRush()
    {
        StopListeningToUserInput();

        if (_timerExistsInCurrentMode &&
            _timerPanelUIController.SplitMode == TimerSplitModeEnum.Dual &&
            _timerPanelUIController.TimeLeftBeforeDualStep > 0.0f)
        {
            yield return StartCoroutine(_timerPanelUIController.DoWaitAnimationStockTimeOverDualStep());
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// The temporary flip timer stops because the hidden unic rush timer replaces it. Panels hide
    /// at once, and the rush panel and chevrons appear after delayPanels seconds.
    /// </summary>
    public IEnumerator DoOnGameControllerHasReachedUnicRush(float delayPanels)
    {
        StopListeningToUserInput();
        _adsManager.HideBannerAd();

        // Stop Temporary Flip because we will work with the hidden timer of unic rush mode
        if (_hiddenTemporaryFlipTimer != null && _hiddenTemporaryFlipTimer.IsStarted)
        {
            _hiddenTemporaryFlipTimer.StopTimer();
        }

        if (!_timerPanelUIController.IsStarted)
        {
            _timerPanelUIController.RemoveTimeFreeze();
        }

        HideGamePanels(0.3f, 0.2f, 0f);
        yield return new WaitForSeconds(delayPanels);
        StartCoroutine(_unicRushPanelUIController.DoDisplayPanel(0.5f));
        StartCoroutine(_chevronsBackPanelUIController.DoWaitDisplayChevrons());
    }

    /// <summary>
    /// Configures the visible timer with split markers and creates the hidden rush timer. Neither
    /// starts until OnValidateUnicRushButtonClick.
    /// </summary>
    public void SetupUnicRushTimer(float timerDuration, List<float> markerDurations, float hiddenTimerDuration)
    {
        _timerExistsInCurrentMode = true;
        _timerPanelUIController.ManySplitModeSetup(timerDuration, markerDurations);

        _hiddenUnicRushTimer = new HiddenUnicRushTimerController();
        _hiddenUnicRushTimer.Setup(hiddenTimerDuration);

        DebugHelper.Log("SETUP HIDDEN TIMER for: " + hiddenTimerDuration + " seconds.");
    }

    /// <summary>
    /// Spoil stops input itself. The skip path does not, because the timer-end path that leads to
    /// it has already stopped it.
    /// </summary>
    public void OnGameControllerWillHaveToSpoilTrueUnic()
    {
        StopListeningToUserInput();
        HideGamePanels(0.2f, 0.2f, 0f);
        DisplaySkipperStockPanel();
        _soundManager.PlayShowUnicSound();
        StartCoroutine(_spoilUnicPanelUIController.DoDisplayPanel());
    }

    public void OnGameControllerWillHaveToSkipTrueUnic()
    {
        HideGamePanels(0.2f, 0.2f, 0f);
        DisplaySkipperStockPanel();
        _soundManager.PlayShowUnicSound();

        // Same skipper cost rule as HandleTimerHasReachedEndInput, passed to the panel so it shows
        // the amount that will be spent.
        int skipperNeeded = _gameController.CurrentGameMode == GameModeEnum.UnlimitedFlip ?
                    ScriptableObjectsManager.Settings.NbSkipperConsumedUnlimitedFlip :
                    ScriptableObjectsManager.Settings.NbSkipperConsumedDefault;

        StartCoroutine(_skipUnicPanelUIController.DoDisplayPanel(skipperNeeded));
    }

    public void OnGameControllerRefillTimer(float percent = 1.0f)
    {
        _timerPanelUIController.RefillTimer(percent);
    }

    public void OnGameControllerAddTimeToTimer(float duration)
    {
        _timerPanelUIController.AddTimeToTimer(duration);
    }

    /// <summary>
    /// Requires SetupUnicRushTimer to have created the hidden timer; the duration is applied and
    /// the timer restarts from it.
    /// </summary>
    public void OnGameControllerRestartUnicRushHiddenTimer(float duration)
    {
        _hiddenUnicRushTimer.Setup(duration);
        _hiddenUnicRushTimer.StartTimer();
    }

    /// <summary>
    /// Banner and game panels go first; the vignette shows only after the quick chevron animation
    /// completes.
    /// </summary>
    public IEnumerator DoOnGameControllerHasReachedEndOfGame()
    {
        _adsManager.HideBannerAd();
        HideGamePanels(0.3f, 0.2f, 0f);
        yield return StartCoroutine(_chevronsBackPanelUIController.DoWaitQuickChevrons());
        _vignettePanelUIController.Display();
    }

    public void OnGameControllerReadyToDisplayScore(EndOfGameModeEnum endOfGameMode, float baseXP, float trueXPGain, float boosterXPGain, float currentLevelPreviousGainInCoins, float coinGain, int nbFullCoins, int nbWood, int nbGold)
    {
        StartCoroutine(_endOfGamePanelUIController.DoDisplayPanel(endOfGameMode, baseXP, trueXPGain, boosterXPGain, currentLevelPreviousGainInCoins, coinGain, nbFullCoins, nbWood, nbGold));
    }

    /// <summary>
    /// skipConfirm bypasses the confirmation panel and goes straight to the quit flow, including a
    /// possible interstitial.
    /// </summary>
    public void OnAbandonButtonClick(bool skipConfirm = false)
    {
        _soundManager.PlayButtonSound();

        if (!skipConfirm)
        {
            StartCoroutine(_confirmQuitPanelUIController.DoDisplayPanel());
        }
        else
        {
            HandleQuitGameInput();
        }
    }

    public void OnConfirmQuitButtonClick()
    {
        _soundManager.PlayButtonSound();
        // Confirming a quit costs the default number of skippers and logs the level as failed
        // before leaving.
        UserDataManager.GameCompletion.SkipperStock.ConsumeSkippers(ScriptableObjectsManager.Settings.NbSkipperConsumedDefault);
        AnalyticsManager.LogLevelFailEvent();

        HandleQuitGameInput();
    }

    public void OnCancelQuitButtonClick()
    {
        _soundManager.PlayButtonSound();
        StartCoroutine(_confirmQuitPanelUIController.DoHidePanel());
    }

    /// <summary>
    /// Pausing turns input off, which also freezes every timer in UpdateTimer until resume turns it
    /// back on.
    /// </summary>
    public void OnPauseButtonClick()
    {
        _soundManager.PlayButtonSound();
        _soundManager.PauseMusic();

        StopListeningToUserInput();

        StartCoroutine(_pausePanelUIController.DoDisplayPanel());
        StartCoroutine(_chevronsBackPanelUIController.DoWaitDisplayChevrons());

        HideGamePanels(0.3f, 0.2f, 0f);
    }

    public void OnResumeButtonClick()
    {
        _soundManager.PlayButtonSound();
        _soundManager.ResumeMusic();

        StartCoroutine(_pausePanelUIController.DoHidePanel());
        StartCoroutine(_chevronsBackPanelUIController.DoWaitHideChevrons());
        StartCoroutine(DoWaitDisplayGamePanels());

        // StartListeningToUserInput clears the press flag, so a press that began on the pause
        // panel is not read as a tap.
        StartListeningToUserInput();
    }

    /// <summary>
    /// The panel is hidden, then the flow branches on the mode it was shown with. Both booster
    /// intros grant the tutorial boosters before the preview opens; the crazy flip one previews
    /// UnlimitedFlip.
    /// </summary>
    public void OnTutorialStartOrContinueButtonClick()
    {
        StartCoroutine(_tutorialStartOrContinuePanelUIController.DoHidePanel());

        switch (_tutorialStartOrContinuePanelUIController.Mode)
        {
            case TutorialStartOrContinuePanelModeEnum.FirstStart:
                StartCoroutine(DoHandleGameStartInput(GameModeEnum.Normal));
                break;
            case TutorialStartOrContinuePanelModeEnum.ExplainMistake:
                StartCoroutine(DoHandleStartMistakeDemonstrationInput());
                break;
            case TutorialStartOrContinuePanelModeEnum.FirstStartWithTimer:
                StartCoroutine(DoHandleGameStartInput(GameModeEnum.Normal));
                break;
            case TutorialStartOrContinuePanelModeEnum.ExplainFlip:
                StartCoroutine(DoHandleStartFlipDemonstrationInput());
                break;
            case TutorialStartOrContinuePanelModeEnum.FirstStartWithBooster:
                UserDataManager.GameCompletion.TansacGiveTutoBoosters();
                StartCoroutine(_previewBoosterPanelUIController.DoDisplayPanel(GameModeEnum.Normal, true, 0.3f));
                break;
            case TutorialStartOrContinuePanelModeEnum.FirstStartWithCrazyFlip:
                UserDataManager.GameCompletion.TansacGiveTutoBoosters();
                StartCoroutine(_previewBoosterPanelUIController.DoDisplayPanel(GameModeEnum.UnlimitedFlip, false, 0.3f));
                break;
        }
    }

    /// <summary>
    /// The four booster handlers share one pattern. The &amp;&amp; runs the consumption only when
    /// the booster is allowed, so a disallowed tap spends nothing. A used booster is locked until
    /// GameController or the flip logic allows it again.
    /// </summary>
    public void OnBoosterTimeFreezeButtonClick()
    {
        if (_listenToUserInput)
        {
            if (_boostPanelUIController.IsBoostAllowed(BoosterTypeEnum.TimeFreeze) && UserDataManager.GameCompletion.AttemptTransacConsumeTimeFreezeBoost())
            {
                StartCoroutine(_timerPanelUIController.DoAlertTimeFreeze());
                _boostPanelUIController.ChangeBoostPermission(BoosterTypeEnum.TimeFreeze, false);
                _soundManager.PlayButtonSound();
                _soundManager.PlayTimeFreezeSound();
                TimeFreezeCounter++;
            }
            else
            {
                _boostPanelUIController.AlertOnBoostItem(BoosterTypeEnum.TimeFreeze);
                _soundManager.PlayErrorSound();
            }
        }
    }

    public void OnBoosterHintButtonClick()
    {
        if (_listenToUserInput)
        {
            if (_boostPanelUIController.IsBoostAllowed(BoosterTypeEnum.Hint) && UserDataManager.GameCompletion.AttemptTransacConsumeHintBoost())
            {
                _gameController.AttemptInputHint();
                _boostPanelUIController.ChangeBoostPermission(BoosterTypeEnum.Hint, false);
                _soundManager.PlayButtonSound();
                _soundManager.PlayHintSound();
                HintCounter++;
            }
            else
            {
                _boostPanelUIController.AlertOnBoostItem(BoosterTypeEnum.Hint);
                _soundManager.PlayErrorSound();
            }
        }
    }

    public void OnBoosterUnicBombButtonClick()
    {
        if (_listenToUserInput)
        {
            if (_boostPanelUIController.IsBoostAllowed(BoosterTypeEnum.UnicBomb) && UserDataManager.GameCompletion.AttemptTransacConsumeSkipUnicBoost())
            {
                // Input stops before the bomb plays out; it reopens when
                // OnGameControllerHasGeneratedANewTrueUnic calls StartListeningToUserInput.
                StopListeningToUserInput();
                _gameController.AttemptInputUnicBomb();
                _boostPanelUIController.ChangeBoostPermission(BoosterTypeEnum.UnicBomb, false);
                _soundManager.PlayButtonSound();
                _soundManager.PlayUnicBombSound();
                UnicBombCounter++;
            }
            else
            {
                _boostPanelUIController.AlertOnBoostItem(BoosterTypeEnum.UnicBomb);
                _soundManager.PlayErrorSound();
            }
        }
    }

    public void OnBoosterFlipBunchButtonClick()
    {
        if (_listenToUserInput)
        {
            if (_boostPanelUIController.IsBoostAllowed(BoosterTypeEnum.FlipBunch) && UserDataManager.GameCompletion.AttemptTransacConsumeAddFlipsBoost())
            {
                _flipPanelUIController.RefillFlipBunch();
                _boostPanelUIController.ChangeBoostPermission(BoosterTypeEnum.FlipBunch, false);
                FlipBunchCounter++;
            }
            else
            {
                // In Normal mode, before the crazy flip intro, a refused flip bunch also explains
                // why with a toast.
                if (_gameController.CurrentGameMode == GameModeEnum.Normal && !UserDataManager.GameCompletion.Tuto.HasLearnedAboutCrazyFlip)
                {
                    _messageBoxUIController.Toast(ScriptLocalization.desc.refuse_booster_bunchofflip_flipleft, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 2f);
                }

                _boostPanelUIController.AlertOnBoostItem(BoosterTypeEnum.FlipBunch);
                _soundManager.PlayErrorSound();
            }
        }
    }

    public void OnGetMoreUnlimitedTimeTokenButtonclick()
    {
        StartCoroutine(_chooseGameModePanelUIController.DoHidePanel());
        StartCoroutine(_buyGameModePanelUIController.DoDisplayPanel(GameModeEnum.UnlimitedTime, 0.3f));
    }

    public void OnGetMoreUnlimitedFlipTokenButtonclick()
    {
        StartCoroutine(_chooseGameModePanelUIController.DoHidePanel());
        StartCoroutine(_buyGameModePanelUIController.DoDisplayPanel(GameModeEnum.UnlimitedFlip, 0.3f));
    }

    public void OnChooseUnlimitedTimeModeButtonClick()
    {
        HandleHasChosenATokenGameModeInput(GameModeEnum.UnlimitedTime);
    }

    public void OnChooseUnlimitedFlipModeButtonClick()
    {
        HandleHasChosenATokenGameModeInput(GameModeEnum.UnlimitedFlip);
    }

    public void OnChooseNormalModeButtonClick()
    {
        StartCoroutine(_chooseGameModePanelUIController.DoHidePanel());
        StartCoroutine(_previewBoosterPanelUIController.DoDisplayPanel(GameModeEnum.Normal, false, 0.3f));
    }

    /// <summary>
    /// Mirrors the routing of DoOnGameControllerReadyToChooseMode: back from the preview returns to
    /// the tutorial panel that led there, or otherwise to the mode choice.
    /// </summary>
    public void OnBackFromPreviewBoosterButtonClick()
    {
        if (UserDataManager.GameCompletion.Tuto.Step == 2)
        {
            StartCoroutine(_previewBoosterPanelUIController.DoHidePanel());
            StartCoroutine(_tutorialStartOrContinuePanelUIController.DoDisplayPanel(TutorialStartOrContinuePanelModeEnum.FirstStartWithBooster, 0.3f));
        }
        else if (!UserDataManager.GameCompletion.Tuto.HasLearnedAboutCrazyFlip &&
                 UserDataManager.NbFilledDeckItem >= ScriptableObjectsManager.GameConfig.NbMinDeckItemToPlayUnlimitedFlip)
        {
            StartCoroutine(_previewBoosterPanelUIController.DoHidePanel());
            StartCoroutine(_tutorialStartOrContinuePanelUIController.DoDisplayPanel(TutorialStartOrContinuePanelModeEnum.FirstStartWithCrazyFlip, 0.3f));
        }
        else
        {
            StartCoroutine(_previewBoosterPanelUIController.DoHidePanel());
            StartCoroutine(_chooseGameModePanelUIController.DoDisplayPanel(0.3f));
        }
    }

    public void OnGetMoreBoosterButtonClick()
    {
        _soundManager.PlayButtonSound();
        StartCoroutine(DoOpenShop(ShopFilterEnum.Boosters));
    }

    public void OnValidatePreviewBoosterButtonClick()
    {
        StartCoroutine(_previewBoosterPanelUIController.DoHidePanel());
        StartCoroutine(DoHandleGameStartInput(_previewBoosterPanelUIController.ChosenGameMode));
    }

    public void OnBackFromBuyGameModePanelClick()
    {
        StartCoroutine(_buyGameModePanelUIController.DoHidePanel());
        StartCoroutine(_chooseGameModePanelUIController.DoDisplayPanel(0.3f));
    }

    /// <summary>
    /// The token check runs again on validate because the buy panel may or may not have completed a
    /// purchase. The refusal toast names the mode and the currency it uses: gold for UnlimitedTime,
    /// wood for UnlimitedFlip.
    /// </summary>
    public void OnValidateBuyGameModeTokenButtonClick()
    {
        if (UserDataManager.PlayerHasEnoughGameModeTokenOrTimeLeft(_buyGameModePanelUIController.ChosenGameMode))
        {
            StartCoroutine(_buyGameModePanelUIController.DoHidePanel());
            StartCoroutine(_previewBoosterPanelUIController.DoDisplayPanel(_buyGameModePanelUIController.ChosenGameMode, false, 0.3f));
        }
        else
        {
            string gameModeStr = _buyGameModePanelUIController.ChosenGameMode == GameModeEnum.UnlimitedTime ? ScriptLocalization.general.unlimited_time_title : ScriptLocalization.general.unlimited_flip_title;
            string coinStr = _buyGameModePanelUIController.ChosenGameMode == GameModeEnum.UnlimitedTime ? ScriptLocalization.general.gold_plural : ScriptLocalization.general.wood_plural;
            _messageBoxUIController.Toast(string.Format(ScriptLocalization.desc.not_enough_game_mode_token, gameModeStr, coinStr), ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 4.8f);
            _buyGameModePanelUIController.AlertNotEnoughToken();
        }
    }

    public void OnValidateSkipUnicButtonClick()
    {
        StartCoroutine(HandleSkipTrueUnicInput());
    }

    public void OnValidateSpoilUnicButtonClick()
    {
        StartCoroutine(HandleSpoilTrueUnicInput());
    }

    /// <summary>
    /// Flips are disabled for the rush. Both the visible and hidden rush timers start with input
    /// reopened.
    /// </summary>
    public void OnValidateUnicRushButtonClick()
    {
        StartCoroutine(_unicRushPanelUIController.DoHidePanel());
        StartCoroutine(_chevronsBackPanelUIController.DoWaitHideChevrons());
        _flipPanelUIController.DisableFlip();

        _gameController.AttemptInputValidateUnicRush();
        _timerPanelUIController.AnimationUnicRush();
        _timerPanelUIController.StartTimer();
        _hiddenUnicRushTimer.StartTimer();
        StartListeningToUserInput();
    }

    /// <summary>
    /// AttemptSkip runs first; the panel closes and the quit flow starts only when its state then
    /// accepts a skip to close.
    /// </summary>
    public void OnSkipEndOfGameButtonClick()
    {
        _endOfGamePanelUIController.AttemptSkip();

        if (_endOfGamePanelUIController.SkippableState == EndOfGamePanelUIController.SkippableStateEnum.AcceptSkipToClose)
        {
            StartCoroutine(_endOfGamePanelUIController.DoHidePanel());
            HandleQuitGameInput();
        }
    }

    /// <summary>
    /// Both flags are reset before each ad, so a result left from an earlier ad cannot grant a
    /// reward. The two handlers are added per showing and each removes itself when it fires; an ad
    /// closed before the end leaves the finished handler added, so it is removed first.
    /// </summary>
    public void OnWatchVideoButtonClick()
    {
        _hasJustWatchedAnAdUntilTheEnd = false;
        _hasJustClosedAnAd = false;

        if (_adsManager.IsRewardedVideoAdAvailable)
        {
            _adsManager.RewardedAdClosedEvent += AdsManager_RewardedAdClosedEvent;
            _adsManager.RewardedAdFinishedEvent -= AdsManager_RewardedAdFinishedEvent;
            _adsManager.RewardedAdFinishedEvent += AdsManager_RewardedAdFinishedEvent;

            _soundManager.PauseMusic();

            _adsManager.ShowRewardedVideoAd();
        }
        else
        {
            _messageBoxUIController.Show(ScriptLocalization.error.no_ad_available, ScriptLocalization.error.please_check_connection);
        }
    }

    private void AdsManager_RewardedAdFinishedEvent(object sender, System.EventArgs e)
    {
        _adsManager.RewardedAdFinishedEvent -= AdsManager_RewardedAdFinishedEvent;
        _hasJustWatchedAnAdUntilTheEnd = true;
    }

    private void AdsManager_RewardedAdClosedEvent(object sender, System.EventArgs args)
    {
        _adsManager.RewardedAdClosedEvent -= AdsManager_RewardedAdClosedEvent;

        _soundManager.ResumeMusic();

        _hasJustClosedAnAd = true;
    }

    /// <summary>
    /// Runs in Update. The reward goes to the no-skipper panel only after the close event, and only
    /// if the finished event came too; an ad closed early gives nothing.
    /// </summary>
    private void ManageAds()
    {
        if (_hasJustClosedAnAd)
        {
            _hasJustClosedAnAd = false;

            if (_hasJustWatchedAnAdUntilTheEnd)
            {
                _hasJustWatchedAnAdUntilTheEnd = false;
                _noSkipperAvailablePanelUIController.VideoHasBeenWatched();
            }
        }
    }

    /// <summary>
    /// Removes itself first, so a later interstitial close does not load the menu twice.
    /// </summary>
    private void AdsManager_InterstitialAdClosedEvent(object sender, System.EventArgs e)
    {
        _adsManager.InterstitialAdClosedEvent -= AdsManager_InterstitialAdClosedEvent;

        _soundManager.ResumeMusic();

        StartCoroutine(_globalControllers.GetComponent<TransitionUIController>().DoWaitTransitionBetweenScenesAndLoadScene("MenuScene"));
    }

    public void OnAskAFriendButtonClick()
    {
        StartCoroutine(GetComponent<SharingController>().DoTakeScreenshotAndShare(_globalControllers, SharingQualityEnum.HD, true, ScriptLocalization.general.sharing_title, ScriptLocalization.desc.sharing_content));
        // The friend is recorded as asked once sharing starts, without waiting for the share
        // coroutine to finish.
        _noSkipperAvailablePanelUIController.FriendHasBeenAsked();
    }

    public void OnContinueAfterTimeOverButtonClick()
    {
        StartCoroutine(_noSkipperAvailablePanelUIController.DoHidePanel());
        StartCoroutine(_chevronsBackPanelUIController.DoWaitHideChevrons());
        StartCoroutine(DoWaitDisplayGamePanels());

        // Ad and coin continues refill the timer fully, except in UnlimitedTime. Asking a friend
        // adds a fixed number of seconds. A skipper refill goes to the skip flow instead of
        // resuming play.
        switch (_noSkipperAvailablePanelUIController.ContinueReadiness)
        {
            case ContinueReadinessEnum.HasJustWatchedAnAds:
            case ContinueReadinessEnum.HasJustPaidCoins:
                if (_gameController.CurrentGameMode != GameModeEnum.UnlimitedTime)
                {
                    _timerPanelUIController.RefillTimer(1f);
                    _timerPanelUIController.StartTimer();
                }

                ContinueCounter++;
                StartListeningToUserInput();
                break;
            case ContinueReadinessEnum.SkipperRefilled:
                HandleWillHaveToSkipTrueUnicInput();
                break;
            case ContinueReadinessEnum.HasJustAskedAFriend:
                _timerPanelUIController.AddTimeToTimer(ScriptableObjectsManager.Settings.NbSecondsOfferedWhenAskingFriend);
                _timerPanelUIController.StartTimer();
                StartListeningToUserInput();
                break;
        }
    }



    #endregion

    #region Purchases events

    /// <summary>
    /// Real-money purchases can add tokens, so an open buy panel redraws its counts.
    /// </summary>
    private void PurchaseController_OnProductPurchasedEvent(object sender, ProductEventArgs e)
    {
        // Refresh shop view if shop is opened
        if (_buyGameModePanelUIController.isActiveAndEnabled)
        {
            _buyGameModePanelUIController.RefreshView();
        }
    }

    private void PurchaseController_OnVirtualMoneyItemPurchasedEvent(object sender, VirtualMoneyPurchaseEventArgs e)
    {
        // Refresh shop view if shop is opened
        if (_previewBoosterPanelUIController.isActiveAndEnabled)
        {
            _previewBoosterPanelUIController.RefreshView();
        }
        if (_buyGameModePanelUIController.isActiveAndEnabled)
        {
            _buyGameModePanelUIController.RefreshView();
        }
        // An open no-skipper panel is marked as continued only for the coin purchase that is the
        // continue item, not for other virtual money purchases.
        if (_noSkipperAvailablePanelUIController.isActiveAndEnabled && ScriptableObjectsManager.VirtualMoneyPurchaseLibrary.IsContinueWithCoinPurchase(e.VirtualMoneyPurchase))
        {
            _noSkipperAvailablePanelUIController.HasContinuedWithCoin();
        }
    }

    #endregion

    #region Helper

    private IEnumerator DoOpenShop(ShopFilterEnum shopFilter = ShopFilterEnum.NoFilter)
    {
        yield return StartCoroutine(_purchaseController.DoDisplayShop(shopFilter));
    }

    /// <summary>
    /// Clearing the press flag before listening means only presses that begin from now on can end
    /// as taps.
    /// </summary>
    public void StartListeningToUserInput()
    {
        _hasTouchPhaseBeginHappened = false;
        _listenToUserInput = true;
    }

    public void StopListeningToUserInput()
    {
        _listenToUserInput = false;
    }

    /// <summary>
    /// Hides the game panels, blocks input, then shows chevrons after 0.2 s and the tutorial panel
    /// 0.5 s later.
    /// </summary>
    private IEnumerator DoDisplayTutorialStartOrContinuePanel(TutorialStartOrContinuePanelModeEnum mode)
    {
        HideGamePanels(0.3f, 0.2f, 0f);
        _listenToUserInput = false;
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(_chevronsBackPanelUIController.DoWaitDisplayChevrons());
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(_tutorialStartOrContinuePanelUIController.DoDisplayPanel(mode, 0f));
    }

    #region HidePanel / DisplayPanel

    /// <summary>
    /// DOKill stops any running show tween first, so hide and show never fight over the same
    /// transform. InExpo starts slowly and speeds up as the panel leaves.
    /// </summary>
    private void HideBottomPanel(float duration = 1.0f)
    {
        _bottomPanelTransform.DOKill();
        _bottomPanelTransform.DOMoveY(_initialBottomPanelY, duration).SetEase(Ease.InExpo);
    }

    private IEnumerator DoWaitShowBottomPanel(float duration = 1.0f)
    {
        _bottomPanelTransform.DOKill();
        // The shown Y is the stored hidden Y minus the negative offset, so the panel rises by
        // exactly the offset; callers can wait for the tween to complete.
        yield return _bottomPanelTransform.DOMoveY(_initialBottomPanelY - _offsetBottomPanelYOutOfScreen, duration).SetEase(Ease.OutExpo).WaitForCompletion();
    }

    /// <summary>
    /// Timer and bottom panel animate in parallel and are not awaited; callers wait a fixed 1 s,
    /// whichever panels exist.
    /// </summary>
    private IEnumerator DoWaitDisplayGamePanels()
    {
        if (_timerExistsInCurrentMode)
        {
            StartCoroutine(_timerPanelUIController.DoWaitShow());
        }

        if (_boosterExistsInCurrentMode)
        {
            StartCoroutine(DoWaitShowBottomPanel());
        }

        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// The tutorial message panel is also hidden during steps 0 and 1; the timer and bottom panel
    /// hide only if the mode has them.
    /// </summary>
    private void HideGamePanels(float bottomPanelDuration = 0.3f, float timerPanelDuration = 0.2f, float timerPanelDelayDuration = 0.0f)
    {
        if (UserDataManager.GameCompletion.Tuto.Step < 2)
        {
            StartCoroutine(_tutorialBottomPanelUIController.DoHideMessagePanel());
        }

        if (_timerExistsInCurrentMode)
        {
            StartCoroutine(_timerPanelUIController.DoWaitHide(timerPanelDuration, timerPanelDelayDuration));
        }

        if (_boosterExistsInCurrentMode)
        {
            HideBottomPanel(bottomPanelDuration);
        }
    }

    #endregion

    private void DisplaySkipperStockPanel()
    {
        StartCoroutine(_skipperStockPanelUIController.DoWaitShow(0.2f));
    }

    private void HideSkipperStockPanel()
    {
        StartCoroutine(_skipperStockPanelUIController.DoWaitHide());
    }

    private void OnApplicationFocus(bool focusStatus)
    {
    }

    #endregion
}
