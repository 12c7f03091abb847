// Stand-in for the Simple Android Notifications plug-in: the notification manager.
using System;
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Scheduling only records the parameters and prints them; no Android notification is posted,
    /// unlike the plug-in.
    /// </summary>
    public static class NotificationManager
    {
        // Host-visible: the notifications scheduled and not cancelled (the game's NotificationParams).
        public static readonly List<object> Scheduled = new List<object>();

        public static void SendCustom(object notificationParams)
        {
            Scheduled.Add(notificationParams);
            Console.WriteLine("Notification scheduled: id " + Field(notificationParams, "Id") + ", in " + Field(notificationParams, "Delay")
                + ", \"" + Field(notificationParams, "Title") + "\": \"" + Field(notificationParams, "Message") + "\"");
        }

        public static void CancelAll()
        {
            Console.WriteLine("Notifications cancelled: " + Scheduled.Count);
            Scheduled.Clear();
        }

        static object Field(object obj, string name)
        {
            var field = obj.GetType().GetField(name);
            return field != null ? field.GetValue(obj) : null;
        }

        internal static void ResetState()
        {
            Scheduled.Clear();
        }
    }
}
