/*
 * Plain data holder for one Android notification: id, delay, text fields, sound, vibration and
 * light flags that default to on, and icon settings.
 */
using System;
using UnityEngine;

#pragma warning disable 1591

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }
}

#pragma warning restore 1591
