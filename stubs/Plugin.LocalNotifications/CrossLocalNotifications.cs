// Stand-in for the Plugin.LocalNotifications package: schedules notifications, one per id, and the
// device prints each as it is scheduled.
using System;
using System.Collections.Generic;

namespace Plugin.LocalNotifications
{
    public static class CrossLocalNotifications
    {
        public static LocalNotifications Current { get; } = new LocalNotifications();
    }

    public class LocalNotifications
    {
        readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            // A later notification with the same id replaces the earlier one.
            scheduled[id] = notifyTime.ToString("yyyy-MM-dd HH:mm") + " " + title + ": " + body;
            Console.WriteLine("notification: " + id + " " + scheduled[id]);
        }
    }
}
