// Stand-in for Firebase (app, analytics, remote config, messaging): dependencies available, events printed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Stubs;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavilableOther }

    public class FirebaseApp
    {
        /// <summary>
        /// Always Available, completed at once, where the real check inspects Google Play services
        /// on the device and can report them missing.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { ServiceHost.Record("firebase dependencies available"); return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name; public object Value;
        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public Parameter(string name, double value) { Name = name; Value = value; }
        public override string ToString() => Name + "=" + Value;
    }

    public static class FirebaseAnalytics
    {
        public const string EventEcommercePurchase = "ecommerce_purchase", EventLevelEnd = "level_end", EventLevelStart = "level_start", EventLevelUp = "level_up",
            EventPresentOffer = "present_offer", EventSelectContent = "select_content", EventShare = "share", EventSpendVirtualCurrency = "spend_virtual_currency",
            EventTutorialBegin = "tutorial_begin", EventTutorialComplete = "tutorial_complete", EventUnlockAchievement = "unlock_achievement", EventViewItem = "view_item";
        public const string ParameterAchievementId = "achievement_id", ParameterContentType = "content_type", ParameterItemCategory = "item_category", ParameterItemId = "item_id",
            ParameterItemName = "item_name", ParameterLevel = "level", ParameterLevelName = "level_name", ParameterQuantity = "quantity", ParameterSuccess = "success",
            ParameterValue = "value", ParameterVirtualCurrencyName = "virtual_currency_name";

        public static void LogEvent(string name) => ServiceHost.Record("firebase event " + name);
        public static void LogEvent(string name, string p, string v) => ServiceHost.Record("firebase event " + name + " " + p + "=" + v);
        public static void LogEvent(string name, string p, long v) => ServiceHost.Record("firebase event " + name + " " + p + "=" + v);
        public static void LogEvent(string name, params Parameter[] ps) => ServiceHost.Record("firebase event " + name + " " + string.Join(", ", (object[])ps));
        public static void SetUserProperty(string name, string value) => ServiceHost.Record("firebase user property " + name + "=" + value);
        public static void SetAnalyticsCollectionEnabled(bool enabled) => ServiceHost.Record("firebase collection " + enabled);
    }
}

namespace Firebase.RemoteConfig
{
    public class ConfigSettings { public bool IsDeveloperMode; }
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus = LastFetchStatus.Success;
        public FetchFailureReason LastFetchFailureReason;
        public DateTime ThrottledEndTime;
    }

    public class ConfigValue
    {
        private readonly object _value;
        public ConfigValue(object value) { _value = value; }
        public long LongValue => Convert.ToInt64(_value ?? 0L);
        public bool BooleanValue => Convert.ToBoolean(_value ?? false);
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, object> _defaults = new Dictionary<string, object>();
        public static ConfigSettings Settings;
        public static ConfigInfo Info { get; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (var pair in defaults) _defaults[pair.Key] = pair.Value;
        }

        /// <summary>
        /// cacheExpiration is ignored and nothing is fetched; the task is already complete, where
        /// Firebase fetches from its server.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration) { ServiceHost.Record("remote config fetched"); return Task.CompletedTask; }
        /// <summary>
        /// Always true, where Firebase returns false when there is no fetched data to activate or
        /// it was activated already.
        /// </summary>
        public static bool ActivateFetched() => true;

        public static ConfigValue GetValue(string key)
        {
            if (ServiceHost.RemoteConfigValues.TryGetValue(key, out var v)) return new ConfigValue(v);
            _defaults.TryGetValue(key, out var d);
            return new ConfigValue(d);
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseNotification { public string Body; }

    public class FirebaseMessage
    {
        public FirebaseNotification Notification;
        public IDictionary<string, string> Data;
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
        /// <summary>
        /// Not a Firebase member: it lets the host deliver a message, raising MessageReceived
        /// synchronously with a null sender.
        /// </summary>
        public static void HostReceive(FirebaseMessage m) => MessageReceived?.Invoke(null, new MessageReceivedEventArgs(m));
        // A new run of the app (the engine's reset) starts with no handlers of the last run's objects.
        internal static void Reset() => MessageReceived = null;
    }
}
