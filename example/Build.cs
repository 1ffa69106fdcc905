/*
 * Creates plain game objects and uGUI controls for the scene builders. Obj makes a bare object, UI
 * makes one with a RectTransform, and Text, Image, Button, Toggle and Slider each call UI and then
 * add their control. Button and Toggle also get an Image as their target graphic. UIPrefab adds a
 * RectTransform to an object from Host.Prefab, and ShopButtonPrefab builds a shop row on it. Set
 * writes a field by reflection, whether it is public or not.
 */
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
        // With worldPositionStays false, the local position, rotation and scale stay as they were
        // made and are not recomputed against the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    public static GameObject UI(string name, Transform parent, string tag = null)
    {
        var go = new GameObject(name);
        // The RectTransform replaces the object's plain Transform, and it is added before
        // parenting so the object joins its parent as a UI element.
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "", bool lang = false)
    {
        // When lang is true, the object gets the "Lang" tag; the scene passes true for texts whose
        // content starts with "#", such as "#Options".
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
        // Sets the starting state without firing onValueChanged.
        t.SetIsOnWithoutNotify(isOn);
        // With a null group, the toggle stays free-standing.
        if (group != null) t.group = group;
        return t;
    }

    public static Slider Slider(string name, Transform parent, float max = 1)
    {
        var s = UI(name, parent).AddComponent<Slider>();
        // The default maximum is 1. ShopButtonPrefab passes 0, so its count slider has no range
        // until something raises maxValue.
        s.maxValue = max;
        return s;
    }

    /// <summary>
    /// Unlike the UI helpers, this makes a non-UI object and returns the added component rather
    /// than the object.
    /// </summary>
    public static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();

    // Sets a private [SerializeField] field, as the editor does.
    public static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

    public static GameObject UIPrefab(string name)
    {
        // The RectTransform lets the prefab row sit inside a layout group, together with the
        // LayoutElement added next.
        var g = Host.Prefab(name);
        g.AddComponent<RectTransform>();
        return g;
    }

    // A shop row: icon, name, price and either a count slider (consumables, cases, schemes) or a buy toggle (wearables, outfits).
    public static T ShopButtonPrefab<T>() where T : ShopButton
    {
        var g = UIPrefab(typeof(T).Name);
        g.AddComponent<LayoutElement>();
        var b = g.AddComponent<T>();
        b.icon = Image("Icon", g.transform);
        b.nameText = Text("Name", g.transform);
        b.priceText = Text("Price", g.transform);
        // The row's subclass picks the extra control; any other ShopButton type gets only the
        // icon, name and price.
        if (b is ShopButtonConsumable c)
        {
            // With whole numbers, the slider value is an integer count, shown in countText, which
            // starts at "0".
            c.slider = Slider("CountSlider", g.transform, 0);
            c.slider.wholeNumbers = true;
            c.countText = Text("CountText", g.transform, "0");
            // The persistent listener calls the row's OnValueChanged method by name on each slider
            // change; the toggle below is wired the same way.
            c.slider.onValueChanged.AddPersistentListener(c, "OnValueChanged");
        }
        else if (b is ShopButtonWearable w)
        {
            w.toggle = Toggle("BuyToggle", g.transform);
            w.toggle.onValueChanged.AddPersistentListener(w, "OnValueChanged");
        }
        return b;
    }
}
