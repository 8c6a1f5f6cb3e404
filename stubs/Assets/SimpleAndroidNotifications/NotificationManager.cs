// Stand-in for the Simple Android Notifications plug-in's NotificationManager (no device): the
// notifications scheduled are recorded. The parameters class lives in the game (NotificationParams),
// so they are kept as objects here.
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        /// <summary>Host side: the NotificationParams scheduled and not cancelled, in order.</summary>
        public static List<object> Scheduled { get; private set; } = new List<object>();

        public static void SendCustom(object notificationParams)
        {
            Scheduled.Add(notificationParams);
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }
}
