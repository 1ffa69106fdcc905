using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The host: registers the scenes, starts "Menu" and runs frames while reading one command a line from standard input.
//   click NAME | set NAME VALUE | drag NAME TARGET | touch NAME | hold NAME | move DX DY | release | key KEY | wait SECONDS | show | quit
// NAME is an active object's name, or the text of an active Text (meaning the object that holds that Text);
// "A/B" is the object B under A, and "NAME#2" the third of several.
public static class Program
{
    const int Frames = 10; // run after each command, so its effects show
    static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();

    public static void Main(string[] args)
    {
        LevelScene.GeneratorMode = args.Contains("generator");
        LevelScene.GeneratorLoad = args.Contains("load");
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
            case "drag": int to = arg.LastIndexOf(' '); Drag(Find(arg.Substring(0, to)), Find(arg.Substring(to + 1))); break;
            case "touch": int finger = FreeFinger(); Host.TouchBegin(Host.ScreenPoint(Find(arg)), finger); Host.Step(); Host.TouchEnd(finger); break;
            case "hold": Host.TouchBegin(Host.ScreenPoint(Find(arg)), FreeFinger()); break; // each hold is one more finger
            case "move": // the last finger down slides by DX DY screen pixels
                var last = Input.GetTouch(Input.touchCount - 1);
                var by = arg.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                Host.TouchMove(last.position + new Vector2(by[0], by[1]), last.fingerId);
                break;
            case "release": for (int i = 0; i < Input.touchCount; i++) Host.TouchEnd(Input.GetTouch(i).fingerId); break;
            case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
            case "wait": Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return;
            case "show": Show(); return;
            default: Console.WriteLine("! unknown command: " + command); return;
        }
        Host.Step(Frames);
    }

    static int FreeFinger()
    {
        int f = 0;
        while (Enumerable.Range(0, Input.touchCount).Any(i => Input.GetTouch(i).fingerId == f)) f++;
        return f;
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

    // A drag (UI): the pointer goes down on the object, or on the nearest parent that hears drags when its graphic lets rays through,
    // moves to the target, drops there (the target or its nearest parent that hears drops) and ends the drag.
    static void Drag(GameObject go, GameObject target)
    {
        bool On(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;
        List<T> Hearers<T>(Transform t) => t.GetComponents<T>().Where(h => On((Component)(object)h)).ToList();
        var source = go.transform;
        while (source != null && (Hearers<IDragHandler>(source).Count == 0 || source.GetComponent<Graphic>() is Graphic g && !g.raycastTarget)) source = source.parent;
        var drop = target.transform;
        while (drop != null && Hearers<IDropHandler>(drop).Count == 0) drop = drop.parent;
        if (source == null) return;
        PointerEventData start = new PointerEventData(Host.ScreenPoint(go)), end = new PointerEventData(Host.ScreenPoint(target));
        Hearers<IPointerDownHandler>(source).ForEach(h => h.OnPointerDown(start));
        Hearers<IBeginDragHandler>(source).ForEach(h => h.OnBeginDrag(start));
        Hearers<IDragHandler>(source).ForEach(h => h.OnDrag(end));
        if (drop != null) Hearers<IDropHandler>(drop).ForEach(h => h.OnDrop(end));
        Hearers<IEndDragHandler>(source).ForEach(h => h.OnEndDrag(end));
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
