// Stands in for the Android local-notification plugin: prints each request instead of scheduling it.
using UnityEngine;

public class LocalNotification
{
    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        Host.Log.WriteLine("[Notification] #" + id + " every " + timeout + " s from " + delay + " s: " + title + " - " + message);
    }
}
