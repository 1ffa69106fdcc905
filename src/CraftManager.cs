using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Crafting: three wearables (and an optional scheme) in the craft slots make one new wearable.
public class CraftManager : MonoBehaviour
{
    public static CraftManager Instance { get; private set; }
    public static Scheme scheme;

    public List<CraftSlot> craftSlots;
    public List<Wearable> craftItems;
    public CraftInventoryControll craftControll;

    // The inventory's equipped slot, whose mark the craft mode hides and gives back.
    public Slot equipedSlot { get { return Inventory.Instance.equipedSlot; } }

    public void Awake()
    {
        Instance = this;
        scheme = null;
    }

    public void Start()
    {
        MenuEvents.ClearCraftSlots += () => scheme = null; // emptied slots hold no scheme
    }

    public void Craft()
    {
        Inventory inv = Inventory.Instance;
        int caseId = craftItems.Max(w => CaseOf(inv, w));
        bool unequip = craftItems.Contains(Inventory.equipedItem);
        foreach (Wearable w in craftItems)
            Remove(inv, w);

        bool improved = false;
        if (scheme != null)
        {
            improved = Random.Range(0f, 1f) < scheme.chance;
            Slot slot = inv.slots.Find(s => s.item == scheme);
            if (--scheme.count > 0)
            {
                SLManager.DeleteItem(scheme); // rewrites the count
                slot.countText.text = scheme.count.ToString();
                slot.mark.enabled = false;
            }
            else
                Remove(inv, scheme);
        }

        if (unequip)
            inv.UnequipItem();
        else
            SLManager.SetEquipedItem(Inventory.equipedItem);

        // The result is a wearable from the case of the best item given; an improved one when the scheme works.
        Case _case = inv.casePrefabs[caseId]._case;
        WearablePrefab[] pool = _case.itemPrefabs;
        if (improved)
            _case.itemPrefabs = pool.Select(p => inv.craftItemPrefabs[p.wearable.id]).ToArray();
        inv.AddItem(caseId);
        _case.itemPrefabs = pool;

        MenuEvents.OnClearCraftSlots();
        craftItems.Clear();
        MenuUIManager.Instance.footerButton.interactable = false;
        MenuEvents.OnStatsUpdate();
    }

    static void Remove(Inventory inv, Item item)
    {
        inv.RemoveSlot(inv.slots.Find(s => s.item == item));
        SLManager.DeleteItem(item);
    }

    // The zone case whose pool holds this wearable (0 if none does).
    static int CaseOf(Inventory inv, Wearable w)
    {
        return Mathf.Max(0, inv.casePrefabs.FindIndex(c => c._case.itemPrefabs.Any(p => p.wearable.id == w.id)));
    }
}
