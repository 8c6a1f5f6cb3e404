/*
 * Cancels every scheduled notification and schedules them afresh. First come
 * notificationsToScheduleInAdvance free-pen notifications, each delayed until FreePens' next
 * notification time for its index. Then come two reminders, RemoteSync's hour counts from now.
 */
using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

/// <summary>
/// Schedules the device notifications: the coming free pens and two come-back reminders.
/// </summary>
public static class LocalNotificationsManager
{
    public static void RegisterForLocalNotifications()
    {
        // Replaces whatever an earlier registration scheduled.
        NotificationManager.CancelAll();

        // The ids run on from 1. For example, 3 free-pen notifications take ids 1 to 3, and the
        // reminders take 4 and 5.
        int id = 1;
        string freePenMessage = LocManager.instance.Get(FreePens.Inst.notificationLocId);
        for (int i = 0; i < FreePens.Inst.notificationsToScheduleInAdvance; i++)
        {
            Schedule(id++, FreePens.Inst.GetNextNotificationTime(i) - DateTime.Now, freePenMessage);
        }

        string reminderMessage = LocManager.instance.GetLater("Your pencils miss you! Come back and draw.");
        Schedule(id++, TimeSpan.FromHours(RemoteSync.LocalNotificationHrs1), reminderMessage);
        Schedule(id, TimeSpan.FromHours(RemoteSync.LocalNotificationHrs2), reminderMessage);
    }

    private static void Schedule(int id, TimeSpan delay, string message)
    {
        NotificationManager.SendCustom(new NotificationParams
        {
            Id = id,
            Delay = delay,
            Title = Application.productName,
            Message = message,
            Ticker = message,
        });
    }
}
