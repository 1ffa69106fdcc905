using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The host: registers the scenes, starts "Menu" and runs frames while reading one command a line from standard input.
//   click NAME | set NAME VALUE | touch NAME | hold NAME | release | key KEY | wait SECONDS | show | quit
// NAME is an active object's name, or the text of an active Text (meaning the object that holds that Text);
// "A/B" is the object B under A, and "NAME#2" the third of several.
public static class Program
{
    const int Frames = 10; // run after each command, so its effects show
    static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();

    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("Menu");
        Host.Wait(1);
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2);
            var arg = words.Length > 1 ? words[1].Trim() : "";
            if (words[0] == "" || words[0].StartsWith("//")) continue;
            if (words[0] == "quit") break;
            try { Run(words[0], arg); }
            catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message); }
        }
    }

    public static void Run(string command, string arg)
    {
        switch (command)
        {
            case "click": Click(Find(arg)); break;
            case "set":
                int space = arg.LastIndexOf(' ');
                Find(arg.Substring(0, space)).GetComponent<Slider>().value = float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture);
                break;
            case "touch": Host.TouchBegin(Host.ScreenPoint(Find(arg))); Host.Step(); Host.TouchEnd(); break;
            case "hold": Host.TouchBegin(Host.ScreenPoint(Find(arg))); break;
            case "release": Host.TouchEnd(); break;
            case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
            case "wait": Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return;
            case "show": Show(); return;
            default: Console.WriteLine("! unknown command: " + command); return;
        }
        Host.Step(Frames);
    }

    // A click: on the object when it takes clicks; else (a UI object with nothing to click, or a graphic that lets rays through)
    // the pointer reaches the nearest enabled parent that hears pointers, as the event system routes it.
    static void Click(GameObject go)
    {
        var graphic = go.GetComponent<Graphic>();
        bool takes = go.GetComponent<Selectable>() != null || go.GetComponent<IPointerClickHandler>() != null || go.GetComponent<Collider>() != null;
        if (go.transform is RectTransform && (!takes || graphic != null && !graphic.raycastTarget))
        {
            var data = new PointerEventData(Host.ScreenPoint(go));
            for (var t = go.transform.parent; t != null; t = t.parent)
            {
                bool On(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;
                var down = t.GetComponents<IPointerDownHandler>().Where(h => On((Component)h)).ToList();
                var click = t.GetComponents<IPointerClickHandler>().Where(h => On((Component)h)).ToList();
                if (down.Count + click.Count == 0) continue;
                down.ForEach(h => h.OnPointerDown(data));
                click.ForEach(h => h.OnPointerClick(data));
                return;
            }
        }
        Host.Click(go);
    }

    // Active objects in hierarchy order.
    static List<GameObject> Active()
    {
        var list = new List<GameObject>();
        void Add(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Add(t.GetChild(i));
        }
        foreach (var g in Host.SceneObjects.Where(g => g.transform.parent == null).ToList()) Add(g.transform);
        return list;
    }

    public static GameObject Find(string spec)
    {
        int index = 0, hash = spec.LastIndexOf('#');
        if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out index)) spec = spec.Substring(0, hash);
        var parts = spec.Split('/');
        var active = Active();
        var found = active.Where(g => g.name == parts[0]).ToList();
        if (found.Count == 0)
            found = active.Where(g => g.GetComponent<Text>() is Text t && t.text == parts[0]).Select(g => g.transform.parent.gameObject).ToList();
        foreach (var part in parts.Skip(1))
            found = found.SelectMany(g => active.Where(d => d.name == part && d.transform.IsChildOf(g.transform) && d != g)).ToList();
        if (index >= found.Count) throw new ArgumentException("no active object " + spec + (index > 0 ? "#" + index : ""));
        return found[index];
    }

    // Prints the active non-empty texts (and images showing a named sprite, as [name]) as parent/name: text,
    // marking with * the ones new or changed since the last show.
    static void Show()
    {
        var now = new Dictionary<Component, string>();
        foreach (var g in Active())
        {
            foreach (var t in g.GetComponents<Text>()) if (t.enabled && !string.IsNullOrEmpty(t.text)) now[t] = t.text.Replace("\n", "\\n");
            foreach (var i in g.GetComponents<Image>()) if (i.enabled && i.sprite != null && i.sprite.name != "") now[i] = "[" + i.sprite.name + "]";
        }
        foreach (var (c, text) in now)
        {
            bool changed = !shown.TryGetValue(c, out var old) || old != text;
            var parent = c.transform.parent;
            Console.WriteLine((changed ? "* " : "  ") + (parent != null ? parent.name + "/" : "") + c.name + ": " + text);
        }
        shown.Clear();
        foreach (var (c, text) in now) shown[c] = text;
    }
}
