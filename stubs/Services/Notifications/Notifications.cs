// Stand-in for Simple Android Notifications: scheduled notifications are recorded via ServiceHost, none is shown.
using System;
using Stubs;

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }
    public enum NotificationImportance { Default, High, Low, Max, Min }
}

namespace Assets.SimpleAndroidNotifications.Data
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public bool Multiline;
        public string ChannelId;
        public string ChannelName;
        public string GroupName;
        public string GroupSummary;
        public bool Vibrate;
        public int[] Vibration;
        public string LargeIcon;
        public Enums.NotificationExecuteMode ExecuteMode;
        public Enums.NotificationImportance Importance;
        public string CallbackData;
        public bool Sound;
        public string CustomSound;
        public string SmallIconName;
    }

    public class NotificationCallback
    {
        public string Data;
    }
}

namespace Assets.SimpleAndroidNotifications.Helpers
{
    public static class NotificationIdHandler
    {
        private static int _lastId;
        public static int GetNotificationId() => ++_lastId;
    }
}

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public static int SendCustom(Data.NotificationParams p)
        {
            ServiceHost.Record("notification " + p.Id + " scheduled in " + p.Delay + ": " + p.Title + " / " + p.Message);
            return p.Id;
        }

        public static void CancelAll() => ServiceHost.Record("notifications cancelled");

        /// <summary>
        /// Always null, as the plugin gives when the app was not opened from a notification, so
        /// CallbackData is never handed back.
        /// </summary>
        public static Data.NotificationCallback GetNotificationCallback() => null;
    }
}
