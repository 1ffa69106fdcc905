using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Small factory helpers for the scene builders: plain objects and UI controls with blank art.
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    public static GameObject UI(string name, Transform parent, string tag = null)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "", bool lang = false)
    {
        var t = UI(name, parent, lang ? "Lang" : null).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent) => UI(name, parent).AddComponent<Image>();

    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        var go = UI(name, parent);
        var b = go.AddComponent<Button>();
        b.targetGraphic = go.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Toggle Toggle(string name, Transform parent, ToggleGroup group = null, bool isOn = false)
    {
        var go = UI(name, parent);
        var t = go.AddComponent<Toggle>();
        t.targetGraphic = go.AddComponent<Image>();
        t.SetIsOnWithoutNotify(isOn);
        if (group != null) t.group = group;
        return t;
    }

    public static Slider Slider(string name, Transform parent, float max = 1)
    {
        var s = UI(name, parent).AddComponent<Slider>();
        s.maxValue = max;
        return s;
    }

    public static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();

    // A listener as the editor saves it (see PersistentCall): control's event calls target.method.
    public static PersistentCall Call(Component control, Component target, string method, bool onClick = false)
    {
        var c = control.gameObject.AddComponent<PersistentCall>();
        c.control = control; c.target = target; c.method = method; c.onClick = onClick;
        return c;
    }

    // Sets a private [SerializeField] field, as the editor does.
    public static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
}

// A persistent call as the editor stores it on a scene or prefab control: made when the object wakes, so a copy made by Instantiate
// calls its own copy of the target. With onClick it is heard on the click itself, so code that clears the runtime listeners keeps it.
public class PersistentCall : MonoBehaviour, IPointerClickHandler
{
    public Component control, target;
    public string method;
    public bool onClick;

    void Awake()
    {
        if (onClick) return;
        if (control is Button b) b.onClick.AddListener(() => Fire(null));
        else if (control is Toggle t) t.onValueChanged.AddListener(v => Fire(v));
        else if (control is Slider s) s.onValueChanged.AddListener(v => Fire(v));
    }

    public void OnPointerClick(PointerEventData e) { if (onClick) Fire(null); }

    void Fire(object arg)
    {
        MethodInfo m = null;
        foreach (var c in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if (c.Name == method && (m == null || c.GetParameters().Length == (arg == null ? 0 : 1))) m = c;
        m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
    }
}
