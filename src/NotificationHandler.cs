using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;

public class NotificationHandler : MonoBehaviour
{
    public LocalizedItem title;
    public LocalizedItem message;
    
    // Checking API version for Notifications 
    private bool CheckApiLevel()
    {
        string info = SystemInfo.operatingSystem;
        // The API level is read as the text after "API-" in the OS string, up to the first space
        // (the build follows it); if that is not a whole integer, the check returns false.
        int index = info.IndexOf("API-");
        int startIndex = index + 4;
        string apiString = info.Substring(startIndex, info.Length - startIndex).Split(' ')[0];

        int apiLevel;
        if (Int32.TryParse(apiString, out apiLevel))
        {
            // Below level 15, both cancelling and scheduling are skipped.
            if (apiLevel < 15)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    // Called when focus to game
    void OnApplicationFocus(bool hasFocus)
    {
        // Pending reminders are cleared on every focus change, whether focus was gained or lost.
        if (!CheckApiLevel())
        {
            return;
        }

        NotificationManager.CancelAll();
    }

    // Called when the game is paused or resumed (send notification to user)
    void OnApplicationPause(bool paused)
    {
        if (!CheckApiLevel())
        {
            return;
        }

        if (paused)
        {
            // Each pause schedules one reminder 48 hours out, with a random Id in [0,
            // Int32.MaxValue); coming back cancels it through OnApplicationFocus.
            TimeSpan delay = TimeSpan.FromHours(48);
            var notificationParams = new NotificationParams
            {
                Id = UnityEngine.Random.Range(0, Int32.MaxValue),
                Delay = delay,
                Title = title.text,
                Message = message.text,
                Ticker = "Ticker",
                Sound = true,
                Vibrate = true,
                Light = true,
                SmallIcon = NotificationIcon.Heart,
                SmallIconColor = new Color(0, 0.5f, 0),
                LargeIcon = "app_icon"
            };
            NotificationManager.SendCustom(notificationParams);
        }
    }
}
