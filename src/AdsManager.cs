/*
 * Decides from the player's payment, rating and level progress whether a banner or interstitial is
 * due, and sets up AdMob and Unity Ads with consent taken from the user's privacy preference. It
 * shows rewarded, interstitial and banner ads, trying AdMob first for full-screen formats and
 * falling back to Unity Ads. Init must run before SetTrackingEnablement has any effect, and the
 * AdMob ad objects it creates are shared by the show methods, the request methods, the load
 * handlers and Exit. Each AdMob load failure raises an error event and schedules another request
 * after a delay, while each close reloads at once. Outcomes reach callers through the public
 * events, and starts, completions and unavailability are logged through AnalyticsManager.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using AdPosition = GoogleMobileAds.Api.AdPosition;
using SceneManagement = UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour
{
    [Header("AdMob")]
    [SerializeField] private bool _useAdMob = true;
    /// <summary>
    /// Passed to MobileAds.Initialize in InitAdMob.
    /// </summary>
    [SerializeField, ConditionalHide("_useAdMob", true)] private string _adMobAppIdAndroid = "ADMOB_ANDROID_APP_ID";
    [SerializeField, ConditionalHide("_useAdMob", true)] private string _adMobAppIdIOS = "ADMOB_IOS_APP_ID";
    [SerializeField, ConditionalHide("_useAdMob", true)] private bool _adMobHasRewardBasedVideo = true;
    /// <summary>
    /// Unit ID passed to LoadAd on every rewarded request, including reloads after a close and
    /// retries after a failure.
    /// </summary>
    [SerializeField, Tooltip("Android Rewarded"), ConditionalHide("_useAdMob", true, ConditionalSourceField2 = "_adMobHasRewardBasedVideo")] private string _adMobRewardBasedUnitAndroid = "ADMOB_ANDROID_REWARDED_UNIT_ID";
    [SerializeField, Tooltip("iOS Rewarded"), ConditionalHide("_useAdMob", true, ConditionalSourceField2 = "_adMobHasRewardBasedVideo")] private string _adMobRewardBasedUnitIOS = "ADMOB_IOS_REWARDED_UNIT_ID";
    [SerializeField, ConditionalHide("_useAdMob", true)] private bool _adMobHasInterstitialAd = true;
    [SerializeField, Tooltip("Android Interstitial"), ConditionalHide("_useAdMob", true, ConditionalSourceField2 = "_adMobHasInterstitialAd")] private string _adMobInterstitialAdUnitAndroid = "ADMOB_ANDROID_INTERSTITIAL_UNIT_ID";
    [SerializeField, Tooltip("iOS Interstitial"), ConditionalHide("_useAdMob", true, ConditionalSourceField2 = "_adMobHasInterstitialAd")] private string _adMobInterstitialAdUnitIOS = "ADMOB_IOS_INTERSTITIAL_UNIT_ID";
    [SerializeField, ConditionalHide("_useAdMob", true)] private bool _adMobHasBanner = true;
    [SerializeField, Tooltip("Android Banner"), ConditionalHide("_useAdMob", true, ConditionalSourceField2 = "_adMobHasBanner")] private string _adMobBannerUnitAndroid = "ADMOB_ANDROID_BANNER_UNIT_ID";
    [SerializeField, Tooltip("iOS Banner"), ConditionalHide("_useAdMob", true, ConditionalSourceField2 = "_adMobHasBanner")] private string _adMobBannerUnitIOS = "ADMOB_IOS_BANNER_UNIT_ID";
    /// <summary>
    /// One wait shared by the rewarded, interstitial and banner retries; with the default of 60, a
    /// failed banner load is requested again a minute later.
    /// </summary>
    [SerializeField, ConditionalHide("_useAdMob", true), Tooltip("In seconds")] private float _adMobDelayBeforeRetryingIfError = 60;
    /// <summary>
    /// Each entry is added as a test device to every AdMob request; a null list is skipped, so
    /// requests then carry no test devices.
    /// </summary>
    [SerializeField, ConditionalHide("_useAdMob", true)] private List<string> _adMobTestDevices = new List<string> { "ADMOB_TEST_DEVICE_ID_1", "ADMOB_TEST_DEVICE_ID_2", "ADMOB_TEST_DEVICE_ID_3", "ADMOB_TEST_DEVICE_ID_4" };

    [SerializeField, Header("UnityAds")] private bool _useUnityAds = true;
    [SerializeField, ConditionalHide("_useUnityAds", true)] private string _unityAdsGameIdAndroid = "UNITY_ADS_ANDROID_GAME_ID";
    [SerializeField, ConditionalHide("_useUnityAds", true)] private string _unityAdsGameIdIOS = "UNITY_ADS_IOS_GAME_ID";
    /// <summary>
    /// Placement IDs checked with Advertisement.IsReady and passed to Advertisement.Show; the
    /// rewarded and interstitial paths each use their own placement.
    /// </summary>
    [SerializeField, ConditionalHide("_useUnityAds", true)] private string _unityAdsRewardedVideoPlacementId = "rewardedVideo";
    [SerializeField, ConditionalHide("_useUnityAds", true)] private string _unityAdsInterstitialPlacementId = "video";

    /// <summary>
    /// Read once, when InitAdMob builds the BannerView, so a later change does not move an existing
    /// banner.
    /// </summary>
    [SerializeField, ConditionalHide("_useAdMob", true, ConditionalSourceField2 = "_adMobHasBanner")] private AdPosition _adMobBannerPosition = AdPosition.Top;

    /// <summary>
    /// Assigned in InitAdMob only when the matching flags are on and stay null otherwise; the show
    /// methods and availability checks test for null before use.
    /// </summary>
    private RewardBasedVideoAd _adMobRewardBasedVideo;
    private InterstitialAd _adMobInterstitialAd;

    private BannerView _adMobBanner;
    /// <summary>
    /// Set true by the banner load callback and false by its failure callback; ShowBannerAd and
    /// IsBannerAdAvailable rely on it rather than querying the banner.
    /// </summary>
    private bool _adMobIsBannerLoaded = false;
    /// <summary>
    /// When false, every AdMob request built afterwards carries the npa extra; ads already loaded
    /// keep the setting of the request that loaded them.
    /// </summary>
    private bool _adMobServerPersonalizedAds = true;

    /// <summary>
    /// True only between a successful ShowBannerAd and the next HideBannerAd or failed show; the
    /// banner size properties report zero while it is false.
    /// </summary>
    private bool _isAdBannerDisplayed = false;

    /// <summary>
    /// Set by Init after the AdMob setup; it stops a second Init and turns SetTrackingEnablement
    /// into a no-op before setup.
    /// </summary>
    private bool _isLoaded;

    #region Ad Limitation Management

    /// <summary>
    /// Returns false for a player who has paid, has not yet been asked for a rating, or is in any
    /// mode but Normal. Only then is adType examined, so an unsupported type throws only for a
    /// qualifying player in Normal mode. The per-level interval comes from settings, and an ad is
    /// due when the level's normal game count is a multiple of it. Example: an interval of 3 shows
    /// at counts 3, 6 and 9 but not at 4 or 5, and a count of 0 also passes because 0 % 3 is 0.
    /// </summary>
    public bool ShouldDisplayAd (GameModeEnum gameMode, AnalyticsManager.AdType adType)
    {
        bool hasToShow = false;


        if (UserDataManager.GameCompletion.UserHasPayAtLeastOnce == false && UserDataManager.GameCompletion.UserHasBeenAskedForRating && gameMode == GameModeEnum.Normal)
        {
            int currentLevel = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.Index;
            int levelGamesCounter = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.NormalGameCounter; // do not take into account speed duels

            if (adType == AnalyticsManager.AdType.Banner)
            {
                // A level index past the end of the settings list, or an interval of 0 or less,
                // leaves hasToShow false, so the modulo never divides by zero.
                if (ScriptableObjectsManager.Settings.ShowBannerAdOnAndroidEveryXGamesInLevel.Count > currentLevel)
                {
                    int triggerAds = ScriptableObjectsManager.Settings.ShowBannerAdOnAndroidEveryXGamesInLevel[currentLevel];

                    if (triggerAds > 0)
                    {
                        hasToShow = (levelGamesCounter % triggerAds) == 0;
                    }
                }
            }
            else if (adType == AnalyticsManager.AdType.InterstitialVideo)
            {
                if (ScriptableObjectsManager.Settings.ShowInterstitialAdOnAndroidEveryXGamesInLevel.Count > currentLevel)
                {
                    int triggerAds = ScriptableObjectsManager.Settings.ShowInterstitialAdOnAndroidEveryXGamesInLevel[currentLevel];

                    if (triggerAds > 0)
                    {
                        hasToShow = (levelGamesCounter % triggerAds) == 0;
                    }
                }
            }
            else
            {
                throw new NotImplementedException("AdType not implemented : " + adType);
            }
        }

        if (hasToShow)
        {
            DebugHelper.Log("DisplayAd " + adType);
        }

        return hasToShow;
    }

    #endregion

    #region Init

    /// <summary>
    /// Later calls return at once. The flag is set after the AdMob setup and before the Unity Ads
    /// one, so if InitAdMob throws the flag stays false and the next call tries again.
    /// </summary>
    public void Init()
    {
        if (_isLoaded)
        {
            return;
        }

        if (_useAdMob)
        {
            InitAdMob();
        }

        _isLoaded = true;

        if (_useUnityAds)
        {
            InitUnityAds();
        }
    }


    private void InitAdMob()
    {
        string appId = "unexpected_platform";

        appId = _adMobAppIdAndroid;

        MobileAds.Initialize(appId);

        // Must be set before the first requests below, because each request method reads it to
        // decide on the npa extra. Later consent changes arrive only through
        // SetTrackingEnablement.
        _adMobServerPersonalizedAds = (UserDataManager.UserPreferences.IsDataPrivacyEnabled == false);

        if (_adMobHasRewardBasedVideo)
        {
            // Handlers are attached before the first load so that even the first load result
            // reaches them.
            _adMobRewardBasedVideo = RewardBasedVideoAd.Instance;

            _adMobRewardBasedVideo.OnAdLoaded += AdMobRewardBasedVideo_OnAdLoaded;
            _adMobRewardBasedVideo.OnAdRewarded += AdMobRewardBasedVideo_OnAdRewarded;
            _adMobRewardBasedVideo.OnAdFailedToLoad += AdMobRewardBasedVideo_OnAdFailedToLoad;
            _adMobRewardBasedVideo.OnAdClosed += AdMobRewardBasedVideo_OnAdClosed;

            RequestAdMobRewardBasedVideo();
        }

        if (_adMobHasInterstitialAd)
        {
            string adUnit = "unexpected_platform";

            adUnit = _adMobInterstitialAdUnitAndroid;

            // Created once and reused: after each close, AdMobInterstitial_OnAdClosed loads a new
            // ad into this same object.
            _adMobInterstitialAd = new InterstitialAd(adUnit);

            _adMobInterstitialAd.OnAdLoaded += AdMobInterstitial_OnAdLoaded;
            _adMobInterstitialAd.OnAdFailedToLoad += AdMobInterstitial_OnAdFailedToLoad;
            _adMobInterstitialAd.OnAdClosed += AdMobInterstitial_OnAdClosed;

            RequestAdMobInterstitial();
        }

        if (_adMobHasBanner)
        {
            string adUnit = "unexpected_platform";

            adUnit = _adMobBannerUnitAndroid;

            // Uses the fixed AdSize.Banner size and the position from _adMobBannerPosition.
            _adMobBanner = new BannerView(adUnit, AdSize.Banner, _adMobBannerPosition);

            _adMobBanner.OnAdLoaded += AdMobBanner_OnAdLoaded;
            _adMobBanner.OnAdFailedToLoad += AdMobBanner_OnAdFailedToLoad;

            RequestAdMobBanner();
        }
    }

    private void InitUnityAds()
    {
        // Returns without setting consent metadata when the platform lacks Unity Ads or it is
        // already initialised.
        if (Advertisement.isSupported == false || Advertisement.isInitialized)
        {
            return;
        }

        string gameId = "000000";

        gameId = _unityAdsGameIdAndroid;

        // Debug builds initialise Unity Ads in test mode.
        bool testMode = UnityEngine.Debug.isDebugBuild;

        Advertisement.Initialize(gameId, testMode);

        MetaData gdprConsentMetaData = new MetaData("gdpr");

        // Consent is the inverse of the privacy preference: with privacy enabled, "false" is sent.
        gdprConsentMetaData.Set("consent", UserDataManager.UserPreferences.IsDataPrivacyEnabled == false ? "true" : "false");

        Advertisement.SetMetaData(gdprConsentMetaData);
    }

    #endregion

    #region Ad ShowingManager

    /// <summary>
    /// AdMob is used only when it is on, created and loaded; otherwise Unity Ads is tried. The
    /// start event is logged right after Show, while reward and close arrive later through the
    /// AdMob handlers or HandleUnityRewardedAdsShowResult. When neither network is ready, no event
    /// is raised and only the unavailability is logged.
    /// </summary>
    public void ShowRewardedVideoAd()
    {
        if (_useAdMob && _adMobHasRewardBasedVideo && _adMobRewardBasedVideo != null && _adMobRewardBasedVideo.IsLoaded())
        {
            _adMobRewardBasedVideo.Show();

            AnalyticsManager.LogAdStartEvent(AnalyticsManager.AdType.RewardedVideo, AdvertisingNetwork.AdMob);
        }
        else if (_useUnityAds && Advertisement.IsReady(_unityAdsRewardedVideoPlacementId))
        {
            Advertisement.Show(_unityAdsRewardedVideoPlacementId, new ShowOptions { resultCallback = HandleUnityRewardedAdsShowResult });

            AnalyticsManager.LogAdStartEvent(AnalyticsManager.AdType.RewardedVideo, AdvertisingNetwork.UnityAds);
        }
        else
        {
            DebugHelper.LogWarning("(AdsManager) No rewarded video ad available");

            AnalyticsManager.LogAdUnavailable(AnalyticsManager.AdType.RewardedVideo);
        }
    }

    /// <summary>
    /// Same order and fallback as ShowRewardedVideoAd, with the interstitial objects, placement and
    /// handler.
    /// </summary>
    public void ShowInterstitialVideoAd()
    {
        if (_useAdMob && _adMobHasInterstitialAd && _adMobInterstitialAd != null && _adMobInterstitialAd.IsLoaded())
        {
            _adMobInterstitialAd.Show();

            AnalyticsManager.LogAdStartEvent(AnalyticsManager.AdType.InterstitialVideo, AdvertisingNetwork.AdMob);
        }
        else if (_useUnityAds && Advertisement.IsReady(_unityAdsInterstitialPlacementId))
        {
            Advertisement.Show(_unityAdsInterstitialPlacementId, new ShowOptions { resultCallback = HandleUnityInterstitialAdsShowResult });

            AnalyticsManager.LogAdStartEvent(AnalyticsManager.AdType.InterstitialVideo, AdvertisingNetwork.UnityAds);
        }
        else
        {
            DebugHelper.LogWarning("(AdsManager) No interstitial video ad available");

            AnalyticsManager.LogAdUnavailable(AnalyticsManager.AdType.InterstitialVideo);
        }
    }

    /// <summary>
    /// Banners come only from AdMob. A failed show also clears the display flag, so the size
    /// properties then return zero.
    /// </summary>
    public void ShowBannerAd()
    {
        if (_useAdMob && _adMobHasBanner && _adMobIsBannerLoaded)
        {
            _adMobBanner.Show();

            _isAdBannerDisplayed = true;

            AnalyticsManager.LogAdStartEvent(AnalyticsManager.AdType.Banner, AdvertisingNetwork.AdMob);
        }
        else
        {
            DebugHelper.LogWarning("(AdsManager) No banner ad available");

            _isAdBannerDisplayed = false;

            AnalyticsManager.LogAdUnavailable(AnalyticsManager.AdType.Banner);
        }
    }

    /// <summary>
    /// The null check covers runs where no banner was created; the display flag is cleared in every
    /// case.
    /// </summary>
    public void HideBannerAd()
    {
        if (_adMobBanner != null)
        {
            _adMobBanner.Hide();
        }

        _isAdBannerDisplayed = false;
    }

    /// <summary>
    /// Uses the same conditions as the two branches of ShowRewardedVideoAd, so true means a show
    /// call will reach one of the networks.
    /// </summary>
    public bool IsRewardedVideoAdAvailable
    {
        get
        {
            return (_useAdMob && _adMobHasRewardBasedVideo && _adMobRewardBasedVideo != null && _adMobRewardBasedVideo.IsLoaded()) ||
                   (_useUnityAds && Advertisement.IsReady(_unityAdsRewardedVideoPlacementId));
        }
    }

    /// <summary>
    /// Mirrors the two branch conditions of ShowInterstitialVideoAd.
    /// </summary>
    public bool IsInterstitialAdAvailable
    {
        get
        {
            return (_useAdMob && _adMobHasInterstitialAd && _adMobInterstitialAd != null && _adMobInterstitialAd.IsLoaded()) ||
                   (_useUnityAds && Advertisement.IsReady(_unityAdsInterstitialPlacementId));
        }
    }

    public bool IsBannerAdAvailable
    {
        get
        {
            return (_useAdMob && _adMobHasBanner && _adMobIsBannerLoaded);
        }
    }

    /// <summary>
    /// Returns 0 while no banner is displayed; otherwise it returns the width AdMob reports for the
    /// banner view.
    /// </summary>
    public float AdBannerWidthInPixels
    {
        get
        {
            return _isAdBannerDisplayed ? _adMobBanner.GetWidthInPixels() : 0;
        }
    }

    public float AdBannerHeightInPixels
    {
        get
        {
            return _isAdBannerDisplayed ? _adMobBanner.GetHeightInPixels() : 0;
        }
    }

    #endregion

    #region Tracking / GDPR

    /// <summary>
    /// Does nothing before Init. For AdMob it only changes the flag read by later requests, so no
    /// ad is reloaded here; for Unity Ads the new consent is sent at once. Here true means consent
    /// given, the opposite sense to IsDataPrivacyEnabled used during init.
    /// </summary>
    public void SetTrackingEnablement(bool isEnabled)
    {
        if (_isLoaded == false)
        {
            return;
        }

        if (_useAdMob)
        {
            // cannot send SetTagForUnderAgeOfConsent(true) because Rating ads are on at the beginning of the app
            // full implementation would required a new scene for this purpose

            _adMobServerPersonalizedAds = isEnabled;
        }

        if (_useUnityAds)
        {
            MetaData gdprConsentMetaData = new MetaData("gdpr");

            gdprConsentMetaData.Set("consent", isEnabled ? "true" : "false");

            Advertisement.SetMetaData(gdprConsentMetaData);
        }

        if (isEnabled == false)
        {
            DebugHelper.Log("(AdsManager) Tracking set to off");
        }
    }

    #endregion

    /// <summary>
    /// Detaches every AdMob handler attached in InitAdMob. The interstitial and banner objects are
    /// destroyed, while the rewarded object, taken from RewardBasedVideoAd.Instance, only loses its
    /// handlers. Unity Ads is left as it is.
    /// </summary>
    public void Exit()
    {
        if (_useAdMob)
        {
            if (_adMobHasRewardBasedVideo && _adMobRewardBasedVideo != null)
            {
                _adMobRewardBasedVideo.OnAdLoaded -= AdMobRewardBasedVideo_OnAdLoaded;
                _adMobRewardBasedVideo.OnAdRewarded -= AdMobRewardBasedVideo_OnAdRewarded;
                _adMobRewardBasedVideo.OnAdFailedToLoad -= AdMobRewardBasedVideo_OnAdFailedToLoad;
                _adMobRewardBasedVideo.OnAdClosed -= AdMobRewardBasedVideo_OnAdClosed;
            }

            if (_adMobHasInterstitialAd && _adMobInterstitialAd != null)
            {
                _adMobInterstitialAd.OnAdLoaded -= AdMobInterstitial_OnAdLoaded;
                _adMobInterstitialAd.OnAdFailedToLoad -= AdMobInterstitial_OnAdFailedToLoad;
                _adMobInterstitialAd.OnAdClosed -= AdMobInterstitial_OnAdClosed;
                _adMobInterstitialAd.Destroy();
            }

            if (_adMobHasBanner && _adMobBanner != null)
            {
                _adMobBanner.OnAdLoaded -= AdMobBanner_OnAdLoaded;
                _adMobBanner.OnAdFailedToLoad -= AdMobBanner_OnAdFailedToLoad;
                _adMobBanner.Destroy();
            }
        }
    }

    #region Rewarded Ads Callback handlers

    // AdMob
    private void RequestAdMobRewardBasedVideo()
    {
        string adUnitId = "unexpected_platform";

        adUnitId = _adMobRewardBasedUnitAndroid;

        // A fresh request is built each time with the current test devices and consent, so a
        // consent change applies from the next load on. It is called at init, after each close and
        // as the delayed retry after a failure.
        AdRequest.Builder builder = new AdRequest.Builder();

        if (_adMobTestDevices != null)
        {
            foreach (string testDevice in _adMobTestDevices)
            {
                builder.AddTestDevice(testDevice);
            }
        }

        if (_adMobServerPersonalizedAds == false)
        {
            // npa set to 1 asks AdMob for non-personalized ads.
            builder.AddExtra("npa", "1");
        }

        // Rewarded ads take the unit ID on each LoadAd call, while interstitials and banners
        // receive it when constructed.
        _adMobRewardBasedVideo.LoadAd(builder.Build(), adUnitId);
    }

    private void AdMobRewardBasedVideo_OnAdLoaded(object sender, EventArgs e)
    {
        // We do not send ad loading related event because they can occur long before we really need them
        // so, data make no sens. We choose the log when we know it failed
    }

    /// <summary>
    /// AdMob callbacks are passed through UnityToolbag's Dispatcher so the raised events run on
    /// Unity's main thread. The closed event follows separately from
    /// AdMobRewardBasedVideo_OnAdClosed.
    /// </summary>
    private void AdMobRewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        UnityToolbag.Dispatcher.Invoke(() =>
        {
            RaiseRewardedAdFinishedEvent();
        });
    }

    /// <summary>
    /// Raises the error event, then schedules a new request after _adMobDelayBeforeRetryingIfError
    /// seconds. Each failure schedules one more attempt, so loading keeps retrying at that interval
    /// until it succeeds.
    /// </summary>
    private void AdMobRewardBasedVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        UnityToolbag.Dispatcher.Invoke(() =>
        {
            RaiseRewardedAdErrorEvent();


            MonoBehaviourHelper.Invoke(this, RequestAdMobRewardBasedVideo, _adMobDelayBeforeRetryingIfError);
        });
    }

    /// <summary>
    /// Raises the closed event, logs completion for AdMob and starts the next load at once, so
    /// IsRewardedVideoAdAvailable can turn true again.
    /// </summary>
    private void AdMobRewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        UnityToolbag.Dispatcher.Invoke(() =>
        {
            RaiseRewardedAdClosedEvent();

            AnalyticsManager.LogAdCompleteEvent(AnalyticsManager.AdType.RewardedVideo, AdvertisingNetwork.AdMob);

            RequestAdMobRewardBasedVideo();
        });
    }

    // Unity Ads
    private void HandleUnityRewardedAdsShowResult(ShowResult result)
    {
        // Every result, including Failed and any other value, ends with the closed event.
        // Completion is logged only on Finished, whereas the AdMob path logs it on every close.
        switch (result)
        {
            case ShowResult.Finished:
                AnalyticsManager.LogAdCompleteEvent(AnalyticsManager.AdType.RewardedVideo,AdvertisingNetwork.UnityAds);
                RaiseRewardedAdFinishedEvent();
                break;
            case ShowResult.Skipped:
                RaiseRewardedAdSkippedEvent();
                break;
            case ShowResult.Failed:
                RaiseRewardedAdErrorEvent();
                break;
            default:
                break;
        }

        RaiseRewardedAdClosedEvent();
    }

    #endregion

    #region Interstitial Ads Callback handlers

    // AdMob
    private void RequestAdMobInterstitial()
    {
        AdRequest.Builder builder = new AdRequest.Builder();

        if (_adMobTestDevices != null)
        {
            foreach (string testDevice in _adMobTestDevices)
            {
                builder.AddTestDevice(testDevice);
            }
        }

        if (_adMobServerPersonalizedAds == false)
        {
            builder.AddExtra("npa", "1");
        }

        // Same request setup as the rewarded one; the unit ID was fixed when the InterstitialAd
        // was constructed.
        _adMobInterstitialAd.LoadAd(builder.Build());
    }

    private void AdMobInterstitial_OnAdLoaded(object sender, EventArgs e)
    {
        UnityToolbag.Dispatcher.Invoke(() =>
        {
            // We do not send ad loading event because they can occur long before we really need them
            // so, data make no sens. We choose the log when we know it failed                        
        });
    }

    /// <summary>
    /// Same retry scheme as the rewarded failure handler, with the same delay.
    /// </summary>
    private void AdMobInterstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        UnityToolbag.Dispatcher.Invoke(() =>
        {
            RaiseInterstitialAdErrorEvent();

            MonoBehaviourHelper.Invoke(this, RequestAdMobInterstitial, _adMobDelayBeforeRetryingIfError);
        });
    }

    /// <summary>
    /// The interstitial object is reused, so a new load starts right after the closed event and
    /// completion log.
    /// </summary>
    private void AdMobInterstitial_OnAdClosed(object sender, EventArgs e)
    {
        UnityToolbag.Dispatcher.Invoke(() =>
        {
            RaiseInterstitialAdClosedEvent();

            AnalyticsManager.LogAdCompleteEvent(AnalyticsManager.AdType.InterstitialVideo, AdvertisingNetwork.AdMob);

            // AdMob interstitials have to be reloaded manually
            RequestAdMobInterstitial();
        });
    }

    // Unity ads
    private void HandleUnityInterstitialAdsShowResult(ShowResult result)
    {
        // Mirrors the Unity rewarded handler with interstitial events; the closed event follows
        // every outcome.
        switch (result)
        {
            case ShowResult.Finished:
                AnalyticsManager.LogAdCompleteEvent(AnalyticsManager.AdType.InterstitialVideo, AdvertisingNetwork.UnityAds);
                RaiseInterstitialAdFinishedEvent();
                break;
            case ShowResult.Skipped:
                RaiseInterstitialAdSkippedEvent();
                break;
            case ShowResult.Failed:
                RaiseInterstitialAdErrorEvent();
                break;
            default:
                break;
        }

        RaiseInterstitialAdClosedEvent();
    }

    #endregion

    #region Download banner Video Handlers

    // AdMob only

    private void RequestAdMobBanner()
    {
        // Null when banners are off or InitAdMob has not run; then nothing is requested, including
        // on a retry.
        if (_adMobBanner != null)
        {
            AdRequest.Builder builder = new AdRequest.Builder();

            if (_adMobTestDevices != null)
            {
                foreach (string testDevice in _adMobTestDevices)
                {
                    builder.AddTestDevice(testDevice);
                }
            }

            if (_adMobServerPersonalizedAds == false)
            {
                builder.AddExtra("npa", "1");
            }

            _adMobBanner.LoadAd(builder.Build());

            // Hidden right after the load call so the banner stays off screen until ShowBannerAd;
            // the load result arrives later through the handlers.
            _adMobBanner.Hide();
        }
    }

    private void AdMobBanner_OnAdLoaded(object sender, EventArgs e)
    {
        UnityToolbag.Dispatcher.Invoke(() =>
        {
            // Only the flag changes here; the banner stays hidden until ShowBannerAd.
            _adMobIsBannerLoaded = true;

            // We do not send ad loading event because they can occur long before we really need them
            // so, data make no sens. We choose the log when we know it failed                        
        });
    }

    private void AdMobBanner_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        UnityToolbag.Dispatcher.Invoke(() =>
        {
            // Cleared so that ShowBannerAd and IsBannerAdAvailable report no banner until a retry
            // loads one.
            _adMobIsBannerLoaded = false;

            RaiseBannerAdErrorEvent();

            MonoBehaviourHelper.Invoke(this, RequestAdMobBanner, _adMobDelayBeforeRetryingIfError);
        });
    }

    #endregion

    #region Custom events

    /// <summary>
    /// Raised when a Unity Ads rewarded video finishes and on each AdMob reward callback.
    /// </summary>
    public event EventHandler RewardedAdFinishedEvent;

    /// <summary>
    /// Each Raise method checks for null because an event with no subscribers is null. It passes
    /// this manager as sender with new empty EventArgs.
    /// </summary>
    protected void RaiseRewardedAdFinishedEvent()
    {
        if (RewardedAdFinishedEvent != null)
        {
            RewardedAdFinishedEvent(this, new EventArgs());
        }
    }

    /// <summary>
    /// In this class it is raised only from the Unity Ads result handler; the AdMob handlers
    /// attached here never raise a skip.
    /// </summary>
    public event EventHandler RewardedAdSkippedEvent;

    protected void RaiseRewardedAdSkippedEvent()
    {
        if (RewardedAdSkippedEvent != null)
        {
            RewardedAdSkippedEvent(this, new EventArgs());
        }
    }

    /// <summary>
    /// Follows every Unity Ads rewarded outcome and every AdMob rewarded close.
    /// </summary>
    public event EventHandler RewardedAdClosedEvent;

    protected void RaiseRewardedAdClosedEvent()
    {
        if (RewardedAdClosedEvent != null)
        {
            RewardedAdClosedEvent(this, new EventArgs());
        }
    }

    /// <summary>
    /// Raised on an AdMob rewarded load failure and on a failed Unity Ads show; finding no ad at
    /// show time does not raise it.
    /// </summary>
    public event EventHandler RewardedAdErrorEvent;

    protected void RaiseRewardedAdErrorEvent()
    {
        if (RewardedAdErrorEvent != null)
        {
            RewardedAdErrorEvent(this, new EventArgs());
        }
    }

    /// <summary>
    /// In this class it is raised only when a Unity Ads interstitial finishes; an AdMob
    /// interstitial close raises only the closed event.
    /// </summary>
    public event EventHandler InterstitialAdFinishedEvent;

    protected void RaiseInterstitialAdFinishedEvent()
    {
        if (InterstitialAdFinishedEvent != null)
        {
            InterstitialAdFinishedEvent(this, new EventArgs());
        }
    }

    public event EventHandler InterstitialAdSkippedEvent;

    protected void RaiseInterstitialAdSkippedEvent()
    {
        if (InterstitialAdSkippedEvent != null)
        {
            InterstitialAdSkippedEvent(this, new EventArgs());
        }
    }

    public event EventHandler InterstitialAdClosedEvent;

    protected void RaiseInterstitialAdClosedEvent()
    {
        if (InterstitialAdClosedEvent != null)
        {
            InterstitialAdClosedEvent(this, new EventArgs());
        }
    }

    /// <summary>
    /// Raised on AdMob interstitial load failures and on failed Unity Ads interstitial shows.
    /// </summary>
    public event EventHandler InterstitialAdErrorEvent;

    protected void RaiseInterstitialAdErrorEvent()
    {
        if (InterstitialAdErrorEvent != null)
        {
            InterstitialAdErrorEvent(this, new EventArgs());
        }
    }

    /// <summary>
    /// Raised on each AdMob banner load failure, before the delayed retry is scheduled.
    /// </summary>
    public event EventHandler BannerAdErrorEvent;

    protected void RaiseBannerAdErrorEvent()
    {
        if (BannerAdErrorEvent != null)
        {
            BannerAdErrorEvent(this, new EventArgs());
        }
    }

    #endregion
}
