/*
 * Runs the game's one-time startup and keeps saved progress written to disk. DoWaitLoad publishes
 * the inspector assets to ScriptableObjectsManager, loads save data, starts achievements,
 * Firebase, purchases and sound, starts a once-per-second skipper stock update, and configures
 * DOTween. The remaining steps run later through events: the Firebase initialize event starts the
 * data privacy opt-out fetch, whose callback starts analytics and ads, and then remote config and
 * notifications. If the remote minimum version is above the app version, or loading fails, a
 * message box quits the app when closed. Progress is saved whenever focus is lost and again at
 * quit.
 */
using System.Collections;
using System.Threading.Tasks;
using DG.DeAudio;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;

public class Main : MonoBehaviour
{
    /// <summary>
    /// These assets are assigned in the inspector and are copied into the static
    /// ScriptableObjectsManager by SetScriptableObjects, which other code reads instead of these
    /// fields.
    /// </summary>
    [Header("Scriptable Objects (to be set in SetScriptableObjects method)")]
    public SettingsSO SettingsSO;
    public PrefabLibrarySO PrefabLibrarySO;
    public SpriteLibrarySO SpriteLibrarySO;
    public MaterialLibrarySO MaterialLibrarySO;
    public AudioSO AudioSO;
    public PatternPackLibrarySO PatternPackLibrarySO;
    public ThemeLibrarySO ThemeLibrarySO;
    public InAppPurchaseLibrarySO InAppPurchaseLibrarySO;
    public GameConfigSO GameConfigSO;
    public VirtualMoneyPurchaseLibrarySO VirtualMoneyPurchaseLibrarySO;
    public AchievementsSO AchievementsSO;

    /// <summary>
    /// Set at the end of DoWaitLoad; it stops a second initialization and keeps OnApplicationFocus
    /// from saving before UserDataManager.Load has run.
    /// </summary>
    private bool _isLoaded;
    /// <summary>
    /// All managers are taken from this GameObject with GetComponent. The analytics, ads, remote
    /// config and notifications managers stay null until their delayed callbacks run, which is why
    /// OnApplicationQuit null-checks them.
    /// </summary>
    private FirebaseManager _firebaseManager;
    private AnalyticsManager _analyticsManager;
    private AdsManager _adsManager;
    private IAPManager _iapManager;
    private NotificationsManager _notificationsManager;
    private RemoteConfigManager _remoteConfigManager;
    private SoundManager _soundManager;
    private AchievementsManager _achievementsManager;

    /// <summary>
    /// One time initialization
    /// </summary>
    public IEnumerator DoWaitLoad()
    {
        // On a repeated call the guard skips everything and the coroutine ends at once.
        if (!_isLoaded)
        {
            string startLogMessage = Application.productName + " - Version: " + Application.version + " - " +
                                     Application.platform + " - Resolution: " + Screen.width + "x" + Screen.height;
            DebugHelper.Log(startLogMessage, true, null);

            // scriptable objects
            SetScriptableObjects();

            // set the target frame rate on mobile platforms only
            if (Application.isMobilePlatform)
            {
                // Reads ScriptableObjectsManager, so SetScriptableObjects must have run first.
                // Desktop builds keep Unity's default frame rate.
                Application.targetFrameRate = ScriptableObjectsManager.Settings.TargetFPS;
            }

            // load saved games and register events
            SaveGameHelper.Init();
            // The error handlers are attached before UserDataManager.Load so that a failure raised
            // while loading reaches them.
            SaveGameHelper.OnLoadErrorLoadedLock += SaveGameHelper_OnLoadErrorLoadedLock;
            SaveGameHelper.OnLoadErrorEvent += SaveGameHelper_OnLoadErrorEvent;
            SaveGameHelper.OnSaveErrorEvent += SaveGameHelper_OnSaveErrorEvent;
            UserDataManager.Load();

            // init achievements
            _achievementsManager = GetComponent<AchievementsManager>();
            // The handler is attached before Init so that an authentication event raised during
            // Init is not missed.
            _achievementsManager.OnAuthenticateEvent += OnAchievementsManagerAuthenticateEvent;
            _achievementsManager.Init();

            // init firebase systems
            _firebaseManager = GetComponent<FirebaseManager>();
            // Attached before Init for the same reason; everything in DoOnFirebaseInitialized
            // waits on this event.
            _firebaseManager.OnInitializeEvent += FirebaseManager_OnInitializeEvent;
            _firebaseManager.Init();

            // init monetization
            _iapManager = GetComponent<IAPManager>();
            _iapManager.Init();

            _soundManager = GetComponent<SoundManager>();
            _soundManager.Init();

            // init skipper stock
            StartMonitoringSkipperStock();

            // The default ease is global, so every tween that sets no ease of its own moves
            // linearly.
            DOTween.Init();
            DOTween.defaultEaseType = Ease.Linear;
            _isLoaded = true;

            // A caller yielding on this coroutine resumes only after the current frame has
            // finished rendering.
            yield return new WaitForEndOfFrame();
        }

        yield break;
    }

