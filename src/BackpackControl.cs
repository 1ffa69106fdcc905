/*
 * Builds and runs the backpack panel. On Start it turns the equipped wearable's abilities and the
 * saved backpack contents into BackpackItem toggles that share one ToggleGroup. Turning a toggle
 * on shows a fading tooltip and enables the use button. Using the selected entry adds it to the
 * status bar and starts its cooldown, along with every entry that shares its global cooldown key.
 * For consumables, the change is also saved through SLManager. Instance is set in Awake and
 * cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Utilities;

public class BackpackControl : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake, so a panel that wakes later replaces an earlier one.
    /// </summary>
    public static BackpackControl Instance { get; private set; }

    public BackpackItem prefabConsumable;
    public BackpackItem prefabWearable;

    public CanvasGroup tooltip;
    public Text tooltipName;
    public Text tooltipDesc;
    public ScrollRect scrollDesc;
    public Button useButton;
    public StatusBarLayout statusBar;
    public RectTransform pointer;
    public Animator animator;
    public RevivalAnimation revival;

    private ScrollRect scroll;
    private ToggleGroup group;
    /// <summary>
    /// Assigned only when a toggle turns on, so UseItem depends on a selection having been made
    /// first.
    /// </summary>
    private BackpackItem selectedItem;

    /// <summary>
    /// Every entry made by CreateBackpackItem, searched for shared cooldowns and for consumable
    /// lookups by id.
    /// </summary>
    private List<BackpackItem> items;
    /// <summary>
    /// Current tooltip fade; it is stopped before a new fade starts so two fades never fight over
    /// the alpha.
    /// </summary>
    private Coroutine coroutine;

    private void Awake()
    {
        Instance = this;
        items = new List<BackpackItem>();
    }

    private void Start()
    {
        scroll = GetComponent<ScrollRect>();
        group = scroll.content.GetComponent<ToggleGroup>();

        var w = Inventory.GetEquipedWearable();
        if (w != null && w.ability != null)
        {
            for (int i = 0; i < w.ability.Length; i++)
            {
                // Abilities with infinite duration go straight to the status bar as standing
                // effects and get no slot; the rest become usable entries tied to their ability
                // index.
                if ( float.IsInfinity(w.ability[i].duration) )
                {
                    statusBar.AddItem( w.ability[i] );
                }
                else
                    CreateBackpackItem(w, i);
            }
        }

        if (Inventory.backpack != null)
        {
            foreach (var item in Inventory.backpack)
            {
                // A consumable with id 23 is handed to the revival animation as its potion instead
                // of getting a slot.
                if (item is Consumable && item.id == 23)
                {
                    revival.potion = item as Consumable;    
                    continue;
                }
                
                CreateBackpackItem(item);
            }
        }
    }

    public void OnItemSelected(BackpackItem item)
    {
        if (item.toggle.isOn)
        {
            selectedItem = item;
            tooltipName.text = item.ability.name;
            tooltipDesc.text = item.ability.description;
            scrollDesc.verticalNormalizedPosition = 0.999f;
            pointer.position = item.transform.position;

            if(coroutine != null)
                StopCoroutine(coroutine);

            if (tooltip.alpha != 1)
            {
                coroutine = StartCoroutine( Utils.FadeIn(tooltip, 0.25f, coroutine) );
            }
        }
        else if ( !group.AnyTogglesOn() )
        {
            if (coroutine != null)
                StopCoroutine(coroutine);

            coroutine = StartCoroutine( Utils.FadeOut(tooltip, 0.25f, coroutine) );
        }

        // The button follows the toggle but stays disabled while the entry is cooling down.
        if (item.onCooldown)
            useButton.interactable = false;
        else
            useButton.interactable = item.toggle.isOn;
    }

    public void UseItem()
    {
        useButton.interactable = false;
        selectedItem.Use();
        statusBar.AddItem(selectedItem);

        // The used ability's type acts as a shared cooldown key: every entry whose globalCooldown
        // contains it restarts its cooldown. This can include the selected entry itself, which
        // just resets again.
        var gcd = selectedItem.ability.type;
        selectedItem.StartCooldown();
        if (!string.IsNullOrEmpty(gcd))
        {
            foreach (var item in items.Where(i => i.ability.globalCooldown.Contains(gcd)))
            {
                item.StartCooldown();
            }
        }

        // Removes a consumable from the save and re-saves the equipped item; the in-memory count
        // was already lowered by Use.
        if (selectedItem.item is Consumable)
        {
            SLManager.DeleteItem(selectedItem.item);
            SLManager.SetEquipedItem(Inventory.equipedItem);
        }
    }

    public void RemoveItem(BackpackItem item)
    {
        items.Remove(item);
        Destroy(item.gameObject);
    }

    public void CreateBackpackItem(Item item, int abilityIndex = -1)
    {
        BackpackItem bpitem;
        if (item is Consumable)
        {
            bpitem = Instantiate(prefabConsumable);
            bpitem.ability = (item as Consumable).ability;
            bpitem.count.text = (item as Consumable).count.ToString();
        }
        else
        {
            bpitem = Instantiate(prefabWearable);
            bpitem.ability = (item as Wearable).ability[abilityIndex];
            bpitem.abilityIndex = abilityIndex;
        }

        bpitem.item = item;
        bpitem.backpack = this;
        bpitem.icon.sprite = bpitem.ability.icon;

        items.Add(bpitem);

        var t = bpitem.transform;
        t.SetParent(scroll.content);
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;

        var toggle = bpitem.toggle;
        toggle.group = group;
        toggle.onValueChanged.AddListener(a => OnItemSelected(bpitem));
    }

    public void UpdateBackpack(Consumable con)
    {
        // Matches an existing entry by consumable id. Its count label is refreshed from the
        // consumable that entry already holds, while con itself is what gets saved.
        var item =  items.FirstOrDefault(b => b.item is Consumable && b.item.id == con.id);
        if ( item != null )
        {
            var c = item.item as Consumable;
            SLManager.SetConsumable(con);
            item.count.text = (c.count).ToString();
        }
        else
        {
            // For an unknown id, it creates a slot, adds the consumable to Inventory.backpack,
            // then saves it.
            CreateBackpackItem(con);
            Inventory.backpack.Add(con);
            SLManager.SetConsumable(con);
        }
    }

    public void OnDestroy()
    {
        Instance = null;
    }
}
