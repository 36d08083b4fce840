// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications.NotificationManager): keeps the
// scheduled local notifications (one per id) instead of handing them to the device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        static readonly Dictionary<int, ScheduledNotification> scheduled = new Dictionary<int, ScheduledNotification>();

        // Schedules a notification delay from now, replacing any with the same id; returns the id.
        public static int Send(int id, TimeSpan delay, string title, string message, Color smallIconColor)
        {
            scheduled[id] = new ScheduledNotification(delay, title, message, smallIconColor);
            return id;
        }

        public static void Cancel(int id)
        {
            scheduled.Remove(id);
        }

        // Host-side (tests): what is scheduled, by id.
        public static IReadOnlyDictionary<int, ScheduledNotification> Scheduled
        {
            get { return scheduled; }
        }

        // Host-side (tests): cancels every scheduled notification.
        public static void CancelAll()
        {
            scheduled.Clear();
        }
    }

    // Host-side (tests): one scheduled notification.
    public sealed class ScheduledNotification
    {
        public readonly TimeSpan delay;
        public readonly string title;
        public readonly string message;
        public readonly Color smallIconColor;

        internal ScheduledNotification(TimeSpan delay, string title, string message, Color color)
        {
            this.delay = delay;
            this.title = title;
            this.message = message;
            smallIconColor = color;
        }
    }
}