    private void FirebaseManager_OnInitializeEvent(object sender, System.EventArgs e)
    {
        // The handler detaches itself, so a repeated initialize event cannot start the follow-up
        // coroutine twice.
        _firebaseManager.OnInitializeEvent -= FirebaseManager_OnInitializeEvent;
        StartCoroutine(DoOnFirebaseInitialized());
    }

    private IEnumerator DoOnFirebaseInitialized()
    {
        DataPrivacy.Initialize();
        // The opt-out result arrives asynchronously in OnDataPrivacyOptOutFetched, which starts
        // analytics and ads. The two-second wait that follows only delays remote config and
        // notifications; it does not wait for that callback.
        DataPrivacy.FetchOptOutStatus(OnDataPrivacyOptOutFetched);
        yield return new WaitForSeconds(2f);

        // init remote config
        _remoteConfigManager = GetComponent<RemoteConfigManager>();
        _remoteConfigManager.Init();
        CheckForRemoteConfigUpdates();

        // notifications only if the user has been asked to allow them
        if (UserDataManager.GameCompletion.UserHasBeenAskedToAllowNotifications)
        {
            _notificationsManager = GetComponent<NotificationsManager>();
            _notificationsManager.Init();
        }
    }

    private void OnDataPrivacyOptOutFetched(bool hasOptOut)
    {
        // hasOptOut is stored as given, so IsDataPrivacyEnabled is true when the user opted out.
        // Both tracking calls below receive its inverse.
        UserDataManager.UserPreferences.IsDataPrivacyEnabled = hasOptOut;

        // setup analytics
        _analyticsManager = GetComponent<AnalyticsManager>();
        _analyticsManager.Init();
        AnalyticsManager.SetTrackingEnablement(!hasOptOut);

        // init ads
        _adsManager = GetComponent<AdsManager>();
        _adsManager.Init();
        _adsManager.SetTrackingEnablement(!hasOptOut);
    }

    private void OnAchievementsManagerAuthenticateEvent(object sender, System.EventArgs e)
    {
        _achievementsManager.OnAuthenticateEvent -= OnAchievementsManagerAuthenticateEvent;
        _achievementsManager.CheckForAlreadyCompletedAchievements();
    }

