using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a fresh start of the game: a new save in a temporary folder, the game's statics as at launch,
// a fixed Random seed, the scenes registered as example/ registers them.
public abstract class GameTest : IDisposable
{
    static readonly string Root = FindRoot();
    static readonly Dictionary<FieldInfo, object> launch = Snapshot();
    protected readonly string dir = Directory.CreateTempSubdirectory("game-test-").FullName;

    protected GameTest()
    {
        Host.ResourcesRoot = Path.Combine(Root, "Assets", "Resources");
        Host.Log = TextWriter.Null;
        Host.RethrowExceptions = true;
        PlayerPrefs.Path = Path.Combine(dir, "PlayerPrefs.txt");
        Services.SignInService.StorePath = Path.Combine(dir, "CloudSave.dat");
        Services.SignInService.SignOut();
        Relaunch();
        UnityEngine.Random.InitState(1);
        Scenes.Register();
    }

    // The app quits (the prefs are saved) and starts again: a new world, the game's statics as at launch.
    protected static void Relaunch()
    {
        Host.Reset();
        foreach (var (f, v) in launch) f.SetValue(null, v is IList list && !(v is Array) ? Copy(list) : v is Array a ? a.Clone() : v);
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(dir, true);
    }

    static string FindRoot()
    {
        var d = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(d, "Game.sln"))) d = Path.GetDirectoryName(d);
        return d;
    }

    // The game's static fields as a launch leaves them (collections by their contents).
    static Dictionary<FieldInfo, object> Snapshot()
    {
        var all = new Dictionary<FieldInfo, object>();
        foreach (var t in typeof(SLManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) { var v = f.GetValue(null); all[f] = v is IList l && !(v is Array) ? Copy(l) : v; }
        return all;
    }

    static IList Copy(IList list)
    {
        var copy = (IList)Activator.CreateInstance(list.GetType());
        foreach (var o in list) copy.Add(o);
        return copy;
    }

    // The player's view: the example's own commands (click NAME, set NAME VALUE, touch NAME, ...).
    protected static void Do(string command, string arg = "") => Program.Run(command, arg);
    protected static GameObject Find(string name) => Program.Find(name);
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    // The handlers on the game's static events whose object has been destroyed.
    protected static string[] DeadHandlers => typeof(SLManager).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
        .SelectMany(f => ((Delegate)f.GetValue(null))?.GetInvocationList() ?? new Delegate[0])
        .Where(d => d.Target is UnityEngine.Object o && o == null).Select(d => d.Method.DeclaringType.Name + "." + d.Method.Name).ToArray();
    // The items as the save holds them.
    protected static string[] SavedItems => Enumerable.Range(0, PlayerPrefs.GetInt(SLManager.ITEM_COUNT)).Select(i => PlayerPrefs.GetString("ITEM_" + i)).ToArray();

    protected static void StartMenu()
    {
        Host.LoadScene("Menu");
        Host.Wait(1);
    }
}
