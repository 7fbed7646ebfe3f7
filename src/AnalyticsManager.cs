/*
 * Sends game events to both Unity Analytics and Firebase Analytics through static methods, so any
 * code can report an event without holding an instance. Each service has a use switch and an
 * initialized flag, and most methods check both before calling that service. As a result, calls
 * made before Init, and Unity Analytics calls made inside the Unity editor, are dropped silently.
 * Init must run after the FirebaseManager on the same GameObject has passed its dependency check.
 * Init marks the services ready and then applies the player's privacy preference through
 * SetTrackingEnablement. Level events read the current deck level from UserDataManager instead of
 * taking parameters.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;

using Firebase.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// These per-service switches default to true and are only read in this class. Most methods
    /// require both the switch and the matching initialized flag below. The ad start and ad
    /// complete methods check only the switch.
    /// </summary>
    [SerializeField] private static bool _useUnityAnalytics = true;
    [SerializeField] private static bool _useFirebaseAnalytics = true;
    
    /// <summary>
    /// Only Init sets these flags. While a flag is false, every guarded call for that service does
    /// nothing.
    /// </summary>
    private static bool _isFirebaseAnalyticsInitialized;
    private static bool _isUnityAnalyticsInitialized;

    /// <summary>
    /// Banner is never reported by the ad start or ad complete methods. LogAdUnavailable sends any
    /// of the three names as text.
    /// </summary>
    public enum AdType
    {
        InterstitialVideo,
        RewardedVideo,
        Banner
    }
        
    /// <summary>
    /// Init expects a FirebaseManager component on the same GameObject. If Firebase is wanted but
    /// not ready, Init returns before Unity Analytics or the privacy setting are handled, so both
    /// services stay off until Init is called again.
    /// </summary>
    public void Init()
    {
        if (_useFirebaseAnalytics)
        {
			var component = GetComponent<FirebaseManager>();
            if (!component.IsInitialized)
            {
                DebugHelper.LogWarning("(AnalyticsManager) NOT initialized because Firebase Manager was not initialized");
                return;
            }
            _isFirebaseAnalyticsInitialized = true;
        }
        if (_useUnityAnalytics)
        {
            // In the editor, Unity Analytics is switched off. Its initialized flag then stays
            // false, so editor play sends no Unity events.
            Analytics.enabled = !Application.isEditor;
            _isUnityAnalyticsInitialized = Analytics.enabled;
        }
        // If data privacy is enabled, tracking is turned off. SetTrackingEnablement runs last
        // because it only acts on services already marked initialized.
        SetTrackingEnablement(!UserDataManager.UserPreferences.IsDataPrivacyEnabled);
        DebugHelper.Log("(AnalyticsManager) Initialized");
    }

    public void Exit()
    {
        
    }

    /// <summary>
    /// Logs that the user started playing a particular level
    /// </summary>
    public static void LogLevelStartEvent()
    {
        // Index is zero-based, so it is shifted to a one-based level. The counter is raised by one
        // to count the play now starting. For example, Index 0 with NormalGameCounter 2 gives
        // level 1 with count 3.
        int level = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.Index + 1;
        int normalGamePlayCount = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.NormalGameCounter + 1;
        
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.LevelStart(level, new Dictionary<string, object> { { "normalGameCounter", normalGamePlayCount } });
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Firebase receives the level as its level name and the play count as its quantity.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart,
                new Parameter(FirebaseAnalytics.ParameterLevelName, level),
                new Parameter(FirebaseAnalytics.ParameterQuantity, normalGamePlayCount));
        }
    }

    /// <summary>
    /// Logs that the user completed a particular level
    /// </summary>
    public static void LogLevelCompleteEvent()
    {
        int level = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.Index + 1;
        int normalGamePlayCount = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.NormalGameCounter + 1;
        
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.LevelComplete(level, new Dictionary<string, object> { { "normalGameCounter", normalGamePlayCount } });
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Firebase uses a single level-end event for both wins and losses. The success
            // parameter tells them apart and is sent as the string "True" here.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd,
                new Parameter(FirebaseAnalytics.ParameterLevelName, level),
                new Parameter(FirebaseAnalytics.ParameterQuantity, normalGamePlayCount),
                new Parameter(FirebaseAnalytics.ParameterSuccess, true.ToString()));
        }
    }

    /// <summary>
    /// Logs that the user failed a particular level
    /// </summary>
    public static void LogLevelFailEvent()
    {
        int level = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.Index + 1;
        int normalGamePlayCount = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.NormalGameCounter + 1;
        
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.LevelFail(level, new Dictionary<string, object> { { "normalGameCounter", normalGamePlayCount } });
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // This is the same level-end event as a win, with success sent as the string "False".
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd,
                new Parameter(FirebaseAnalytics.ParameterLevelName, level),
                new Parameter(FirebaseAnalytics.ParameterQuantity, normalGamePlayCount),
                new Parameter(FirebaseAnalytics.ParameterSuccess, false.ToString()));
        }
    }

    /// <summary>
    /// Logs that the user has uprezzed to a new level in the game
    /// </summary>
    /// <param name="level">New level of player</param>
    public static void LogLevelUpEvent(int level)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.LevelUp(level);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // This uses the single-parameter overload, with the level passed as a number.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, FirebaseAnalytics.ParameterLevel, level);
        }
    }

    /// <summary>
    /// Logs that the user has viewed a particular screen in the game
    /// </summary>
    /// <param name="screenName">Name of the screen</param>
    public static void LogScreenVisitEvent(string screenName)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.ScreenVisit(screenName);
        }
                               
        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Firebase has no screen-visit event in this mapping, so a view-item event is used
            // with category "screen_visit" and the screen name as the item id. Store item clicks
            // use the same event with a different category.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItem,
                new Parameter(FirebaseAnalytics.ParameterItemCategory, "screen_visit"),
                new Parameter(FirebaseAnalytics.ParameterItemId, screenName));
        }
    }

    /// <summary>
    /// Logs that the user has started a tutorial
    /// </summary>
    /// <param name="tutorialName">Name of the tutorial</param>
    public static void LogTutorialStartEvent(string tutorialName = "")
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.TutorialStart(tutorialName);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Firebase gets only the begin event, without the tutorial name.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
        }
    }

    /// <summary>
    /// Logs that the user has completed a particular step in a tutorial
    /// </summary>
    /// <param name="stepIndex">Step index</param>
    /// <param name="tutorialName">Name of the tutorial</param>
    public static void LogTutorialStepCompleteEvent(int stepIndex, string tutorialName = "")
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.TutorialStep(stepIndex, tutorialName);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Firebase gets a custom event carrying only the tutorial name. The step index goes
            // only to Unity Analytics.
            FirebaseAnalytics.LogEvent("tutorial_step_complete", "tutorial_name", tutorialName);
        }
    }

    /// <summary>
    /// Logs that the user has completed a tutorial
    /// </summary>
    /// <param name="tutorialName">Name of the tutorial</param>
    public static void LogTutorialCompleteEvent(string tutorialName = "")
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.TutorialComplete(tutorialName);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
        }
    }
        
    /// <summary>
    /// Logs that the user has spent real / virtual cash
    /// </summary>
    /// <param name="itemName">Name of the item</param>
    /// <param name="amount">Amount purchased</param>
    /// <param name="virtualCurrency">Virtual currency name</param>
    public static void LogVirtualCurrencySpendEvent(string itemName, float amount, string virtualCurrency)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            // Unity Analytics records the spend as a soft-currency item spend, using the
            // amount and currency name.
            AnalyticsEvent.ItemSpent(AcquisitionType.Soft, itemName, amount, virtualCurrency);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency,
                new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
                new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, virtualCurrency),
                new Parameter(FirebaseAnalytics.ParameterValue, amount));
        }
    }

    /// <summary>
    /// Log store opened event when user goes to IAP affordance window in the UI
    /// </summary>
    public static void LogStoreOpenEvent(string category)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            // The store is reported as a soft store, and the category is passed as an extra field.
            AnalyticsEvent.StoreOpened(StoreType.Soft, new Dictionary<string, object> { { "category", category } });
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Firebase reports the store opening as a present-offer event, with the category as
            // its item category.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPresentOffer, FirebaseAnalytics.ParameterItemCategory, category);
        }
    }

    /// <summary>
    /// Log store item click event
    /// </summary>
    /// <param name="itemId">Item ID</param>
    public static void LogStoreItemClickEvent(string itemId)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.StoreItemClick(StoreType.Soft, itemId);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // This shares the view-item event with screen visits. Reports tell the two apart by
            // the "store_item" category.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItem,
                new Parameter(FirebaseAnalytics.ParameterItemCategory, "store_item"),
                new Parameter(FirebaseAnalytics.ParameterItemId, itemId));
        }
    }

    /// <summary>
    /// Log IAP transaction
    /// </summary>
    /// <param name="itemId">Item ID</param>
    /// <param name="price">Price in store currency</param>
    /// <param name="currency">Currency of in-game purchase</param>
    /// <param name="receipt">Transaction receipt</param>
    public static void LogIAPTransactionEvent(string itemId, decimal price, string currency, string receipt)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            // Unity Analytics gets two calls: a standard IAP event with the "store" context, then
            // a transaction carrying the price, currency and receipt.
            AnalyticsEvent.IAPTransaction("store", (float)price, itemId);
            Analytics.Transaction(itemId, price, currency, receipt, null);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Firebase gets only the purchase event name. No item, price or currency is attached.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase);
        }
    }

    /// <summary>
    /// Log start of an ad event
    /// </summary>
    /// <param name="type">Type of ad</param>
    /// <param name="adNetwork">Ad Network of the ad</param>
    public static void LogAdStartEvent(AdType type, AdvertisingNetwork adNetwork)
    {
        if (_useUnityAnalytics)
        {
            if (type != AdType.Banner)
            {
                // Only Unity Analytics receives ad starts. The rewarded flag is true only when the
                // type is RewardedVideo.
                AnalyticsEvent.AdStart(type == AdType.RewardedVideo, adNetwork);
            }
        }
    }

    /// <summary>
    /// Log completion of an ad event
    /// </summary>
    /// <param name="type">Type of ad</param>
    /// <param name="adNetwork">Ad Network of the ad</param>
    public static void LogAdCompleteEvent(AdType type, AdvertisingNetwork adNetwork)
    {
        if (_useUnityAnalytics)
        {
            if (type != AdType.Banner)
            {
                // This mirrors LogAdStartEvent. Banners are skipped and the rewarded flag is taken
                // from the type.
                AnalyticsEvent.AdComplete(type == AdType.RewardedVideo, adNetwork);
            }
        }
    }

    /// <summary>
    /// Log un-availability of an ad event
    /// </summary>
    /// <param name="type">Type of ad</param>
    public static void LogAdUnavailable(AdType type)
    {
        // This goes through the key-value overload, so both services receive the enum name as
        // text, for example "RewardedVideo".
        LogEvent("ad_unavailable", "type", type.ToString());
    }
    
    /// <summary>
    /// Log achievement unlocked event
    /// </summary>
    /// <param name="achievementId">Achievement ID</param>
    public static void LogUnlockAchievementEvent(string achievementId)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.AchievementUnlocked(achievementId);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement, FirebaseAnalytics.ParameterAchievementId, achievementId);
        }
    }

    /// <summary>
    /// Log social share event
    /// </summary>
    /// <param name="type">Type of share</param>
    /// <param name="socialNetwork">Socila Network of the app</param>
    public static void LogSocialShareEvent(string type, SocialNetwork socialNetwork = SocialNetwork.None)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.SocialShare(type, socialNetwork);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // The share type becomes the content type, and the network enum name becomes the item
            // id. With the default argument, the item id is "None".
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventShare,
                new Parameter(FirebaseAnalytics.ParameterContentType, type),
                new Parameter(FirebaseAnalytics.ParameterItemId, socialNetwork.ToString()));
        }
    }

    /// <summary>
    /// Logs simple event with only a description
    /// </summary>
    /// <param name="description">Description</param>
    public static void LogEvent(string description)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.Custom(description);
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // The description is used directly as the Firebase event name.
            FirebaseAnalytics.LogEvent(description);
        }
    }

    /// <summary>
    /// Logs simple event with additional parameters
    /// </summary>
    /// <param name="description">Description</param>
    /// <param name="key">Dictionary key</param>
    /// <param name="value">Dictionary value</param>
    public static void LogEvent(string description, string key, object value)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.Custom(description, new Dictionary<string, object>
                {
                        { key, value }
                }
            );
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Unity Analytics receives the value object unchanged, while Firebase receives its
            // string form. When Firebase is active, value must not be null.
            FirebaseAnalytics.LogEvent(description, key, value.ToString());
        }
    }

    /// <summary>
    /// Logs event with complex parameters
    /// </summary>
    /// <param name="description">Description</param>
    /// <param name="dictionary">Dictionary of additional parameters</param>
    public static void LogEvent(string description, Dictionary<string, object> dictionary)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.Custom(description, dictionary);
        }
        
        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Each dictionary entry becomes one string parameter, in enumeration order, and the
            // array is sized to the entry count. For example, {"score", 10} and {"mode", "hard"}
            // give the parameters "10" and "hard". No value may be null.
            var count = dictionary.Count;
            Parameter[] parameters = new Parameter[count];
            int index = 0;
            foreach (KeyValuePair<string, object> kvp in dictionary)
            {
                parameters[index++] = new Parameter(kvp.Key, kvp.Value.ToString());
            }

            FirebaseAnalytics.LogEvent(description, parameters);
        }
    }

    /// <summary>
    /// Logs a key-value pair statistic to use for retention analysis
    /// </summary>
    /// <param name="key">Key</param>
    /// <param name="value">Value</param>
    public static void LogComparableEvent(string key, object value)
    {
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
            AnalyticsEvent.Custom("comparable_event", new Dictionary<string, object>
                {
                        { key, value }
                }
            );
        }

        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            // Firebase reports this as a select-content event, with the key as the content type
            // and the value's string form as the item id.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent,
                new Parameter(FirebaseAnalytics.ParameterContentType, key),
                new Parameter(FirebaseAnalytics.ParameterItemId, value.ToString()));
        }
    }

    /// <summary>
    /// Set user property (saved offline and sent with next batched upload).
    /// </summary>
    public static void SetUserProperty(string key, object value)
    {
        // Only Firebase supports user properties here. The value is stored as its string form.
        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            FirebaseAnalytics.SetUserProperty(key, value.ToString());
        }
    }

    public static void SetTrackingEnablement(bool isEnabled)
    {
        // The Unity Analytics branch takes no action.
        if (_useUnityAnalytics && _isUnityAnalyticsInitialized)
        {
        }
                               
        if (_useFirebaseAnalytics && _isFirebaseAnalyticsInitialized)
        {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(isEnabled);
        }

        // Ensure this is always logged
        if (!isEnabled)
        {
            DebugHelper.Log("(AnalyticsManager) Tracking set to off");
            // This line runs only when tracking is being turned off, so the data_privacy value
            // sent is always false. It is sent after the Firebase collection switch has changed.
            LogEvent("settings", "data_privacy", isEnabled);
        }
    }
}
