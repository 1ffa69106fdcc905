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

    public void Craft()
    {
        if (craftItems.Count < 3)
            return;

        Inventory inv = Inventory.Instance;
        int caseId = 0;
        bool unequip = false;

        foreach (Wearable w in craftItems)
        {
            caseId = Mathf.Max(caseId, CaseOf(inv, w));
            unequip |= w == Inventory.equipedItem;
            Remove(inv, w);
            if (w.Id == SLManager.GetEquipedOutfitItemId() && !inv.slots.Any(s => s.item is Wearable && ((Wearable)s.item).Id == w.Id))
            {
                SLManager.SetEquipedOutfitItem(-1);
                inv.TakeOffOutfit();
            }
        }

        bool improved = false;
        if (scheme != null)
        {
            improved = Random.Range(0f, 1f) < scheme.chance;
            scheme.count--;
            Slot slot = inv.slots.Find(s => s.item == scheme);
            if (scheme.count > 0)
            {
                SLManager.DeleteItem(scheme); // rewrites the count
                slot.countText.text = scheme.count.ToString();
                slot.mark.enabled = false;
            }
            else
                Remove(inv, scheme);
            scheme = null;
        }

        if (unequip)
            inv.UnequipItem();
        else
            SLManager.SetEquipedItem(Inventory.equipedItem);

        // The result is a wearable from the case of the best item given; an improved one when the scheme works.
        Case _case = inv.casePrefabs[caseId]._case;
        WearablePrefab[] pool = _case.itemPrefabs;
        if (improved)
            _case.itemPrefabs = pool.Select(p => p.wearable.id < inv.craftItemPrefabs.Count ? inv.craftItemPrefabs[p.wearable.id] : p).ToArray();
        inv.AddItem(caseId);
        _case.itemPrefabs = pool;

        MenuEvents.OnClearCraftSlots();
        craftItems.Clear();
        DragHandler.lastItem = null;
        craftControll.selectedSlot = null;
        MenuUIManager.Instance.footerButton.interactable = false;
        MenuEvents.OnStatsUpdate();

        MenuUIManager.pause = true;
        MessageBox.Show(inv.slots[inv.slots.Count - 1].item, () => MenuUIManager.pause = false);
    }

    static void Remove(Inventory inv, Item item)
    {
        Slot slot = inv.slots.Find(s => s.item == item);
        if (slot != null)
            inv.RemoveSlot(slot);
        SLManager.DeleteItem(item);
    }

    // The zone case whose pool holds this wearable (0 if none does).
    static int CaseOf(Inventory inv, Wearable w)
    {
        int i = inv.casePrefabs.FindIndex(c => !c.premium && c._case.itemPrefabs.Any(p => p.wearable.id == w.id));
        return i < 0 ? 0 : i;
    }
}
