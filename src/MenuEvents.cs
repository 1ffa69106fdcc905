/*
 * Static event hub for the menus: lockpick breaks, case opening, craft slots, currency and
 * settings changes are announced here, so listeners need no references to the senders. Each On
 * method raises its event only when the event has subscribers. Awake clears all fifteen events, so
 * handlers belonging to objects from an earlier scene are dropped.
 */
using UnityEngine;

public class MenuEvents : MonoBehaviour
{
    public static event System.Action PicklockBroke;
    public static event System.Action CaseStartOpening;
    public static event System.Action<bool> CaseEndOpening;
    public static event System.Action MenuBack;
    public static event System.Action StatsUpdate;
    /// <summary>
    /// MenuSelection subscribes to this event and flips its enabled flag each time it is raised.
    /// </summary>
    public static event System.Action HighlightChange;
    /// <summary>
    /// This is a separate event from GameEvents.QualityChange; raising one does not reach the
    /// other's subscribers.
    /// </summary>
    public static event System.Action<bool> QualityChange;
    /// <summary>
    /// MenuSelection raises this with the clicked object's tag.
    /// </summary>
    public static event System.Action<string> MenuSelected;
    public static event System.Action<Slot> SlotSelected;
    public static event System.Action<Slot> ItemRemoved;
    public static event System.Action ClearCraftSlots;
    public static event System.Action UpdateCraftSlots;
    public static event System.Action<int> AddCash;
    public static event System.Action<int> AddPicklocks;
    public static event System.Action<int[]> FontSizeChange;

    /// <summary>
    /// Subscriptions made before this Awake runs are lost, so listeners must register afterwards.
    /// </summary>
    void Awake()
    {
        PicklockBroke = null;
        MenuSelected = null;
        MenuBack = null;
        HighlightChange = null;
        SlotSelected = null;
        ItemRemoved = null;
        CaseStartOpening = null;
        CaseEndOpening = null;
        QualityChange = null;
        StatsUpdate = null;
        AddCash = null;
        AddPicklocks = null;
        FontSizeChange = null;
        ClearCraftSlots = null;
        UpdateCraftSlots = null;
    }

    public static void OnPicklockBroke()
    {
        // Handlers run synchronously in subscription order; an exception in one of them skips the
        // rest.
        if (PicklockBroke != null)
            PicklockBroke();
    }
    public static void OnMenuSelected(string s)
    {
        if (MenuSelected != null)
            MenuSelected(s);
    }
    public static void OnMenuBack()
    {
        if (MenuBack != null)
            MenuBack();
    }
    public static void OnHighlightChange()
    {
        if (HighlightChange != null)
            HighlightChange();
    }
    public static void OnSlotSelected(Slot slot)
    {
        if (SlotSelected != null)
            SlotSelected(slot);
    }
    public static void OnClearCraftSlots()
    {
        if (ClearCraftSlots != null)
            ClearCraftSlots();
    }
    public static void OnUpdateCraftSlots()
    {
        if (UpdateCraftSlots != null)
            UpdateCraftSlots();
    }
    public static void OnItemRemoved(Slot slot)
    {
        if (ItemRemoved != null)
            ItemRemoved(slot);
    }
    public static void OnCaseStartOpening()
    {
        if (CaseStartOpening != null)
            CaseStartOpening();
    }
    public static void OnCaseEndOpening(bool success)
    {
        if (CaseEndOpening != null)
            CaseEndOpening(success);
    }
    public static void OnQualityChange(bool isOn)
    {
        if (QualityChange != null)
            QualityChange(isOn);
    }
    public static void OnStatsUpdate()
    {
        if (StatsUpdate != null)
            StatsUpdate();
    }
    public static void OnAddCash(int count)
    {
        if (AddCash != null)
            AddCash(count);
    }
    public static void OnAddPicklocks(int count)
    {
        if (AddPicklocks != null)
            AddPicklocks(count);
    }
    public static void OnFontSizeChange(int[] size)
    {
        // All handlers share one array instance, so a change made by one handler is seen by the
        // next.
        if (FontSizeChange != null)
            FontSizeChange(size);
    }
}
