/*
 * Schedules a local gift-box notification and remembers its platform ID in PlayerPrefs, under a
 * key for its type. Awake subscribes handlers to the plugin's static notification events and asks
 * for badge, alert and sound permission; OnDisable removes those handlers. When a local
 * notification arrives, or launches the app, its ID is matched back to a type from 0 to 3. That
 * type's slot is then cleared and its notification is cancelled. The remote notification callbacks
 * are subscribed but have empty bodies.
 */
using System.Collections;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using UnityEngine;
using MoreMountains.Tools;

namespace MiveVex.Manager
{
    public class NotificationManager : Singleton<NotificationManager>
    {
        protected override void Awake()
        {
            base.Awake();
            // These are static events, so the handlers are removed again in OnDisable to keep them
            // from staying attached to a disabled object.
            NotificationService.DidFinishRegisterForRemoteNotificationEvent += DidFinishRegisterForRemoteNotificationEvent;
            NotificationService.DidLaunchWithLocalNotificationEvent += DidLaunchWithLocalNotificationEvent;
            NotificationService.DidLaunchWithRemoteNotificationEvent += DidLaunchWithRemoteNotificationEvent;
            NotificationService.DidReceiveLocalNotificationEvent += DidReceiveLocalNotificationEvent;
            NotificationService.DidReceiveRemoteNotificationEvent += DidReceiveRemoteNotificationEvent;

            //request for notification service access
            NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Badge | NotificationType.Alert | NotificationType.Sound);
        }

        private void OnDisable()
        {
            NotificationService.DidFinishRegisterForRemoteNotificationEvent -= DidFinishRegisterForRemoteNotificationEvent;
            NotificationService.DidLaunchWithLocalNotificationEvent -= DidLaunchWithLocalNotificationEvent;
            NotificationService.DidLaunchWithRemoteNotificationEvent -= DidLaunchWithRemoteNotificationEvent;
            NotificationService.DidReceiveLocalNotificationEvent -= DidReceiveLocalNotificationEvent;
            NotificationService.DidReceiveRemoteNotificationEvent -= DidReceiveRemoteNotificationEvent;
        }

        private void DidReceiveRemoteNotificationEvent(CrossPlatformNotification _notification)
        {
        }

        private void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification)
        {
            // A local notification that arrives while the app is running clears its slot in the
            // same way as one that launches the app.
            string notiID = _notification.GetNotificationID();
            // When no stored slot holds this ID, -1 comes back and nothing is cleared.
            int type = GetAdBoxTypeFromID(notiID);
            if (type != -1)
                Clear(type);
        }

        private void DidLaunchWithRemoteNotificationEvent(CrossPlatformNotification _notification)
        {
        }

        private void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification)
        {
            string notiID = _notification.GetNotificationID();
            int type = GetAdBoxTypeFromID(notiID);
            if (type != -1)
                Clear(type);
        }

        private void DidFinishRegisterForRemoteNotificationEvent(string _deviceToken, string _error)
        {
        }

        /// <summary>
        /// Builds a notification that fires _fireAfterSec seconds after the current local time; for
        /// example, 3600 fires one hour from now. It carries the same gift box text on iOS and
        /// Android and a fixed user info payload.
        /// </summary>
        private CrossPlatformNotification CreateNotification(long _fireAfterSec, eNotificationRepeatInterval _repeatInterval, string adboxType = null)
        {
            // Send information with this notification
            IDictionary _userInfo = new Dictionary<string, string>();
            _userInfo["data"] = "gift box";

            // iOS specific settings
            CrossPlatformNotification.iOSSpecificProperties _iosProperties = new CrossPlatformNotification.iOSSpecificProperties();
            _iosProperties.HasAction = true;
            _iosProperties.AlertAction = "A Gift Box opened!";

            // Android specific settings
            CrossPlatformNotification.AndroidSpecificProperties _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
            _androidProperties.ContentTitle = "A Gift Box opened!";
            _androidProperties.TickerText = "Check your reward";
            _androidProperties.LargeIcon = "noti.png";

            // Create new notification object
            CrossPlatformNotification _notification = new CrossPlatformNotification();

            _notification.AlertBody = "Check your reward";
            _notification.FireDate = System.DateTime.Now.AddSeconds(_fireAfterSec);
            _notification.RepeatInterval = _repeatInterval;
            _notification.UserInfo = _userInfo;
            _notification.SoundName = "Notification.mp3";
            _notification.iOSProperties = _iosProperties;
            _notification.AndroidProperties = _androidProperties;

            return _notification;
        }

        public void Regist(long notiAfterSec, int type)
        {
            // Every pending local notification is cancelled first, so at most the one scheduled
            // here stays pending.
            NPBinding.NotificationService.CancelAllLocalNotification();

            // Create one-time notification
            CrossPlatformNotification _notification = CreateNotification(notiAfterSec, eNotificationRepeatInterval.NONE);

            // Schedule notification
            string _notificationID = NPBinding.NotificationService.ScheduleLocalNotification(_notification);
            // The returned ID is stored under noti_{type}, for example noti_2 for type 2, so that
            // Clear and GetAdBoxTypeFromID can find it later.
            PlayerPrefs.SetString(GetNotiID(type), _notificationID);
        }

        private string GetNotiID(int type)
        {
            return string.Format("noti_{0}", type);
        }

        private int GetAdBoxTypeFromID(string id)
        {
            // Only types 0 to 3 are searched, and the first type whose stored ID equals id is
            // returned.
            for (int i = 0; i < 4; i++)
            {
                var stored = PlayerPrefs.GetString(GetNotiID(i), "");
                if (stored == id)
                    return i;
            }

            return -1;
        }

        public void Clear(int adType)
        {
            string notificationID = PlayerPrefs.GetString(GetNotiID(adType), "");
            // The slot is blanked before the cancel call, so a stored ID is used for at most one
            // cancel.
            PlayerPrefs.SetString(GetNotiID(adType), "");
            if (!string.IsNullOrEmpty(notificationID))
                NPBinding.NotificationService.CancelLocalNotification(notificationID);
        }

    }
}
