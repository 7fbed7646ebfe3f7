/*
 * Drives the panel shown when a timed game runs out; it slides up from below the screen, offers
 * ways to continue, and records the route used in ContinueReadiness. DoDisplayPanel sets the state
 * to WaitingForSkipperRefill and enables each option from per-instance counters and a daily flag.
 * VideoHasBeenWatched, FriendHasBeenAsked and HasContinuedWithCoin advance the state and call
 * RefreshView. While waiting, RefreshView is polled once a second and switches to SkipperRefilled
 * once the stock holds at least two, otherwise showing a countdown. After the state leaves
 * waiting, it stops polling, disables the ad and friend buttons, swaps the refill panel for the
 * continue panel and writes a status line.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NoSkipperAvailablePanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;
    [SerializeField] private TextMeshProUGUI _statusText;

    [SerializeField] private Button _watchAdsButton;
    [SerializeField] private Image _watchAdsImage;

    [SerializeField] private ShopMultiVirtualMoneyBuyButtonUIController _continueWithCoinBuyButton;
    [SerializeField] private ShopVirtualMoneyBuyButtonUIController _refillSkipperBuyButton;

    [SerializeField] private Button _askAFriendButton;
    [SerializeField] private TextMeshProUGUI _askAFriendText;
    [SerializeField] private Image _askAFriendImage;

    [SerializeField] private GameObject _refillSkipperButtonPanel;
    [SerializeField] private GameObject _continueButtonPanel;

    /// <summary>
    /// Public to read, changed only by this class; each display resets it to
    /// WaitingForSkipperRefill.
    /// </summary>
    public ContinueReadinessEnum ContinueReadiness {  get; private set; }

    private float _offsetYOutOfScreen;

    private float _initialPosY;

    /// <summary>
    /// Only ever incremented in this class, never reset, so they count across every display of the
    /// panel on this instance.
    /// </summary>
    private int _watchAdsVideoCounter;
    private int _continueWithCoinCounter;

    private Coroutine _monitorCoroutine;
    private WaitForSeconds _waitMonitorInterval;
    private bool _monitorSkipperStock = false;

    private SoundManager _soundManager;

    void Awake()
    {
        // Needs a scene object named exactly "Global Controllers"; if Find returns null, the
        // GetComponent call throws.
        _soundManager = GameObject.Find("Global Controllers").GetComponent<SoundManager>();

        _monitorSkipperStock = false;

        RectTransform panelRectTransform = _panelTransform as RectTransform;

        // Set out of screen initial position
        _offsetYOutOfScreen = -Screen.height * 0.5f * (1f + panelRectTransform.rect.height / 1920f);
        // Example: with Screen.height 1920 and a 600-high panel, the offset is -960 × (1 +
        // 600/1920) = -1260, so the panel starts 1260 units below its layout position.
        _panelTransform.position = new Vector3(_panelTransform.position.x, _panelTransform.position.y + _offsetYOutOfScreen, _panelTransform.position.z);
        // _initialPosY holds the off-screen Y, so display moves to _initialPosY - offset (the
        // layout position) and hide to _initialPosY + offset, a further offset lower.
        _initialPosY = _panelTransform.position.y;

        _watchAdsVideoCounter = 0;
        _continueWithCoinCounter = 0;
    }

    /// <summary>
    /// Waits before each refresh; the first RefreshView comes from DoDisplayPanel itself, so
    /// polling adds one refresh per second after that.
    /// </summary>
    IEnumerator MonitorSkipperStock()
    {
        while (_monitorSkipperStock == true)
        {
            yield return _waitMonitorInterval;

            RefreshView();
        }
    }

    void StartMonitoringSkipperStock()
    {
        // Stopping first guarantees at most one polling coroutine.
        StopMonitoringSkipperStock();

        float monitorInterval = 1f;
        _waitMonitorInterval = new WaitForSeconds(monitorInterval);
        _monitorSkipperStock = true;
        _monitorCoroutine = StartCoroutine(MonitorSkipperStock());
    }

    void StopMonitoringSkipperStock()
    {
        _monitorSkipperStock = false;

        if (_monitorCoroutine != null)
        {
            StopCoroutine(_monitorCoroutine);
            _monitorCoroutine = null;
        }
    }

    public void RefreshView()
    {
        if (ContinueReadiness == ContinueReadinessEnum.WaitingForSkipperRefill)
        {
            // The panel counts as refilled only when at least two are in stock; one is not enough.
            bool hasEnoughSkipper = UserDataManager.GameCompletion.SkipperStock.HasAtLeast(2);
            if (hasEnoughSkipper == true)
            {
                ContinueReadiness = ContinueReadinessEnum.SkipperRefilled;
            }
            else
            {
                // The first waiting refresh starts polling; later polled calls find the flag set
                // and only update the countdown.
                if (_monitorSkipperStock == false)
                {
                    StartMonitoringSkipperStock();
                }

                TimeSpan skipperAvailableTimeSpan = UserDataManager.GameCompletion.SkipperStock.GetTimeSpanLeftBeforeNext(true);
                // Only the Minutes and Seconds parts are shown, so a wait of 1 h 2 min 5 s
                // displays as 2 and 5.
                _statusText.text = String.Format(ScriptLocalization.desc.timeover_status_next_skipper_available_in, skipperAvailableTimeSpan.Minutes, skipperAvailableTimeSpan.Seconds);
            }
        }

        // Also reached in the same call that just switched to SkipperRefilled above, so the view
        // changes on that refresh.
        if (ContinueReadiness != ContinueReadinessEnum.WaitingForSkipperRefill)
        {
            if(_monitorSkipperStock == true)
            {
                // When this runs from inside the polling coroutine, clearing the flag and stopping
                // it both end the loop.
                StopMonitoringSkipperStock();
            }

            _refillSkipperButtonPanel.SetActive(false);
            _continueButtonPanel.SetActive(true);

            // Watch ad part
            _watchAdsButton.interactable = false;
            _watchAdsImage.color = ScriptableObjectsManager.Settings.Color_DarkText_Disabled;

            // Continue with coin
            _continueWithCoinBuyButton.RefreshView(ContinueReadiness == ContinueReadinessEnum.HasJustPaidCoins);

            // Ask a friend part
            _askAFriendButton.interactable = false;
            _askAFriendText.color = ScriptableObjectsManager.Settings.Color_DarkText_Disabled;
            _askAFriendImage.color = ScriptableObjectsManager.Settings.Color_DarkText_Disabled;

            // Any state not listed below leaves the status text empty.
            string status = String.Empty;
            switch (ContinueReadiness)
            {
                // Only the ad and friend routes swap their icon to a check; the coin route's
                // feedback comes from the buy button refreshed with the HasJustPaidCoins flag.
                case ContinueReadinessEnum.HasJustWatchedAnAds:
                    _watchAdsImage.sprite = ScriptableObjectsManager.SpriteLibrary.Check;
                    status = ScriptLocalization.desc.timeover_status_timer_refilled;
                    break;

                case ContinueReadinessEnum.HasJustPaidCoins:
                    status = ScriptLocalization.desc.timeover_status_timer_refilled;
                    break;

                case ContinueReadinessEnum.SkipperRefilled:
                    status = ScriptLocalization.desc.timeover_status_skipper_refilled;
                    break;

                case ContinueReadinessEnum.HasJustAskedAFriend:
                    _askAFriendImage.sprite = ScriptableObjectsManager.SpriteLibrary.Check;
                    status = ScriptLocalization.desc.timeover_status_picture_send;
                    break;
            }
            _statusText.text = status;
        }
    }

    public IEnumerator DoDisplayPanel(float delay = 0f)
    {
        UserDataManager.GameCompletion.GameModeTokenCollection.UpdateNbSecondsLeft();

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        this.gameObject.SetActive(true);
        _soundManager.PlayPopupAppearSound();

        // Each display starts from waiting, so a route used on an earlier display does not carry
        // over.
        ContinueReadiness = ContinueReadinessEnum.WaitingForSkipperRefill;

        // With a limit of 2, the third display on this instance shows the ad option disabled with
        // a check icon.
        if (_watchAdsVideoCounter < ScriptableObjectsManager.Settings.MaxNumberOfRewardedVideoAdsWatchPerGame)
        {
            _watchAdsButton.interactable = true;
            _watchAdsImage.sprite = ScriptableObjectsManager.SpriteLibrary.WatchAds;
            _watchAdsImage.color = ScriptableObjectsManager.Settings.Color_DarkText;
        }
        else
        {
            _watchAdsButton.interactable = false;
            _watchAdsImage.sprite = ScriptableObjectsManager.SpriteLibrary.Check;
        }

        // The coin counter selects the purchase index, so each coin continue on this instance
        // moves to the next index.
        _continueWithCoinBuyButton.SetPurchaseIndex(_continueWithCoinCounter);
        _continueWithCoinBuyButton.RefreshView(false, true);

        // The daily flag is set by FriendHasBeenAsked, so asking once leaves the option disabled
        // on later displays.
        if (UserDataManager.Dailies.HasAskedAFriend == false)
        {
            _askAFriendButton.interactable = true;
            _askAFriendText.color = ScriptableObjectsManager.Settings.Color_DarkText;
            _askAFriendImage.sprite = ScriptableObjectsManager.SpriteLibrary.Share;
            _askAFriendImage.color = ScriptableObjectsManager.Settings.Color_DarkText;
        }
        else
        {
            _askAFriendButton.interactable = false;
            _askAFriendText.color = ScriptableObjectsManager.Settings.Color_DarkText_Disabled;
            _askAFriendImage.sprite = ScriptableObjectsManager.SpriteLibrary.Check;
            _askAFriendImage.color = ScriptableObjectsManager.Settings.Color_DarkText;
        }

        _refillSkipperButtonPanel.SetActive(true);
        _refillSkipperBuyButton.RefreshView(false, true);
        _continueButtonPanel.SetActive(false);

        // Either switches straight to SkipperRefilled when two are already in stock, or starts the
        // countdown polling.
        RefreshView();

        _panelTransform.DOKill();
        // A caller that yields on this coroutine resumes only after the 0.3 s slide-up completes.
        yield return _panelTransform.DOMoveY(_initialPosY - _offsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();
    }

    public IEnumerator DoHidePanel()
    {
        _soundManager.PlayButtonSound();

        // Polling stops before the slide so RefreshView does not run while the panel leaves.
        StopMonitoringSkipperStock();

        _panelTransform.DOKill();
        yield return _panelTransform.DOMoveY(_initialPosY + _offsetYOutOfScreen, 0.2f).SetEase(Ease.InExpo).WaitForCompletion();

        this.gameObject.SetActive(false);
    }

    public void VideoHasBeenWatched()
    {
        _watchAdsVideoCounter++;

        ContinueReadiness = ContinueReadinessEnum.HasJustWatchedAnAds;

        RefreshView();
    }

    public void FriendHasBeenAsked()
    {
        UserDataManager.Dailies.HasAskedAFriend = true;

        ContinueReadiness = ContinueReadinessEnum.HasJustAskedAFriend;

        RefreshView();

        // The achievement is completed after the view has already been refreshed.
        AchievementsManager.CompleteAchievement(AchievementEnum.AskedAFriend);
    }

    public void HasContinuedWithCoin()
    {
        _continueWithCoinCounter++;

        ContinueReadiness = ContinueReadinessEnum.HasJustPaidCoins;

        RefreshView();
    }
}
