// Stands in for the sign-in / achievements / cloud-save service and the rewarded-video ad service: a local player, a local file, an always-available video.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Services
{
    public static class SignInService
    {
        // Lines: "achievement <id>" and "save <base64>".
        public static string StorePath = "CloudSave.dat";
        public const string PlayerName = "Local Player";
        public static bool IsSignedIn { get; private set; }

        static void Print(string s) => Host.Log.WriteLine("[SignIn] " + s);

        static List<string> ReadLines() => File.Exists(StorePath) ? new List<string>(File.ReadAllLines(StorePath)) : new List<string>();

        static void WriteLines(List<string> lines)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(StorePath));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(StorePath, lines);
        }

        public static void SignIn(Action<bool> done)
        {
            IsSignedIn = true;
            Print("signed in as " + PlayerName);
            Host.NextFrame(() => done?.Invoke(true));
        }

        public static void SignOut()
        {
            if (IsSignedIn) Print("signed out");
            IsSignedIn = false;
        }

        public static void UnlockAchievement(string id)
        {
            if (!IsSignedIn) Print("achievement " + id + " not unlocked: not signed in");
            else if (IsUnlocked(id)) Print("achievement " + id + " already unlocked");
            else
            {
                var lines = ReadLines();
                lines.Add("achievement " + id);
                WriteLines(lines);
                Print("achievement unlocked: " + id);
            }
        }

        public static bool IsUnlocked(string id) => ReadLines().Contains("achievement " + id);

        public static void ShowAchievements()
        {
            var ids = new List<string>();
            foreach (string l in ReadLines()) if (l.StartsWith("achievement ")) ids.Add(l.Substring(12));
            Print(IsSignedIn ? "achievements (" + ids.Count + "): " + string.Join(", ", ids) : "achievements not shown: not signed in");
        }

        public static void ReadCloudSave(Action<bool, byte[]> done)
        {
            byte[] data = null;
            if (IsSignedIn)
                foreach (string l in ReadLines()) if (l.StartsWith("save ")) data = Convert.FromBase64String(l.Substring(5));
            Print(!IsSignedIn ? "cloud save not read: not signed in" : data == null ? "no cloud save found" : "cloud save read: " + data.Length + " bytes");
            Host.NextFrame(() => done?.Invoke(data != null, data));
        }

        public static void WriteCloudSave(byte[] data)
        {
            bool ok = IsSignedIn && data != null;
            if (ok)
            {
                var lines = ReadLines();
                lines.RemoveAll(l => l.StartsWith("save "));
                lines.Add("save " + Convert.ToBase64String(data));
                WriteLines(lines);
            }
            Print(ok ? "cloud save written: " + data.Length + " bytes" : "cloud save not written" + (IsSignedIn ? "" : ": not signed in"));
        }
    }

    public static class RewardedVideoService
    {
        public static bool IsReady { get; private set; }

        static void Print(string s) => Host.Log.WriteLine("[RewardedVideo] " + s);

        public static void Load(Action loaded)
        {
            Print("loading a video");
            Host.NextFrame(() =>
            {
                IsReady = true;
                Print("video ready");
                loaded?.Invoke();
            });
        }

        public static void Show(Action rewarded)
        {
            if (!IsReady) { Print("no video ready"); return; }
            IsReady = false;
            Print("video played to the end; reward granted");
            Host.NextFrame(() => rewarded?.Invoke());
        }
    }
}
