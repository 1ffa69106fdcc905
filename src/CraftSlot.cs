/*
 * Holds one item placed for crafting: a wearable in a craft slot, or a scheme in the scheme slot.
 * It keeps CraftManager's list, the inventory marks and the footer button in step with that item.
 * Items arrive through OnDrop or the Add methods and leave when dragged out or double-clicked,
 * both through OnEndDrag. Each slot listens to MenuEvents: a clear event empties it, and the
 * update event raised when a wearable is added may empty it too.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class CraftSlot : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler, IDropHandler, IBeginDragHandler
{
    private Image icon, background;
    public Item item;
    public RectTransform rect;
    private Image image;
    public bool schemeSlot;
    public GameObject select;
    [HideInInspector]
    public Transform parent;
    private float dblTapDelay;

    void Start()
    {
        icon = GetComponent<Image>();
        background = transform.parent.GetChild(0).GetComponent<Image>();
        rect = GetComponent<RectTransform>();
        parent = rect.parent;
        image = MenuUIManager.Instance.craftDragableIcon;

        // Subscribed in Start and removed in OnDestroy, so a destroyed slot no longer receives
        // these events.
        MenuEvents.ClearCraftSlots += CraftSlotClear;
        MenuEvents.UpdateCraftSlots += CraftSlotUpdate;
    }

    void OnDestroy()
    {
        MenuEvents.ClearCraftSlots -= CraftSlotClear;
        MenuEvents.UpdateCraftSlots -= CraftSlotUpdate;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // A drop counts only once a press in the inventory list has chosen a slot; the dropped
        // item itself is read from DragHandler.lastItem.
        if(CraftInventoryControll.Instance.selectedSlot == null )
            return;
        if (DragHandler.lastItem.item is Scheme && schemeSlot)
        {
            CraftManager.scheme = DragHandler.lastItem.item as Scheme;
            if (item == null)
            {
                AddItemInEnchantSlot(DragHandler.lastItem);
                Debug.Log("add in enchant slot");
            }
            else
            {
                // Replacing clears the inventory mark of the displaced item before the new one is
                // marked.
                Inventory.Instance.slots.Find(i => i.item as Scheme == item).mark.enabled = false;
                AddItemInEnchantSlot(DragHandler.lastItem);
                Debug.Log("replace in enchant slot");
            }
        }
        // A wearable already in CraftManager.craftItems is refused, so one item cannot fill two
        // craft slots.
        if (!CraftManager.Instance.craftItems.Contains(DragHandler.lastItem.item as Wearable) && !schemeSlot && !(DragHandler.lastItem.item is Scheme))
        {
            if (item == null)
            {
                AddItemInCraftSlot(DragHandler.lastItem);
                Debug.Log("add in craft slot");
            }
            else
            {
                Inventory.Instance.slots.Find(i => i.item as Wearable == item).mark.enabled = false;
                CraftManager.Instance.craftItems.Remove(item as Wearable);
                AddItemInCraftSlot(DragHandler.lastItem);
                Debug.Log("replace in craft slot");
            }            
        }
    }

    public void AddItemInCraftSlot(Slot slot)
    {
        item = slot.item as Wearable;
        // The update event fires before this item enters craftItems; each wearable slot then
        // compares its own wearable with DragHandler.lastItem.
        MenuEvents.OnUpdateCraftSlots();

        icon.sprite = item.icon;
        rect.anchorMin = new Vector2(0.15f, 0.15f);
        rect.anchorMax = new Vector2(0.85f, 0.85f);

        slot.mark.enabled = true;
        if (icon.color.a != 255)
        {
            icon.color += new Color(0, 0, 0, 255);
        }
        StartCoroutine(ResizeIcon());

        CraftManager.Instance.craftItems.Add(item as Wearable);
        select.SetActive(true);

        // The footer button turns on once three wearables are listed.
        if(CraftManager.Instance.craftItems.Count == 3)
        {
            MenuUIManager.Instance.footerButton.interactable = true;
        }

    }

    IEnumerator ResizeIcon()
    {
        // t grows by deltaTime over 0.2, so the grow lasts about 0.2 seconds: at 60 frames per
        // second t rises about 0.083 per frame and the loop ends after 14 frames. Vector2.Lerp
        // clamps t to 1, so the overshoot to 1.1 leaves the anchors at 0.05 and 0.95.
        float t = 0, duration = 0.2f;
        Vector2 from_min = new Vector2(0.15f, 0.15f), from_max = new Vector2(0.85f, 0.85f), to_min = new Vector2(0.05f, 0.05f), to_max = new Vector2(0.95f, 0.95f);
        while (t < 1.1f)
        {
            t += Time.deltaTime / duration;
            rect.anchorMin = Vector2.Lerp(from_min, to_min, t);
            rect.anchorMax = Vector2.Lerp(from_max, to_max, t);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Unlike AddItemInCraftSlot, a scheme raises no update event and is not added to craftItems;
    /// callers set CraftManager.scheme.
    /// </summary>
    public void AddItemInEnchantSlot(Slot slot)
    {
        item = slot.item as Scheme;
        icon.sprite = item.icon;
        slot.mark.enabled = true;
        rect.anchorMin = new Vector2(0.15f, 0.15f);
        rect.anchorMax = new Vector2(0.85f, 0.85f);
        if (icon.color.a != 255)
        {
            icon.color += new Color(0, 0, 0, 255);
        }
        StartCoroutine(ResizeIcon());
        select.SetActive(true);

        if (CraftManager.Instance.craftItems.Count == 3)
        {
            MenuUIManager.Instance.footerButton.interactable = true;
        }
    }

    /// <summary>
    /// Clears only the visuals and the item reference; craftItems, CraftManager.scheme and the
    /// inventory marks are left to the callers.
    /// </summary>
    void CraftSlotClear()
    {
        icon.sprite = null;
        if (icon.color.a == 255)
        {
            icon.color -= new Color(0, 0, 0, 255);
        }
        select.SetActive(false);
        Inventory.Instance.scrollRect.horizontalNormalizedPosition = 0.001f;
        item = null;
    }

    void CraftSlotUpdate()
    {
        // Applies only to wearable slots while a wearable is the last dragged item. A slot is
        // emptied when exactly one of the two has abilities: dragging one with 2 abilities empties
        // a slot whose wearable has 0, while two with abilities, or two without, coexist.
        if (!schemeSlot && DragHandler.lastItem != null && DragHandler.lastItem.item is Wearable)
        {
            var wearable = DragHandler.lastItem.item as Wearable;
            var slotWearable = item as Wearable;

            if (slotWearable != null)
                if (wearable.ability.Length > 0)
                {
                    if (slotWearable.ability.Length == 0)
                    {
                        CraftSlotRefresh(slotWearable);
                    }
                }
                else
                {
                    if (slotWearable.ability.Length > 0)
                    {
                        CraftSlotRefresh(slotWearable);
                    }
                }
        }
    }

    void CraftSlotRefresh(Wearable _item)
    {
        // Unmarks every non-scheme inventory slot, not only this item's, before clearing this slot
        // and disabling the footer button.
        for (int i = 0; i < Inventory.Instance.slots.Count; i++)
        {
            if (!(Inventory.Instance.slots[i].item is Scheme))
                Inventory.Instance.slots[i].mark.enabled = false;
        }

        CraftSlotClear();
        MenuUIManager.Instance.footerButton.interactable = false;
        CraftManager.Instance.craftItems.Remove(_item);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (item != null)
        {
            // Screen position minus the screen centre: on a 1920 by 1080 screen, the mouse at 960,
            // 540 puts the icon at local 0, 0.
            image.rectTransform.localPosition = Input.mousePosition - new Vector3(Screen.width / 2, Screen.height / 2);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (item != null)
        {
            image.gameObject.SetActive(true);
            image.sprite = item.icon;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (item != null)
        {
            // Ending any drag from a filled slot takes the item out: its inventory marks are
            // cleared, then a wearable disables the footer button and a scheme clears
            // CraftManager.scheme.
            for (int i = 0; i < Inventory.Instance.slots.Count; i++)
            {
                if (Inventory.Instance.slots[i].item == item)
                {
                    Inventory.Instance.slots[i].mark.enabled = false;
                }
            }
            if (!(item is Scheme))
                MenuUIManager.Instance.footerButton.interactable = false;
            else
                CraftManager.scheme = null;
            CraftManager.Instance.craftItems.Remove(item as Wearable);
            CraftSlotClear();
            image.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Two clicks within 0.5 seconds remove the item through the same path as dragging it out.
        if (Time.time - dblTapDelay < 0.5f)
        {
            OnEndDrag(eventData);
        }
        else
        {
            dblTapDelay = Time.time;
        }
    }
}
