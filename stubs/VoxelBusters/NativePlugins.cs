// Stand-in for VoxelBusters Cross Platform Native Plugins (VoxelBusters.NativePlugins and NPBinding): local
// notifications are kept in a list until cancelled or delivered (the host delivers due ones with
// DeliverDue); an alert dialog is logged and answers at once with its first button (or NPBinding.UI.NextAnswer);
// a share sheet is recorded and answers CLOSED.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    [Flags]
    public enum NotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }

    public enum eNotificationRepeatInterval { NONE }

    public enum eShareResult { CLOSED }

    public class CrossPlatformNotification
    {
        public string AlertBody;
        public DateTime FireDate;
        public eNotificationRepeatInterval RepeatInterval;
        public IDictionary UserInfo;
        public string SoundName;
        public iOSSpecificProperties iOSProperties;
        public AndroidSpecificProperties AndroidProperties;
        internal string id;

        /// <summary>The id given when it was scheduled (null before).</summary>
        public string GetNotificationID() => id;

        public class iOSSpecificProperties { public bool HasAction; public string AlertAction; }
        public class AndroidSpecificProperties { public string ContentTitle; public string TickerText; public string LargeIcon; }
    }

    public class NotificationService
    {
        public static event Action<string, string> DidFinishRegisterForRemoteNotificationEvent;
        public static event Action<CrossPlatformNotification> DidLaunchWithLocalNotificationEvent;
        public static event Action<CrossPlatformNotification> DidLaunchWithRemoteNotificationEvent;
        public static event Action<CrossPlatformNotification> DidReceiveLocalNotificationEvent;
        public static event Action<CrossPlatformNotification> DidReceiveRemoteNotificationEvent;

        private int nextId;
        public NotificationType RegisteredTypes { get; private set; }
        /// <summary>The local notifications scheduled and not yet cancelled or delivered.</summary>
        public readonly List<CrossPlatformNotification> Scheduled = new List<CrossPlatformNotification>();

        public void RegisterNotificationTypes(NotificationType types) => RegisteredTypes = types;

        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            notification.id = "local-" + ++nextId;
            Scheduled.Add(notification);
            return notification.id;
        }
        public void CancelLocalNotification(string id) => Scheduled.RemoveAll(n => n.id == id);
        public void CancelAllLocalNotification() => Scheduled.Clear();

        /// <summary>Host side: delivers (DidReceiveLocalNotificationEvent) and removes the notifications due by now.</summary>
        public void DeliverDue(DateTime now)
        {
            foreach (var n in Scheduled.FindAll(n => n.FireDate <= now))
            {
                Scheduled.Remove(n);
                DidReceiveLocalNotificationEvent?.Invoke(n);
            }
        }

        internal void Clear() { Scheduled.Clear(); RegisteredTypes = NotificationType.None; }
    }

    public class NativeUI
    {
        /// <summary>The button the next dialog answers with; null answers with the first button.</summary>
        public string NextAnswer;
        public string LastTitle { get; private set; }
        public string LastMessage { get; private set; }
        public Vector2 PopoverPoint { get; private set; }

        public void ShowAlertDialogWithSingleButton(string title, string message, string button, Action<string> onCompletion) =>
            ShowAlertDialogWithMultipleButtons(title, message, new[] { button }, onCompletion);

        public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, Action<string> onCompletion)
        {
            LastTitle = title;
            LastMessage = message;
            Debug.Log("Alert: " + title + " - " + message);
            string answer = NextAnswer ?? (buttons != null && buttons.Length > 0 ? buttons[0] : null);
            NextAnswer = null;
            onCompletion?.Invoke(answer);
        }

        public void SetPopoverPointAtLastTouchPosition() => PopoverPoint = Input.mousePosition;
    }

    public abstract class ShareView { public string Text; }
    public class SocialShareSheet : ShareView { public string URL; }
    public class FBShareComposer : ShareView { }

    public class Sharing
    {
        /// <summary>Every share view shown, in order.</summary>
        public readonly List<ShareView> Shown = new List<ShareView>();

        public void ShowView(ShareView view, Action<eShareResult> onCompletion)
        {
            Shown.Add(view);
            Debug.Log("Share: " + view?.Text);
            onCompletion?.Invoke(eShareResult.CLOSED);
        }
    }
}

public static class NPBinding
{
    public static VoxelBusters.NativePlugins.NotificationService NotificationService { get; } = new VoxelBusters.NativePlugins.NotificationService();
    public static VoxelBusters.NativePlugins.NativeUI UI { get; } = new VoxelBusters.NativePlugins.NativeUI();
    public static VoxelBusters.NativePlugins.Sharing Sharing { get; } = new VoxelBusters.NativePlugins.Sharing();

    static NPBinding()
    {
        Engine.OnReset += () => { NotificationService.Clear(); UI.NextAnswer = null; Sharing.Shown.Clear(); };
    }
}
