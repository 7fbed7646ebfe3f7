/*
 * Runs the main menu scene. On wake it finds the shared controllers, subscribes to purchase events
 * and parks the left menu off screen. The Start coroutine then starts a once-per-second chest
 * timer loop, sets up the pattern panel, slides the menu in and waits for any pending gift panel.
 * It then either runs the end-of-tutorial rating and notification prompts or hands control to the
 * tutorial step machine, and only after that opens input. Every tap handler checks two shared
 * fields, the input-open flag and the current input filter, and the tutorial narrows that filter
 * to one allowed tap at a time, moving on when that tap arrives.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuUIController : MonoBehaviour
{
    #region Sub Types
    /// <summary>
    /// Events that advance the menu tutorial. Each value is passed to DoWaitValidateTutorialStep,
    /// which hides the mask of the finished action, narrows _userInputFilter to the next allowed
    /// tap and shows that tap's mask. OnMenuStart is only sent from Start, when the saved tutorial
    /// step is 5 or lower.
    /// </summary>
    public enum TutorialStepValidationEnum
    {
        OnMenuStart,
        HasOpenedPatternPanel,
        HasBoughtFirstPatternPack,
        HasSelectedNewlyBoughtPatternPack,
        HasSwapPatternInDeck,
        HasClosedPatternPanel,
        HasPutASecondPackInDeck,
        HasOpenedPatternPanelViaNewSlot
    }
    #endregion

    #region Fields
    [Header("Panels UIControllers")]
    [SerializeField]
    private ChestsPanelUIController _chestsPanelUIController = null;
    [SerializeField]
    private PlayPanelUIController _playPanelUIController = null;
    [SerializeField]
    private PatternPanelUIController _patternPanelUIController = null;
    [SerializeField]
    private SkipperStockPanelUIController _skipperStockPanelUIController = null;
    [SerializeField]
    private VirtualMoneyStocksUIController _virtualMoneyStocksUIController = null;
    [SerializeField]
    private MenuEffectsUIController _menuEffectsUIController = null;
    // tutorial step 0 : follow instructor menu (show once)
    [SerializeField]
    private TutorialMaskUIController _tutorialMaskPlayButtonUIController = null;
    /// <summary>
    /// Shown at tutorial step 4 while no normal pack has been bought or swapping has not been
    /// learned, and hidden once the fold button opens the panel.
    /// </summary>
    [SerializeField]
    private TutorialMaskUIController _tutorialMaskOpenPatternPanelButtonUIController = null;
    // tutorial step 1 : follow instructor pattern panel (show once)
    [SerializeField]
    private TutorialMaskUIController _tutorialMaskClosePatternPanelButtonUIController = null;
    /// <summary>
    /// Shown after the swap step or the add-second-pack step, and hidden when the
    /// HasClosedPatternPanel step arrives.
    /// </summary>
    [SerializeField]
    private TutorialMaskUIController _tutorialMaskBrowseCollectionButtonUIController = null;
    /// <summary>
    /// Points at owned pack sub-collection 0, item 1, the only pack tap accepted under
    /// SelectNewlyBoughtPackOnly.
    /// </summary>
    [SerializeField]
    private TutorialMaskUIController _tutorialMaskSelectSecondOwnedPackButtonUIController = null;
    /// <summary>
    /// Points at deck slot index 0, the only deck tap accepted under SelectFirstDeckSlotOnly.
    /// </summary>
    [SerializeField]
    private TutorialMaskUIController _tutorialMaskSelectFirstSlotButtonUIController = null;
    /// <summary>
    /// Used at tutorial step 5 and points at deck slot index 1, the only deck tap accepted under
    /// OpenPanelViaNewSlotOnly.
    /// </summary>
    [SerializeField]
    private TutorialMaskUIController _tutorialMaskOpenPatternPanelViaSecondDeckSlotButtonUIController = null;
    // tutorial step 2 : follow instructor pattern panel (show once)
    [SerializeField]
    private TutorialMaskUIController _tutorialMaskSelectFirstOwnedPackButtonUIController = null;
    /// <summary>
    /// The tutorial bottom panel shows the blocking explanation messages that
    /// DoWaitValidateTutorialStep waits on before the tutorial setup finishes.
    /// </summary>
    [Header("Popup UIControllers")]
    [SerializeField]
    private TutorialBottomPanelUIController _tutorialBottomPanelUIController = null;
    /// <summary>
    /// Shown when a tapped chest is neither empty nor ready. Its ChestContentType and
    /// NbCoinsToAccelerate are read back in OnAccelerateChestButtonClick.
    /// </summary>
    [SerializeField]
    private OpenChestNowPanelUIController _openChestNowPanelUIController = null;
    /// <summary>
    /// Its OnRequestAnimateMenuPanelEvent is subscribed in Start only when a gift is waiting.
    /// </summary>
    [SerializeField]
    private ReceiveGiftPanelUIController _receiveGiftPanelUIController = null;
    /// <summary>
    /// Holds the selected pack, its prices and the enough-wood, enough-gold and enough-token flags
    /// that OnBuyPatternPackButtonClick checks in order.
    /// </summary>
    [SerializeField]
    private BrowseCollectionPanelUIController _browseCollectionPanelUIController = null;
    [SerializeField]
    private SettingsPanelUIController _settingsPanelUIController = null;
    /// <summary>
    /// Activated at most once, because the rated flag is saved as soon as the panel is displayed.
    /// </summary>
    [SerializeField]
    private RateGamePanelUIController _rateGamePanelUIController = null;

    /// <summary>
    /// Moved 300 units left in Awake and slid back to its saved x in Start.
    /// </summary>
    [Space(20f)]
    [SerializeField]
    private Transform _leftMenuPanel = null;
    [SerializeField]
    private AchievementsButtonUIController _achievementsPanelUIController;

    /// <summary>
    /// Found by name in Awake. Every shared manager below, and the notifications manager, is read
    /// from its components, so the menu expects that object to exist before it wakes.
    /// </summary>
    private GameObject _globalControllers;
    private SoundManager _soundManager;
    private AdsManager _adsManager;
    private TransitionUIController _transitionUIController;
    private MessageBoxUIController _messageBoxUIController;
    private PurchaseController _purchaseController;
    /// <summary>
    /// Designed x of the left menu, saved before the off-screen offset is applied so Start can
    /// return the menu to it.
    /// </summary>
    private float _initialLeftMenuPositionX;

    // monitor chests coroutine
    private Coroutine _monitorChestsCoroutine;
    /// <summary>
    /// Created once per StartMonitoringChests and yielded on every loop pass, so each tick does not
    /// allocate a new wait.
    /// </summary>
    private WaitForSeconds _waitMonitorChestsInterval;
    /// <summary>
    /// Loop condition of MonitorChests. Clearing it ends the loop at its next check even if the
    /// coroutine has not been stopped.
    /// </summary>
    private bool _monitorChests;

    // user action prevention
    private Boolean _listenToUserInput;
    /// <summary>
    /// The single allowed action while the tutorial runs. NoFilter allows every handler, and each
    /// tutorial value lets through only the tap that matches it.
    /// </summary>
    private MenuInputModeEnum _userInputFilter;
    #endregion

    #region Methods
    // monobehaviour
    private void Awake()
    {
        // init
        _listenToUserInput = false;
        // The filter starts open, but no tap is handled until Start sets _listenToUserInput at its
        // very end.
        _userInputFilter = MenuInputModeEnum.NoFilter;

        // prepare left menu panel
        _initialLeftMenuPositionX = _leftMenuPanel.position.x;
        // A zero-duration tween places the panel 300 units left of its designed position, ready
        // for the 0.8 s slide in Start.
        _leftMenuPanel.DOMoveX(_initialLeftMenuPositionX - 300f, 0f);

        // load helper object
        _globalControllers = GameObject.Find("Global Controllers");
        _soundManager = _globalControllers.GetComponent<SoundManager>();
        _adsManager = _globalControllers.GetComponent<AdsManager>();
        _transitionUIController = _globalControllers.GetComponent<TransitionUIController>();
        _messageBoxUIController = _globalControllers.GetComponent<MessageBoxUIController>();
        // Both purchase events below are removed again in OnDestroy.
        _purchaseController = _globalControllers.GetComponent<PurchaseController>();

        // listen to purchases for normal shop
        _purchaseController.OnProductPurchasedEvent += PurchaseController_OnProductPurchasedEvent;

        // listen to purchases for virtual money items
        _purchaseController.OnVirtualMoneyItemPurchasedEvent += PurchaseController_OnVirtualMoneyItemPurchasedEvent;
    }

    /// <summary>
    /// The order matters here: the chests and deck views are prepared first, the gift panel is
    /// awaited, and then the prompts or tutorial run. Input is opened only after the tutorial's
    /// first step, including any blocking message, has finished.
    /// </summary>
    private IEnumerator Start()
    {
        // mandatory for scene loaded async mode
        ApplicationHelper.SetActiveScene(gameObject.scene);

        // prepare world
        StartMonitoringChests();

        // music handle
        _soundManager.StopMusic();

        // setup pattern panel
        StartCoroutine(_patternPanelUIController.DoSetup(this));

        // before displaying skipper gift, shake it after animation of left menu to illustrate utility
        if (UserDataManager.GameCompletion.Tuto.Step > 0) yield return new WaitForSeconds(0.3f);
        // When the tutorial has started (step above 0), the 0.3 s wait above delays both this
        // shake and the menu slide.
        StartCoroutine(_skipperStockPanelUIController.DoWaitShow(0.8f));
        // OutExpo makes the menu arrive fast and settle slowly over 0.8 s.
        _leftMenuPanel.DOMoveX(_initialLeftMenuPositionX, 0.8f).SetEase(Ease.OutExpo);

        // The event subscription is made before the panel is shown so that its currency, chest,
        // slot and forced-pack animations reach the handler below.
        if (UserDataManager.PlayerHasAwaitingGift())
        {
            // receive gift panel : parametrize to animate virtual money flows
            _receiveGiftPanelUIController.OnRequestAnimateMenuPanelEvent += ReceiveGiftPanel_OnRequestAnimateMenuPanelEvent;
            // Waiting here keeps the tutorial masks and the prompts from appearing on top of the
            // gift panel.
            yield return StartCoroutine(_receiveGiftPanelUIController.DoDisplayPanel());
        }

        // step 0 - 3 : tutorial menu level - guide player to play button
        if (UserDataManager.GameCompletion.Tuto.Step > 5)
        {
            // tutorial is ended, full menu control is unlocked
            _userInputFilter = MenuInputModeEnum.NoFilter;

            // music handle
            _soundManager.PlayMenuTheme();

            // ask for notifications if they dismmissed the request prompt, the player should play indefinitly to prevent request prompting
            if (!UserDataManager.GameCompletion.UserHasBeenAskedToAllowNotifications)
            {
                // The notification request is made only when something is worth notifying about: a
                // skipper stock below capacity or a chest timer still running. For example, a
                // stock of 2 out of 3 prompts, while a full stock with both chests ready does not.
                if (UserDataManager.GameCompletion.SkipperStock.CurrentStock < UserDataManager.GameCompletion.SkipperStock.StockSize)
                {
                    // init notifications
                    NotificationsManager notifManager = _globalControllers.GetComponent<NotificationsManager>();
                    // Both branches record the request straight after Init, so the check above
                    // skips this block on every later start.
                    notifManager.Init();
                    UserDataManager.GameCompletion.TransacUserHasBeenAskedToAllowNotifications();
                }
                else if (UserDataManager.GameCompletion.ChestCollection.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Gold) > 0f || UserDataManager.GameCompletion.ChestCollection.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood) > 0f)
                {
                    // init notifications
                    NotificationsManager notifManager = _globalControllers.GetComponent<NotificationsManager>();
                    // Same request as the branch above, reached when the skipper stock is full but
                    // a wood or gold chest is still counting down.
                    notifManager.Init();
                    UserDataManager.GameCompletion.TransacUserHasBeenAskedToAllowNotifications();
                }
            }

            // ask for rating
            if (!UserDataManager.GameCompletion.UserHasBeenAskedForRating)
            {
                // test some conditions to see if user deserves beeing asked for rating
                if (UserDataManager.GameCompletion != null && UserDataManager.GameCompletion.LevelCollection != null && UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel != null)
                {
                    // The index is zero-based, hence the +1. With AskForRatingLevel at 5, an index
                    // of 4 passes.
                    int levelIndex = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.Index;
                    if ((levelIndex + 1) >= ScriptableObjectsManager.Settings.AskForRatingLevel)
                    {
                        // This is the player's progress through the current level, as XP over that
                        // level's XPBound from the game config. The comparison below is strict, so
                        // a share exactly equal to AskForRatingXPPct does not prompt.
                        float xpPct = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.XP / ScriptableObjectsManager.GameConfig.LevelConfigs[levelIndex].XPBound;
                        if (xpPct > ScriptableObjectsManager.Settings.AskForRatingXPPct)
                        {
                            // ask for rating
                            _rateGamePanelUIController.gameObject.SetActive(true);
                            _rateGamePanelUIController.DisplayPanel();
                            // The flag is saved at display time, whatever the player answers, so
                            // the prompt appears at most once.
                            UserDataManager.GameCompletion.TransacUserHasBeenAskedForRating();
                        }
                    }
                }
            }
        }
        else
        {
            // Tutorial steps 0 to 5 take this path. Start waits for the step setup, including any
            // blocking explanation message, before input is enabled.
            yield return StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.OnMenuStart));
        }

        // enable user inputs
        _listenToUserInput = true;
    }

    /// <summary>
    /// The skipper stock view is refreshed every frame rather than on events.
    /// </summary>
    private void Update()
    {
        // refresh skipper stock
        _skipperStockPanelUIController.RefreshView();

        // back button to quit app
        if (ApplicationHelper.IsSceneCurrent("MenuScene") && Input.GetKeyUp(KeyCode.Escape))
        {
            // The Escape key maps to the Android back button. Checking the current scene means the
            // key only quits while the menu scene is the active one.
            Application.Quit();
        }
    }

    /// <summary>
    /// Stops the chest loop and removes both purchase handlers, so later purchase events do not
    /// call into this destroyed menu.
    /// </summary>
    private void OnDestroy()
    {
        StopMonitoringChests();

        if (_purchaseController != null)
        {
            _purchaseController.OnProductPurchasedEvent -= PurchaseController_OnProductPurchasedEvent;
            _purchaseController.OnVirtualMoneyItemPurchasedEvent -= PurchaseController_OnVirtualMoneyItemPurchasedEvent;
        }
    }

    // method to wait to go in game
    public void OnPlayButtonClick()
    {
        // StartNewGameOnly is the tutorial filter that allows only Play. Every other tutorial
        // filter ignores the tap.
        if (_listenToUserInput)
        {
            if (_userInputFilter == MenuInputModeEnum.NoFilter || _userInputFilter == MenuInputModeEnum.StartNewGameOnly)
            {
                // go to game scene
                StartCoroutine(DoWaitGoToGameScene());
            }
        }
    }

    /// <summary>
    /// The menu music stops and the play sound starts before the scene transition. GenerateMusic is
    /// called here, before the game scene loads.
    /// </summary>
    private IEnumerator DoWaitGoToGameScene()
    {
        // music handle
        _soundManager.StopMusic();
        _soundManager.GenerateMusic();
        _soundManager.PlayPlaySound();

        // go to gameplay
        yield return StartCoroutine(_transitionUIController.DoWaitTransitionBetweenScenesAndLoadScene("GameScene"));
    }

    /// <summary>
    /// Receives animation requests from the gift panel as it hands out each reward.
    /// </summary>
    private void ReceiveGiftPanel_OnRequestAnimateMenuPanelEvent(object sender, AnimateMenuPanelEventArgs e)
    {
        switch (e.AnimateMenuPanelType)
        {
            case AnimateMenuPanelEventArgsEnum.None:
                break;
            // The flow starts at the current gift panel and ends at the chest of the same
            // currency.
            case AnimateMenuPanelEventArgsEnum.Chest:
                // prepare parameters for flow animation
                float shiftAngleXAtMinScreenSize = -200f * (Screen.width / 1080f);
                // Both offsets scale from a 1080x1920 reference; an int screen size divided by a
                // float constant gives a float. On a 720-wide screen the x offset is -200 × 0.667
                // ≈ -133. Wood bends the flow by -280 × scale on y, and any other currency by +280
                // × scale.
                float shiftAngleYAtMinScreenSize = (e.VirtualMoneyType == VirtualMoneyTypeEnum.Wood ? -280f : +280f) * (Screen.height / 1920f);
                // animate in menu top panel
                StartCoroutine(_menuEffectsUIController.DoPopVirtualMoneyFlow(
                    e.VirtualMoneyType, _receiveGiftPanelUIController.CurrentGiftPanelUIController, _chestsPanelUIController.Chest(e.VirtualMoneyType),
                    e.AddedValue, 0.5f,
                    shiftAngleXAtMinScreenSize, shiftAngleYAtMinScreenSize
                    ));
                break;
            // Only the stock counter is animated, by the added amount, with no flying flow.
            case AnimateMenuPanelEventArgsEnum.VirtualMoney:
                // alert money value changed
                _virtualMoneyStocksUIController.AlertValueIsChanging(e.VirtualMoneyType, e.AddedValue);
                break;
            // Not awaited, so several gift rewards can animate at the same time.
            case AnimateMenuPanelEventArgsEnum.UnlockDeckSlot:
                // animate new unlocked deck item
                StartCoroutine(_patternPanelUIController.DoAlertNewSlotIsUnlocking());
                break;
            // Hands the pack ID to the pattern panel, which places it in an empty deck slot if one
            // is free.
            case AnimateMenuPanelEventArgsEnum.ForcePatternPackInDeck:
                // to ensure the integrity of the deck (player was owning only a non-chosen pack on level up, let him use this pack)
                StartCoroutine(_patternPanelUIController.DoAlertForcePatternPackInEmptySlotIfAny(e.PatternPackID));
                break;
        }
    }

    /// <summary>
    /// The tutorial state machine. Each case hides the mask of the action just finished after 0.3
    /// s, sets the one allowed input and starts showing the next mask without waiting for it. Only
    /// the explanation messages are awaited. The persisted Tuto.Step and the learned flags decide
    /// which branch is taken at menu start.
    /// </summary>
    private IEnumerator DoWaitValidateTutorialStep(TutorialStepValidationEnum validationStep)
    {
        switch (validationStep)
        {
            // possible actions in this step : open pattern panel (unlocking next step) or play
            case TutorialStepValidationEnum.OnMenuStart:
                // Before step 4 the only lesson is to play, so only the Play button is unmasked.
                if (UserDataManager.GameCompletion.Tuto.Step < 4)
                {
                    _userInputFilter = MenuInputModeEnum.StartNewGameOnly;
                    _tutorialMaskPlayButtonUIController.gameObject.SetActive(true);
                    _tutorialMaskPlayButtonUIController.Show();
                }
                else if (UserDataManager.GameCompletion.Tuto.Step == 4)
                {
                    // action available only after level 4
                    if (UserDataManager.GameCompletion.NbNormalPatternPackBought == 0)
                    {
                        // Step 4 with no pack bought yet: the player must open the panel and then
                        // go on to browse and buy.
                        _userInputFilter = MenuInputModeEnum.OpenPatternPanelOnly;
                        _tutorialMaskOpenPatternPanelButtonUIController.gameObject.SetActive(true);
                        _tutorialMaskOpenPatternPanelButtonUIController.Show();
                    }
                    else if(!UserDataManager.GameCompletion.Tuto.HasLearnedToSwapPackInDeck)
                    {
                        // A pack is bought but the swap has not been learned, for example after
                        // leaving mid-tutorial. Opening the panel again leads to
                        // HasOpenedPatternPanel, which sees a bought pack and skips straight to
                        // selecting it.
                        _userInputFilter = MenuInputModeEnum.OpenPatternPanelOnly;
                        _tutorialMaskOpenPatternPanelButtonUIController.gameObject.SetActive(true);
                        _tutorialMaskOpenPatternPanelButtonUIController.Show();
                    }
                    else
                    {
                        // play
                        _userInputFilter = MenuInputModeEnum.StartNewGameOnly;
                        // At step 4 with the swap learned, only Play remains, and its explanation
                        // is awaited before Start opens input.
                        _tutorialMaskPlayButtonUIController.gameObject.SetActive(true);
                        _tutorialMaskPlayButtonUIController.Show();

                        // display explanation popup
                        yield return StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewBlockingMessage(ScriptLocalization.tuto.explain_newpack_play,
                            0.6f));
                    }
                }
                else if (UserDataManager.GameCompletion.Tuto.Step == 5)
                {
                    // Step 5 teaches putting a second pack into the newly unlocked deck slot,
                    // entered through deck slot index 1.
                    if (!UserDataManager.GameCompletion.Tuto.HasLearnedToAddPackInDeck)
                    {
                        _userInputFilter = MenuInputModeEnum.OpenPanelViaNewSlotOnly;
                        _tutorialMaskOpenPatternPanelViaSecondDeckSlotButtonUIController.gameObject.SetActive(true);
                        _tutorialMaskOpenPatternPanelViaSecondDeckSlotButtonUIController.Show();
                    }
                    else
                    {
                        // play
                        _userInputFilter = MenuInputModeEnum.StartNewGameOnly;
                        _tutorialMaskPlayButtonUIController.gameObject.SetActive(true);
                        _tutorialMaskPlayButtonUIController.Show();

                        // display explanation popup
                        yield return StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewBlockingMessage(ScriptLocalization.tuto.explain_twopacks_play,
                            0.6f));
                    }
                }
                break;
            // Reached from the fold button under OpenPatternPanelOnly. The number of packs bought
            // decides whether the next lesson is buying or selecting.
            case TutorialStepValidationEnum.HasOpenedPatternPanel:
                _tutorialMaskOpenPatternPanelButtonUIController.Hide(0.3f);
                if (UserDataManager.GameCompletion.NbNormalPatternPackBought == 0)
                {
                    _userInputFilter = MenuInputModeEnum.BrowseCollectionOnly;
                    // Started without waiting, so this coroutine finishes while the mask is still
                    // appearing.
                    StartCoroutine(_tutorialMaskBrowseCollectionButtonUIController.DoShow(1.6f));
                }
                else
                {
                    _userInputFilter = MenuInputModeEnum.SelectNewlyBoughtPackOnly;
                    StartCoroutine(_tutorialMaskSelectSecondOwnedPackButtonUIController.DoShow(1.6f));
                }
                break;
            // Sent from the buy handler when the first normal pack has just been bought.
            case TutorialStepValidationEnum.HasBoughtFirstPatternPack:
                _tutorialMaskBrowseCollectionButtonUIController.Hide(0.3f);
                _userInputFilter = MenuInputModeEnum.SelectNewlyBoughtPackOnly;
                StartCoroutine(_tutorialMaskSelectSecondOwnedPackButtonUIController.DoShow(0.8f));
                break;
            // Next, deck slot 0 must be tapped so the selected pack takes its place.
            case TutorialStepValidationEnum.HasSelectedNewlyBoughtPatternPack:
                _tutorialMaskSelectSecondOwnedPackButtonUIController.Hide(0.3f);
                _userInputFilter = MenuInputModeEnum.SelectFirstDeckSlotOnly;
                StartCoroutine(_tutorialMaskSelectFirstSlotButtonUIController.DoShow(0.8f));
                break;
            // This completes the swap lesson. The flag is saved at once, so a relaunch at step 4
            // takes the play branch at menu start.
            case TutorialStepValidationEnum.HasSwapPatternInDeck:
                _tutorialMaskSelectFirstSlotButtonUIController.Hide(0.3f);
                _userInputFilter = MenuInputModeEnum.ClosePatternPanelOnly;
                UserDataManager.GameCompletion.Tuto.HasLearnedToSwapPackInDeck = true;
                UserDataManager.SaveGameCompletion();
                StartCoroutine(_tutorialMaskClosePatternPanelButtonUIController.DoShow(0.8f));
                break;
            // The panel is closed, so only Play is allowed now. The explanation text depends on
            // the saved step, and no message is shown for other step values.
            case TutorialStepValidationEnum.HasClosedPatternPanel:
                _tutorialMaskClosePatternPanelButtonUIController.Hide(0.3f);
                _userInputFilter = MenuInputModeEnum.StartNewGameOnly;
                StartCoroutine(_tutorialMaskPlayButtonUIController.DoShow(1f));
                // explanations according to tutorial step
                if (UserDataManager.GameCompletion.Tuto.Step == 4)
                {
                    yield return StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewBlockingMessage(ScriptLocalization.tuto.explain_newpack_play,
                        0.6f));
                }
                else if (UserDataManager.GameCompletion.Tuto.Step == 5)
                {
                    yield return StartCoroutine(_tutorialBottomPanelUIController.DoDisplayNewBlockingMessage(ScriptLocalization.tuto.explain_twopacks_play,
                        0.6f));
                }
                break;
            // Entered from deck slot 1 at step 5. The next allowed tap is owned pack
            // sub-collection 0, item 0.
            case TutorialStepValidationEnum.HasOpenedPatternPanelViaNewSlot:
                _tutorialMaskOpenPatternPanelViaSecondDeckSlotButtonUIController.Hide(0.3f);
                _userInputFilter = MenuInputModeEnum.SelectFirstOwnedPackOnly;
                StartCoroutine(_tutorialMaskSelectFirstOwnedPackButtonUIController.DoShow(1.6f));
                break;
            // This completes the add-pack lesson. The flag is saved at once, so a relaunch at step
            // 5 takes the play branch at menu start.
            case TutorialStepValidationEnum.HasPutASecondPackInDeck:
                _tutorialMaskSelectFirstOwnedPackButtonUIController.Hide(0.3f);
                _userInputFilter = MenuInputModeEnum.ClosePatternPanelOnly;
                UserDataManager.GameCompletion.Tuto.HasLearnedToAddPackInDeck = true;
                UserDataManager.SaveGameCompletion();
                StartCoroutine(_tutorialMaskClosePatternPanelButtonUIController.DoShow(0.8f));
                break;
        }
        // The final yield makes every case, even those without a blocking message, pass at least
        // one frame before Start goes on.
        yield return null;
    }

    /// <summary>
    /// Any store purchase may change the currency balances, so the stocks are redrawn. The deck is
    /// redrawn only when the product ID matches the unlock-next-slot item in the purchase library.
    /// </summary>
    private void PurchaseController_OnProductPurchasedEvent(object sender, ProductEventArgs e)
    {
        _virtualMoneyStocksUIController.RefreshView();

        // if next slot unlocked, refresh deck view
        if (e.Product.definition.id == ScriptableObjectsManager.InAppPurchaseLibrary.UnlockNextSlot.ID)
        {
            _patternPanelUIController.RefreshDeckView();
        }
    }

    private void PurchaseController_OnVirtualMoneyItemPurchasedEvent(object sender, VirtualMoneyPurchaseEventArgs e)
    {
        _virtualMoneyStocksUIController.RefreshView();
    }
    #endregion

    #region ClickableMethods
    /// <summary>
    /// The shop opens only when no tutorial filter is active.
    /// </summary>
    public void OnShopButtonClick()
    {
        if (_listenToUserInput)
        {
            // filter ok
            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                StartCoroutine(DoOpenShop());
            }
        }
    }

    /// <summary>
    /// Shared by the shop, coin and skipper buttons and by the redirects on failed spends. Without
    /// an argument the shop shows every item.
    /// </summary>
    private IEnumerator DoOpenShop(ShopFilterEnum shopFilter = ShopFilterEnum.NoFilter)
    {
        yield return StartCoroutine(_purchaseController.DoDisplayShop(shopFilter));
    }

    /// <summary>
    /// The button sound plays even when the filter then blocks the panel.
    /// </summary>
    public void OnSettingsButtonClick()
    {
        if (_listenToUserInput)
        {
            // sound button
            _soundManager.PlayButtonSound();

            // filter ok
            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                _settingsPanelUIController.gameObject.SetActive(true);
                _settingsPanelUIController.DisplayPanel();
            }
        }
    }

    public void OnAchievementsButtonClick()
    {
        if (_listenToUserInput)
        {
            // sound button
            _soundManager.PlayButtonSound();

            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                _achievementsPanelUIController.HandleInputAchievementsButtonClick();
            }
        }
    }

    public void OnCoinButtonClick()
    {
        if (_listenToUserInput)
        {
            // sound button
            _soundManager.PlayButtonSound();

            // filter ok
            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                StartCoroutine(DoOpenShop(ShopFilterEnum.CoinsOnly));
            }
        }
    }

    /// <summary>
    /// The skipper shop opens only in two cases: the stock size is still below
    /// NbSkipperStockIncrease_2, or the stock reports that it accepts a refill. Otherwise only the
    /// button sound plays.
    /// </summary>
    public void OnSkipperStockButtonClick()
    {
        if (_listenToUserInput)
        {
            // sound button
            _soundManager.PlayButtonSound();

            // filter ok
            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                // shop is available only if size remains to its minimum, or player has at least one item bought to refill it
                if (UserDataManager.GameCompletion.SkipperStock.StockSize < ScriptableObjectsManager.Settings.NbSkipperStockIncrease_2
                    || UserDataManager.GameCompletion.SkipperStock.AcceptRefill)
                {
                    StartCoroutine(DoOpenShop(ShopFilterEnum.SkippersOnly));
                }
            }
        }
    }

    // monitor chests for toggle interactable (coroutine) - keep it for each chest opening
    private IEnumerator MonitorChests()
    {
        // Each pass recomputes the seconds left from the saved chest data, then redraws both chest
        // timers once per second.
        while (_monitorChests)
        {
            // update visual
            UserDataManager.GameCompletion.ChestCollection.UpdateNbSecondsLeft();
            _chestsPanelUIController.Chest(VirtualMoneyTypeEnum.Wood).RefreshTimeBasedView();
            _chestsPanelUIController.Chest(VirtualMoneyTypeEnum.Gold).RefreshTimeBasedView();
            yield return _waitMonitorChestsInterval;
        }
    }

    /// <summary>
    /// Calling Stop first keeps only one loop running, even when this is called again after a chest
    /// opens. The full chest view is redrawn once before the cheaper per-second timer refreshes
    /// start.
    /// </summary>
    private void StartMonitoringChests()
    {
        StopMonitoringChests();

        _chestsPanelUIController.RefreshView();

        _waitMonitorChestsInterval = new WaitForSeconds(1f);
        _monitorChests = true;
        _monitorChestsCoroutine = StartCoroutine(MonitorChests());
    }

    /// <summary>
    /// Clearing the flag alone would end the loop only after its current wait. StopCoroutine ends
    /// it at once, and the handle is cleared so a repeated call does nothing.
    /// </summary>
    private void StopMonitoringChests()
    {
        _monitorChests = false;
        if (_monitorChestsCoroutine != null)
        {
            StopCoroutine(_monitorChestsCoroutine);
            _monitorChestsCoroutine = null;
        }
    }

    /// <summary>
    /// The three cases are checked in order. An empty chest only plays a refusal alert, a ready
    /// chest opens for free, and a chest still counting down offers the open-now panel.
    /// </summary>
    public void OnWoodChestButtonClick()
    {
        if (_listenToUserInput)
        {
            // sound button
            _soundManager.PlayButtonSound();

            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                if (UserDataManager.GameCompletion.ChestCollection.IsChestEmpty(VirtualMoneyTypeEnum.Wood))
                {
                    _chestsPanelUIController.Chest(VirtualMoneyTypeEnum.Wood).AlertRefuseInputWhenEmpty();
                }
                else if (UserDataManager.GameCompletion.ChestCollection.IsChestReady(VirtualMoneyTypeEnum.Wood))
                {
                    StartCoroutine(DoForceOpenChests(true, false));
                }
                else
                {
                    StartCoroutine(_openChestNowPanelUIController.DoDisplayPanel(VirtualMoneyTypeEnum.Wood));
                }
            }
        }
    }

    /// <summary>
    /// Same three-way choice as the wood chest, for the gold chest.
    /// </summary>
    public void OnGoldChestButtonClick()
    {
        if (_listenToUserInput)
        {
            // sound button
            _soundManager.PlayButtonSound();

            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                if (UserDataManager.GameCompletion.ChestCollection.IsChestEmpty(VirtualMoneyTypeEnum.Gold))
                {
                    _chestsPanelUIController.Chest(VirtualMoneyTypeEnum.Gold).AlertRefuseInputWhenEmpty();
                }
                else if (UserDataManager.GameCompletion.ChestCollection.IsChestReady(VirtualMoneyTypeEnum.Gold))
                {
                    StartCoroutine(DoForceOpenChests(false, true));
                }
                else
                {
                    StartCoroutine(_openChestNowPanelUIController.DoDisplayPanel(VirtualMoneyTypeEnum.Gold));
                }
            }
        }
    }

    /// <summary>
    /// Input is closed for the whole sequence. The chest amounts are read for the animations before
    /// TransacOpenChests saves the opening, and monitoring stays stopped meanwhile so the timer
    /// views are not redrawn mid-animation. When both chests open, they animate one after the
    /// other.
    /// </summary>
    private IEnumerator DoForceOpenChests(bool openWoodChest, bool openGoldChest)
    {
        _listenToUserInput = false;

        // open wood chest ?
        if (openWoodChest)
        {
            // prepare world
            StopMonitoringChests();

            // open chest sound
            _soundManager.PlayOpenChestSound();

            // animate
            float shiftAngleXAtMinScreenSize = 300f * (Screen.width / 1080f);
            // These are the reference-screen offsets. For example, a 540x960 screen gives x = 300
            // × 0.5 = 150 and y = 450 × 0.5 = 225.
            float shiftAngleYAtMinScreenSize = 450f * (Screen.height / 1920f);
            yield return StartCoroutine(_menuEffectsUIController.DoPopVirtualMoneyFlow(
                VirtualMoneyTypeEnum.Wood, _chestsPanelUIController.Chest(VirtualMoneyTypeEnum.Wood), _virtualMoneyStocksUIController.VirtualMoneyStock(VirtualMoneyTypeEnum.Wood), UserDataManager.GameCompletion.ChestCollection.NbWoodInChest,
                1.6f,
                shiftAngleXAtMinScreenSize, shiftAngleYAtMinScreenSize));
        }

        // open gold chest ?
        if (openGoldChest)
        {
            // prepare world
            StopMonitoringChests();

            // open chest sound
            _soundManager.PlayOpenChestSound();

            // animate
            float shiftAngleXAtMinScreenSize = 300f * (Screen.width / 1080f);
            // Same offsets as for the wood chest, so both flows follow matching curves.
            float shiftAngleYAtMinScreenSize = 450f * (Screen.height / 1920f);
            yield return StartCoroutine(_menuEffectsUIController.DoPopVirtualMoneyFlow(
                VirtualMoneyTypeEnum.Gold, _chestsPanelUIController.Chest(VirtualMoneyTypeEnum.Gold), _virtualMoneyStocksUIController.VirtualMoneyStock(VirtualMoneyTypeEnum.Gold), UserDataManager.GameCompletion.ChestCollection.NbGoldInChest,
                1.6f,
                shiftAngleXAtMinScreenSize, shiftAngleYAtMinScreenSize));
        }

        // backup in user data
        UserDataManager.GameCompletion.TransacOpenChests(openWoodChest, openGoldChest);

        // resume monitoring
        StartMonitoringChests();

        // update virtual money stocks
        _virtualMoneyStocksUIController.RefreshView();

        // Input reopens only once the stocks have been refreshed.
        _listenToUserInput = true;
    }

    /// <summary>
    /// No input check is made here, because the tap comes from the open-now panel. The chest type
    /// saved in that panel decides which chest opens.
    /// </summary>
    public void OnAccelerateChestButtonClick()
    {
        VirtualMoneyTypeEnum chestType = _openChestNowPanelUIController.ChestContentType;
        // Stays true when the chest became ready while the panel was open, since no coins are
        // charged then.
        bool canConsumeCoins = true;
        // do not consume coins if chest is already ready (opened automatically)
        if (!UserDataManager.GameCompletion.ChestCollection.IsChestReady(chestType))
        {
            // consume coins
            if (!UserDataManager.GameCompletion.AttemptTransacConsumeCoins(_openChestNowPanelUIController.NbCoinsToAccelerate))
            {
                // The coins could not be taken: the chest stays closed, and the shop opens
                // filtered to coins.
                canConsumeCoins = false;
                // redirect user to shop
                StartCoroutine(DoOpenShop(ShopFilterEnum.CoinsOnly));
            }
            else
            {
                // analytics : shop for chest accel.
                AnalyticsManager.LogVirtualCurrencySpendEvent("open_chest", _openChestNowPanelUIController.NbCoinsToAccelerate, "coin");

                // refresh coins display
                _virtualMoneyStocksUIController.AlertValueIsChanging(VirtualMoneyTypeEnum.Coin, -_openChestNowPanelUIController.NbCoinsToAccelerate);
            }
        }

        // The panel is hidden and the chest opens either after a successful spend or when the
        // chest was already ready.
        if (canConsumeCoins)
        {
            StartCoroutine(_openChestNowPanelUIController.DoHidePanel());
            // The type becomes the two flags, for example Wood gives (true, false).
            StartCoroutine(DoForceOpenChests(chestType == VirtualMoneyTypeEnum.Wood, chestType == VirtualMoneyTypeEnum.Gold));
        }
    }

    public void OnDiscardOpenChestNowPopupButtonClick()
    {
        StartCoroutine(_openChestNowPanelUIController.DoHidePanel());
    }

    /// <summary>
    /// Under the tutorial, only the open-panel and close-panel filters accept the fold tap, and
    /// each then advances its step. Any other filter ignores it.
    /// </summary>
    public void OnPatternPanel_FoldButtonClick()
    {
        if (_listenToUserInput)
        {
            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                _patternPanelUIController.AttemptInputFoldButton();
            }
            else
            {
                if (_userInputFilter == MenuInputModeEnum.OpenPatternPanelOnly)
                {
                    _patternPanelUIController.AttemptInputFoldButton();
                    StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasOpenedPatternPanel));
                }
                else if (_userInputFilter == MenuInputModeEnum.ClosePatternPanelOnly)
                {
                    _patternPanelUIController.AttemptInputFoldButton();
                    StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasClosedPatternPanel));
                }
            }
        }
    }

    /// <summary>
    /// In the tutorial only one slot index is accepted: 0 when the swap is being taught, 1 when the
    /// new slot is being opened. Other indices do nothing.
    /// </summary>
    public void OnPatternPanel_DeckItemButtonClick(int deckItemIndex)
    {
        if (_listenToUserInput)
        {
            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                _patternPanelUIController.AttemptInputDeckItemButton(deckItemIndex);
            }
            else
            {
                if (_userInputFilter == MenuInputModeEnum.SelectFirstDeckSlotOnly && deckItemIndex == 0)
                {
                    _patternPanelUIController.AttemptInputDeckItemButton(deckItemIndex);
                    StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasSwapPatternInDeck));
                }
                else if (_userInputFilter == MenuInputModeEnum.OpenPanelViaNewSlotOnly && deckItemIndex == 1)
                {
                    _patternPanelUIController.AttemptInputDeckItemButton(deckItemIndex);
                    StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasOpenedPatternPanelViaNewSlot));
                }
            }
        }
    }

    /// <summary>
    /// Only handled outside the tutorial.
    /// </summary>
    public void OnPatternPanel_DeckItemSelectedButtonClick()
    {
        if (_listenToUserInput)
        {
            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                _patternPanelUIController.AttemptInputDeckItemSelectedButton();
            }
        }
    }

    /// <summary>
    /// Tutorial taps are matched by position: sub-collection 0, item 1 is taken as the newly bought
    /// pack, and item 0 as the first owned pack.
    /// </summary>
    public void OnOwnedPackButtonClick(OwnedPackUIController ownedPack, int subCollectionIndex, int itemIndex)
    {
        if (_listenToUserInput)
        {
            if (_userInputFilter == MenuInputModeEnum.NoFilter)
            {
                _patternPanelUIController.AttemptInputOwnedPackButton(ownedPack);
            }
            else
            {
                if (_userInputFilter == MenuInputModeEnum.SelectNewlyBoughtPackOnly && subCollectionIndex == 0 && itemIndex == 1)
                {
                    _patternPanelUIController.AttemptInputOwnedPackButton(ownedPack);
                    StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasSelectedNewlyBoughtPatternPack));
                }
                else if (_userInputFilter == MenuInputModeEnum.SelectFirstOwnedPackOnly && subCollectionIndex == 0 && itemIndex == 0)
                {
                    _patternPanelUIController.AttemptInputOwnedPackButton(ownedPack);
                    StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasPutASecondPackInDeck));
                }
            }
        }
    }

    /// <summary>
    /// These wrappers let one-argument buttons open a single pack type through the shared handler
    /// below.
    /// </summary>
    public void OnBrowseWoodCollectionButtonClick()
    {
        OnBrowseCollectionButtonClick(PackTypeEnum.Wood);
    }

    public void OnBrowseWoodAndGoldCollectionButtonClick()
    {
        OnBrowseCollectionButtonClick(PackTypeEnum.WoodAndGold);
    }

    public void OnBrowseGoldCollectionButtonClick()
    {
        OnBrowseCollectionButtonClick(PackTypeEnum.Gold);
    }

    public void OnBrowseSpecialCollectionButtonClick()
    {
        OnBrowseCollectionButtonClick(PackTypeEnum.Special);
    }

    /// <summary>
    /// BrowseCollectionOnly is accepted here as well, so the tutorial's buy lesson can open a
    /// collection. When a collection cannot be browsed, the toast tells a collection of only
    /// mysterious packs apart from an empty one.
    /// </summary>
    public void OnBrowseCollectionButtonClick(PackTypeEnum packType)
    {
        if (_listenToUserInput)
        {
            if (_userInputFilter == MenuInputModeEnum.NoFilter || _userInputFilter == MenuInputModeEnum.BrowseCollectionOnly)
            {
                PatternPackCollectionPreviewUIController collection = _patternPanelUIController.GetCollectionPreview(packType);
                if (collection.CanBrowse)
                {
                    // open collection
                    StartCoroutine(_browseCollectionPanelUIController.DoDisplayPanel(
                        packType, collection.GetOrderedPackList(), 0f
                        ));
                }
                else
                {
                    // can't browse collection
                    if (collection.HasMysteriousPack)
                    {
                        _messageBoxUIController.Toast(ScriptLocalization.desc.refuse_collectionbrowse_allmysterious, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.2f);
                    }
                    else
                    {
                        _messageBoxUIController.Toast(ScriptLocalization.desc.refuse_collectionbrowse_empty, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.2f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// No input flag is checked here. The checks run in this order: a complete selected pack, then
    /// enough wood and gold together, then a token or enough coins, and then the purchase must
    /// return Ok. A coin shortfall opens the coin shop, while a wood or gold shortfall only alerts
    /// and shows a toast.
    /// </summary>
    public void OnBuyPatternPackButtonClick()
    {
        // test if pattern pack handled is complete
        if (_browseCollectionPanelUIController.SelectedPackItem != null && _browseCollectionPanelUIController.SelectedPackItem.PatternPackCollectionItem.State == PatternPackCollectionItemState.Complete)
        {
            // test if user has enough virtual money
            if (_browseCollectionPanelUIController.HasEnoughWood && _browseCollectionPanelUIController.HasEnoughGold)
            {
                // A token is enough on its own. Without one, the coin balance must cover
                // PriceInCoin.
                if (_browseCollectionPanelUIController.HasEnoughToken || UserDataManager.GameCompletion.HasEnoughVirtualMoney(VirtualMoneyTypeEnum.Coin, _browseCollectionPanelUIController.PriceInCoin))
                {
                    // unlock pattern pack
                    if (UserDataManager.GameCompletion.AttemptTransacBuyPatternPack(_browseCollectionPanelUIController.SelectedPackItem.PatternPackCollectionItem.PatternPack,
                        _browseCollectionPanelUIController.PriceInWood, _browseCollectionPanelUIController.PriceInGold, _browseCollectionPanelUIController.PriceInCoin) == AttemptTransacResultEnum.Success)
                    {
                        // refresh virtual money
                        _virtualMoneyStocksUIController.RefreshView();

                        // alert pattern panel pack collection of change and display new pack
                        PatternPackSO packUnlocked = _browseCollectionPanelUIController.SelectedPackItem.PatternPackCollectionItem.PatternPack;
                        // This controller is passed along with the newly unlocked pack when the
                        // pattern panel is refreshed.
                        _patternPanelUIController.RefreshViewOnNewOwnedPack(this, packUnlocked);

                        // unlocked pack display
                        StartCoroutine(_browseCollectionPanelUIController.DoHidePanel());

                        // tutorial step for new buyer only : expose new buyable pack in deck
                        if (packUnlocked.PackType != PackTypeEnum.Special && UserDataManager.GameCompletion.NbNormalPatternPackBought == 1)
                        {
                            // A special pack leaves the normal bought count as it was, so only the
                            // first normal pack bought fires the step.
                            StartCoroutine(DoWaitValidateTutorialStep(TutorialStepValidationEnum.HasBoughtFirstPatternPack));
                        }
                    }
                }
                else
                {
                    // redirect user to shop
                    StartCoroutine(DoOpenShop(ShopFilterEnum.CoinsOnly));
                }
            }
            else
            {
                // animate cost icon if virtual money is missing
                _browseCollectionPanelUIController.AlertNotEnoughWoodAndGold();
                // toast message
                if (!_browseCollectionPanelUIController.HasEnoughWood)
                {
                    // The toast names whatever is missing: both currencies, only wood, or, in the
                    // outer else, only gold.
                    if (!_browseCollectionPanelUIController.HasEnoughGold)
                    {
                        _messageBoxUIController.Toast(ScriptLocalization.desc.refuse_buy_notenoughwoodandgold, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.2f);
                    }
                    else
                    {
                        _messageBoxUIController.Toast(ScriptLocalization.desc.refuse_buy_notenoughwood, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.2f);
                    }
                }
                else
                {
                    _messageBoxUIController.Toast(ScriptLocalization.desc.refuse_buy_notenoughgold, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.2f);
                }
            }
        }
        else
        {
            // Reached both when nothing is selected and when the selected pack is not complete.
            _browseCollectionPanelUIController.AlertPackIsNotComplete();
            _messageBoxUIController.Toast(ScriptLocalization.desc.refuse_buypatternpack_incomplete, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.2f);
        }
    }

    /// <summary>
    /// The browse panel is only hidden here; no tutorial filter is checked.
    /// </summary>
    public void OnCloseBrowseCollectionButtonClick()
    {
        StartCoroutine(_browseCollectionPanelUIController.DoHidePanel());
    }

    /// <summary>
    /// The settings panel is hidden here, with no filter or input check.
    /// </summary>
    public void OnDiscardSettingsPopupButtonClick()
    {
        _settingsPanelUIController.HidePanel();
    }
    #endregion
}
