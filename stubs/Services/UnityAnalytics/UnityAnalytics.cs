// Stand-in for UnityEngine.Analytics: events printed.
using System.Collections.Generic;
using Stubs;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Only Ok exists here; Unity's AnalyticsResult also has failure values such as NotInitialized
    /// and AnalyticsDisabled.
    /// </summary>
    public enum AnalyticsResult { Ok }
    public enum AcquisitionType { Soft, Premium }
    public enum StoreType { Soft, Premium }
    public enum AdvertisingNetwork { None, AdMob, UnityAds }
    public enum SocialNetwork { None, Facebook, Twitter }

    public static class Analytics
    {
        /// <summary>
        /// Nothing in this stub reads enabled, so setting it to false still records every call; in
        /// Unity it stops events from being sent.
        /// </summary>
        public static bool enabled = true;
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            ServiceHost.Record("unity analytics transaction " + productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        private static AnalyticsResult Rec(string text) { ServiceHost.Record("unity analytics " + text); return AnalyticsResult.Ok; }
        /// <summary>
        /// Every event here except Custom drops its data dictionary; Unity sends that data along
        /// with the event.
        /// </summary>
        public static AnalyticsResult LevelStart(object level, IDictionary<string, object> data = null) => Rec("level_start " + level);
        public static AnalyticsResult LevelComplete(object level, IDictionary<string, object> data = null) => Rec("level_complete " + level);
        public static AnalyticsResult LevelFail(object level, IDictionary<string, object> data = null) => Rec("level_fail " + level);
        public static AnalyticsResult LevelUp(object level, IDictionary<string, object> data = null) => Rec("level_up " + level);
        public static AnalyticsResult ScreenVisit(string name, IDictionary<string, object> data = null) => Rec("screen_visit " + name);
        public static AnalyticsResult TutorialStart(string id = null, IDictionary<string, object> data = null) => Rec("tutorial_start " + id);
        public static AnalyticsResult TutorialStep(int index, string id = null, IDictionary<string, object> data = null) => Rec("tutorial_step " + index + " " + id);
        public static AnalyticsResult TutorialComplete(string id = null, IDictionary<string, object> data = null) => Rec("tutorial_complete " + id);
        public static AnalyticsResult ItemSpent(AcquisitionType type, string context, float amount, string itemId, IDictionary<string, object> data = null) => Rec("item_spent " + itemId + " " + amount);
        public static AnalyticsResult StoreOpened(StoreType type, IDictionary<string, object> data = null) => Rec("store_opened " + type);
        public static AnalyticsResult StoreItemClick(StoreType type, string itemId, string itemName = null, IDictionary<string, object> data = null) => Rec("store_item_click " + itemId);
        public static AnalyticsResult IAPTransaction(string context, float price, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> data = null) => Rec("iap_transaction " + itemId);
        public static AnalyticsResult AdStart(bool rewarded, AdvertisingNetwork network = AdvertisingNetwork.None, string placementId = null, IDictionary<string, object> data = null) => Rec("ad_start " + rewarded + " " + network);
        public static AnalyticsResult AdComplete(bool rewarded, AdvertisingNetwork network = AdvertisingNetwork.None, string placementId = null, IDictionary<string, object> data = null) => Rec("ad_complete " + rewarded + " " + network);
        public static AnalyticsResult AchievementUnlocked(string id, IDictionary<string, object> data = null) => Rec("achievement_unlocked " + id);
        public static AnalyticsResult SocialShare(string shareType, SocialNetwork network, string senderId = null, string recipientId = null, IDictionary<string, object> data = null) => Rec("social_share " + shareType);
        public static AnalyticsResult Custom(string name, IDictionary<string, object> data = null) => Rec(name + (data == null ? "" : " " + string.Join(", ", data)));
    }

    // The user's data privacy opt-out: not opted out, answered at once.
    public static class DataPrivacy
    {
        public static void Initialize() { ServiceHost.Record("unity analytics data privacy initialized"); }
        public static void FetchOptOutStatus(System.Action<bool> optOutAction) { optOutAction(false); }
    }
}
