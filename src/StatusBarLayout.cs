/*
 * Lays out ability icons in a horizontal status bar. Items come from a backpack item or directly
 * from an ability, and each is placed at the next slot. Existing items whose sameTypes list the
 * new ability's type are destroyed. Each item's id equals its index in the list; a destroyed item
 * raises a removal event, later ids shift down, and a coroutine slides the following items left
 * into their new slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StatusBarLayout : MonoBehaviour {

    public StatusBarItem itemPrefab;

    /// <summary>
    /// Kept in slot order, and an item's index here is also its id.
    /// </summary>
    private List<StatusBarItem> items;

    public static StatusBarLayout Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Hides the inherited transform with this object's RectTransform.
    /// </summary>
    private RectTransform transform;

    /// <summary>
    /// Slot width, set in Start to 7% of screen height.
    /// </summary>
    private float width;

    /// <summary>
    /// The running slide, if any, and the first index it moves.
    /// </summary>
    private Coroutine dock;
    private int dockId;

    private void Awake()
    {
        Instance = this;
        items = new List<StatusBarItem>();
        transform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        width = Screen.height * 0.07f;
        GameEvents.StatusBarRemoveItem += OnRemoveItem;
    }

    public StatusBarItem AddItem(BackpackItem _item)
    {
        StatusBarItem sbItem = CreateItem();

        // Destroy takes effect at the end of the frame, so same-type items are still counted here.
        // Their later removal events shift this id down along with the rest.
        sbItem.id = items.Count;
        // Any non-consumable item is treated as a Wearable, and its ability is picked by the
        // item's ability index.
        if (_item.item is Consumable)
        {
            Consumable c = _item.item as Consumable;
            sbItem.icon.sprite = c.ability.icon;
            sbItem.ability = c.ability;
        }
        else
        {
            Wearable w = _item.item as Wearable;
            sbItem.icon.sprite = w.ability[_item.abilityIndex].icon;
            sbItem.ability = w.ability[_item.abilityIndex];
        }
        RemoveSameItems(sbItem);
        items.Add(sbItem);

        return sbItem;
    }

    public StatusBarItem AddItem(Ability ability)
    {
        StatusBarItem sbItem = CreateItem();

        sbItem.id = items.Count;
        sbItem.ability = ability;
        sbItem.icon.sprite = ability.icon;
        RemoveSameItems(sbItem);
        items.Add(sbItem);

        return sbItem;
    }

    private StatusBarItem CreateItem()
    {
        StatusBarItem sbItem = Instantiate(itemPrefab);
        RectTransform r = sbItem.rect;

        r.SetParent(transform);
        r.localScale = Vector3.one;
        r.offsetMin = Vector2.zero;
        r.offsetMax = Vector2.zero;
        // Slots sit width + 5 apart after a 5 margin: with width 70, slot 2 starts at 140 + 10 + 5
        // = 155.
        r.localPosition = new Vector3(items.Count * width + 5 * items.Count + 5, 0);

        return sbItem;
    }

    private void RemoveSameItems(StatusBarItem item)
    {
        // Items with no type never replace others.
        string type = item.ability.type;
        if (string.IsNullOrEmpty(type)) return;
        // The match is made on the existing items' sameTypes lists, not on their own type.
        IEnumerable<StatusBarItem> sameItems = items.Where(_i => _i.ability.sameTypes.Contains(type));
        foreach (StatusBarItem i in sameItems) Destroy(i.gameObject);
    }

    private void OnRemoveItem(int id)
    {
        // id is the index the item held. Later items move one place down so ids keep matching
        // indices.
        items.RemoveAt(id);
        for (int i = id; i < items.Count; i++)
            items[i].id--;
        if (id < items.Count)
        {
            // A slide already running is stopped and restarted from the current positions, from the
            // first item either slide moves.
            if(dock != null)
            {
                StopCoroutine(dock);
                id = Mathf.Min(id, dockId);
            }
            dock = StartCoroutine(Dock(dockId = id));
        }
    }

    private IEnumerator Dock(int id)
    {
        float t = 0;
        // Start positions are captured once, and targets use the same slot formula as CreateItem.
        Vector3[] from = items.Select(i => i.rect.localPosition).ToArray();
        Vector3[] to = new Vector3[items.Count];

        for (int i = 0; i < items.Count; i++)
        {
            to[i] = new Vector3(i * width + 5 * i + 5, 0);
        }

        while(true)
        {
            // t rises at 3 per second, so the slide takes about a third of a second; SmoothStep
            // eases both ends.
            t += Time.deltaTime * 3;

            // Items before id are already in place and are not moved; items added since the start
            // were placed at their slots, and items removed at the end need no move.
            for (int i = id; i < items.Count && i < to.Length; i++)
            {
                items[i].rect.localPosition = new Vector3(Mathf.SmoothStep(from[i].x, to[i].x, t), 0);
            }

            if (t > 1) break;

            yield return new WaitForEndOfFrame();
        }

        // Cleared so the next removal starts a fresh slide instead of merging with a finished one.
        dock = null;
    }

    public void OnDestroy()
    {
        GameEvents.StatusBarRemoveItem -= OnRemoveItem;
        Instance = null;
    }
}
