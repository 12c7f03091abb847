/*
 * Holds the settings for one scheduled Android notification as plain public fields; sound,
 * vibration and light default to on, and NotificationIcon lists the small-icon choices.
 */
using System;
using UnityEngine;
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
    public enum NotificationIcon
    {
        Bell, Clock, Event, Heart, Message, Star
    }
}
