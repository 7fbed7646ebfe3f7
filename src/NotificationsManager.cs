using Assets.SimpleAndroidNotifications;
using DG.Tweening;
using Firebase.Messaging;
using I2.Loc;
using UnityEngine;

public class NotificationsManager : MonoBehaviour
{
    private bool _isInitialized;
        
    private void ScheduleSkipperStockRefillNotification()
    {
        if (UserDataManager.GameCompletion.SkipperStock.CurrentStock < ScriptableObjectsManager.Settings.MaxNbSkippersToTriggerSkipperStockNotification)
        {
            var dateTime = UserDataManager.GameCompletion.SkipperStock.GetDateTimesBeforeSaving().FullyRestockDateTime;
            if (dateTime != null)
            {
                ScheduleLocalNotification((System.DateTime)dateTime, ScriptLocalization.notification.skippers_refilled_title, ScriptLocalization.notification.skippers_refilled_message, null, "notif", "skipper_notif", 1);
                    
                DebugHelper.Log("(NotificationsManager) Skipper Stock notification scheduled at "+dateTime);
            }
            else
            {
                DebugHelper.LogWarning("(NotificationsManager) ScheduleSkipperStockRefillNotification: datetime is null");
            }
        }
    }

    private void ScheduleSingleChestReadyNotification(VirtualMoneyTypeEnum type, string title, string message)
    {
        var dtChestOpen = System.DateTime.Now.AddSeconds(UserDataManager.GameCompletion.ChestCollection.NbSecondsLeftOnChest(type));
        var dtLimitForChestReadyNotification =
            System.DateTime.Now.AddMinutes(ScriptableObjectsManager.Settings
                .MinNbMinutesToTriggerOpenChestNotification);

        if (System.DateTime.Compare(dtLimitForChestReadyNotification, dtChestOpen) < 0)
        {
            ScheduleLocalNotification(dtChestOpen, title, message, null, "notif",
                "skipper_notif", 1);

            DebugHelper.Log("(NotificationsManager) " + type.ToString() + " Chest : notification scheduled at  " +
                            dtChestOpen);
        }
    }

    private void ScheduleChestReadyNotification()
    {
        ScheduleSingleChestReadyNotification(VirtualMoneyTypeEnum.Gold, ScriptLocalization.notification.gold_chest_ready, ScriptLocalization.notification.time_to_open_chest);
        ScheduleSingleChestReadyNotification(VirtualMoneyTypeEnum.Wood, ScriptLocalization.notification.wood_chest_ready, ScriptLocalization.notification.time_to_open_chest);
    }

    private void ScheduleNotifications()
    {
        // Schedule scheduled notifications

        if (!_isInitialized) return;
            
        ScheduleSkipperStockRefillNotification();
        ScheduleChestReadyNotification();
    }

    private void OnApplicationPause(bool isPause)
    {
        CancelAll();
        if (isPause) ScheduleNotifications();
    }

    public void Init()
    {
        if (_isInitialized)
        {
            DebugHelper.LogWarning("(NotificationsManager) Already initialized.");
            return;
        }
            
        var firebaseManager = GetComponent<FirebaseManager>();
        if (!firebaseManager.IsInitialized)
        {
            DebugHelper.LogWarning("(NotificationsManager) Firebase notifications NOT initialized because Firebase Manager was not initialized");
        }
        else
        {
            // Set a handler for when a message is received.
            FirebaseMessaging.MessageReceived += OnFirebaseMessageReceived;
        }
            
        _isInitialized = true;
        DebugHelper.Log("(NotificationsManager) Initialized");
    }

    public void ScheduleLocalNotification( System.DateTime datetime, string title, string body, string callbackData = null, string soundName = null,
        string smallIconName = null, int badgeNumber = 1)
    {
        if (!_isInitialized)
        {
            DebugHelper.LogWarning("Trying to Schedule a local notification but NotificationsManager is not initialized ==> initializing it now...");
            Init();
        }
            
        var notificationParams = new Assets.SimpleAndroidNotifications.Data.NotificationParams
        {
            Id = Assets.SimpleAndroidNotifications.Helpers.NotificationIdHandler.GetNotificationId(),
            Delay = datetime - System.DateTime.Now,
            Title = title,
            Message = body ,
            Multiline = true,
            ChannelId = Application.identifier,
            ChannelName = Application.productName,
            GroupName = Application.identifier,
            GroupSummary = "{0} notifications",
            Vibrate = true,
            Vibration = new[] {500},
            LargeIcon = "app_icon",
            ExecuteMode = Assets.SimpleAndroidNotifications.Enums.NotificationExecuteMode.Inexact,
            Importance = Assets.SimpleAndroidNotifications.Enums.NotificationImportance.Default,
            CallbackData = callbackData
        };
        if (!string.IsNullOrEmpty(soundName))
        {
            notificationParams.Sound = true;
            notificationParams.CustomSound = soundName; // Android Only
        }
        if (!string.IsNullOrEmpty(smallIconName))
        {
            notificationParams.SmallIconName = smallIconName;
        }


        NotificationManager.SendCustom(notificationParams);
    }
    
    private void OnFirebaseMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        DebugHelper.Log("(NotificationsManager) OnFirebaseMessageReceived");
        if (!_isInitialized) return;

        
         // Noteworthy : Don't use => e.Message.NotificationOpened as it's deprecated : "This property is true if the message's notification payload was delivered while the app was in the background or not running, and as a result is displayed in the system notification tray. It is never true if the message was delivered while the app was in the foreground (for example, by having been invoked by FirebaseMessaging.MessageReceived), because then the app can decide how to present the message.
        if ( e?.Message?.Notification != null ) {
            if ( e?.Message?.Data != null )
            {
                var data = e.Message.Data;
                DebugHelper.Log("(NotificationsManager) Push notification received: " + e.Message.Notification.Body + " with data dictionary of " + data.Keys.Count + " keys");
            }
            else
            {
                DebugHelper.Log("(NotificationsManager) Push notification received : " + e.Message.Notification.Body);
            }
            // On affiche a l'utilisateur une toastui un peu plus longtemps que d'hab => 2,4 secs
            GetComponent<MessageBoxUIController>().Toast(e.Message.Notification.Body,ToastTypeEnum.NonBlocking,ToastPositionEnum.Top,0f,2.4f);
        }
    }

    public void CancelAll()
    {
        NotificationManager.CancelAll();
        DebugHelper.Log("(NotificationsManager) Local notifications cancelled");
    }

    /// <summary>
    /// Called on App exit
    /// </summary>
    public void Exit()
    {
        // Unsubscribe from message events if they were hooked up.
        FirebaseMessaging.MessageReceived -= OnFirebaseMessageReceived;
    }

    /// <summary>
    /// To get application callback if started from notification / Nous sert à retourner le callback de la notification qui fait ouvrir l'appli si c'est ce qui l'a ouverte (aussi lors des clicks de notif sur deja lancé)
    /// </summary>
    public string GetCallback()
    {
        var callback = NotificationManager.GetNotificationCallback();

        if (callback == null) return null;

        return callback.Data;
    }
}