    private void CheckForRemoteConfigUpdates()
    {
        // When remote config is not initialized, no fetch is made and no version check happens;
        // nothing retries it here.
        if (_remoteConfigManager.IsInitialized)
        {
            // The continuation runs on the captured synchronization context, which is Unity's main
            // thread, so GetComponent and the message box can be used in it. ContinueWith runs
            // even if the fetch faulted, and then reads whatever values the manager holds.
            Task.WhenAll(_remoteConfigManager.FetchRemoteConfigDataAsync()).ContinueWith(task =>
            {                
                // debug logging
                string message = "Remote Config Values : ";
                message += "MinimumVersion=" + _remoteConfigManager.MinimumVersion;
                message += ", IsCrashReporterEnabled=" + _remoteConfigManager.IsCrashReporterEnabled;
                message += ", IsUserFeedbackFormEnabled=" + _remoteConfigManager.IsUserFeedbackFormEnabled;
                DebugHelper.Log(message, false, null);
                
                // check for minimum version
                int minimumVersion = (int)_remoteConfigManager.MinimumVersion;
                int appVersion = ApplicationHelper.GetAppVersionAsInt();
                if (appVersion < minimumVersion)
                {
                    DebugHelper.LogWarning("User should update the app");
                    MessageBoxUIController messageBoxUi = GetComponent<MessageBoxUIController>();
                    messageBoxUi.Show(ScriptLocalization.error.update_required, ScriptLocalization.error.please_update);
                    // The close handler is attached after Show, so closing the box always quits
                    // the app.
                    messageBoxUi.OnCloseEvent += ((s, e) => Application.Quit());
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// Raised when loading fell back to a backup. The app still shows the load error, sends a
    /// report with the save files and quits on close, the same as a failed load.
    /// </summary>
    private void SaveGameHelper_OnLoadErrorLoadedLock(object sender, System.EventArgs e)
    {
        DebugHelper.LogError("Error while loading data, loaded lock backup instead");
        MessageBoxUIController messageBoxUi = GetComponent<MessageBoxUIController>();
        messageBoxUi.Show(ScriptLocalization.error.loading_data_title, ScriptLocalization.error.loading_data_desc);
        messageBoxUi.OnCloseEvent += ((s, ev) => Application.Quit());

        GetComponent<CrashReporter>().SendUserReportWithSaveFiles();
    }

    private void SaveGameHelper_OnLoadErrorEvent(object sender, System.EventArgs e)
    {
        DebugHelper.LogError("Error while loading data");
        MessageBoxUIController messageBoxUi = GetComponent<MessageBoxUIController>();
        messageBoxUi.Show(ScriptLocalization.error.loading_data_title, ScriptLocalization.error.loading_data_desc);
        messageBoxUi.OnCloseEvent += ((s, ev) => Application.Quit());

        GetComponent<CrashReporter>().SendUserReportWithSaveFiles();
    }

    /// <summary>
    /// Unlike the load errors, a save error only reports and informs; the app keeps running.
    /// </summary>
    private void SaveGameHelper_OnSaveErrorEvent(object sender, System.EventArgs e)
    {
        DebugHelper.LogError("Error while saving data");
        GetComponent<CrashReporter>().SendUserReportWithSaveFiles();
        GetComponent<MessageBoxUIController>().Show(ScriptLocalization.error.saving_data_title, ScriptLocalization.error.saving_data_desc);
    }


    public void StopMonitoringSkipperStock()
    {
        // Clearing the flag also ends the loop if the coroutine resumes before StopCoroutine takes
        // effect.
        _monitorSkipperStock = false;
        if (_skipperStockCoroutine != null)
        {
            StopCoroutine(_skipperStockCoroutine);
        }
    }

    public void StartMonitoringSkipperStock()
    {
        // Any previous loop is stopped first, so repeated calls leave only one polling coroutine.
        if (_skipperStockCoroutine != null)
        {
            StopCoroutine(_skipperStockCoroutine);
        }

        // A single WaitForSeconds is created here and reused on every loop pass.
        _waitSkipperStockInterval = new WaitForSeconds(1f);
        _monitorSkipperStock = true;
        _skipperStockCoroutine = StartCoroutine(MonitorSkipperStock());
    }

    private Coroutine _skipperStockCoroutine;
    private WaitForSeconds _waitSkipperStockInterval;
    private bool _monitorSkipperStock;

    /// <summary>
    /// The first update comes one second after start, then once per second while
    /// _monitorSkipperStock is true.
    /// </summary>
    private IEnumerator MonitorSkipperStock()
    {
        while (_monitorSkipperStock)
        {
            yield return _waitSkipperStockInterval;
            UserDataManager.GameCompletion.SkipperStock.UpdateSkipperStock();
        }
    }

    /// <summary>
    /// Set scriptable objects in their manager attributes
    /// </summary>
    private void SetScriptableObjects()
    {
        // Runs once, from DoWaitLoad, and replaces whatever the static manager held before.
        ScriptableObjectsManager.Settings = SettingsSO;
        ScriptableObjectsManager.MaterialLibrary = MaterialLibrarySO;
        ScriptableObjectsManager.PrefabLibrary = PrefabLibrarySO;
        ScriptableObjectsManager.SpriteLibrary = SpriteLibrarySO;
        ScriptableObjectsManager.Audio = AudioSO;
        ScriptableObjectsManager.PatternPackLibrary = PatternPackLibrarySO;
        ScriptableObjectsManager.ThemeLibrary = ThemeLibrarySO;
        ScriptableObjectsManager.InAppPurchaseLibrary = InAppPurchaseLibrarySO;
        ScriptableObjectsManager.GameConfig = GameConfigSO;
        ScriptableObjectsManager.VirtualMoneyPurchaseLibrary = VirtualMoneyPurchaseLibrarySO;
        ScriptableObjectsManager.Achievements = AchievementsSO;
    }

    /// <summary>
    /// Last update method called in Unity before quitting the game
    /// </summary>
    private void OnApplicationQuit()
    {
        // unregister achievements
        if (_achievementsManager != null)
        {
            // Also detached here because the authentication event may never have fired.
            _achievementsManager.OnAuthenticateEvent -= OnAchievementsManagerAuthenticateEvent;
            _achievementsManager.Exit();
        }

        // Each manager is null if its startup step never ran, for example when Firebase never
        // initialized.
        if (_soundManager != null) _soundManager.Exit();
        if (_remoteConfigManager != null) _remoteConfigManager.Exit();
        if (_adsManager != null) _adsManager.Exit();
        if (_notificationsManager != null) _notificationsManager.Exit();
        if (_analyticsManager != null) _analyticsManager.Exit();
        if (_firebaseManager != null) _firebaseManager.OnInitializeEvent -= FirebaseManager_OnInitializeEvent;
        StopMonitoringSkipperStock();
        // These saves run before the error handlers are removed and before SaveGameHelper.Exit, so
        // a save failure during quit still reaches SaveGameHelper_OnSaveErrorEvent.
        UserDataManager.SaveDeck();
        UserDataManager.SaveSkipperStockDateTimes();
        UserDataManager.SaveGameModeTokenDateTimes();
        UserDataManager.SaveChestDateTimes();
        UserDataManager.SaveUserPreferences();
        UserDataManager.SaveDailies();
        SaveGameHelper.OnLoadErrorLoadedLock -= SaveGameHelper_OnLoadErrorLoadedLock;
        SaveGameHelper.OnLoadErrorEvent -= SaveGameHelper_OnLoadErrorEvent;
        SaveGameHelper.OnSaveErrorEvent -= SaveGameHelper_OnSaveErrorEvent;
        SaveGameHelper.Exit();
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            // Writes the same data as OnApplicationQuit on every loss of focus, but only after
            // startup finished and the save data was loaded.
            if (_isLoaded)
            {
                UserDataManager.SaveDeck();
                UserDataManager.SaveSkipperStockDateTimes();
                UserDataManager.SaveGameModeTokenDateTimes();
                UserDataManager.SaveChestDateTimes();
                UserDataManager.SaveUserPreferences();
                UserDataManager.SaveDailies();
            }
        }
    }
}
