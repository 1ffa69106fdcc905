// Stands in for the Android local-notification plugin: records and prints each request instead of scheduling it.
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
    public class Request
    {
        public int id;
        public long delay, timeout;   // seconds
        public string title, message, bigIcon;
        public Color32 bgColor;
        public bool sound, vibrate, lights;
    }

    public static readonly List<Request> Sent = new List<Request>();

    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        Sent.Add(new Request { id = id, delay = delay, timeout = timeout, title = title, message = message, bgColor = bgColor, sound = sound, vibrate = vibrate, lights = lights, bigIcon = bigIcon });
        Host.Log.WriteLine("[Notification] #" + id + " every " + timeout + " s from " + delay + " s: " + title + " - " + message);
    }
}
