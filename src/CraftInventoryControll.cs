/*
 * Turns pointer input over the crafting inventory list into selection, double-tap placement and
 * vertical drags. Start caches the inventory slots whose item is a Wearable or a Scheme and
 * publishes the component through Instance. OnPointerDown records the press and picks the touched
 * slot. A second press on that slot within half a second puts its item into a free CraftManager
 * slot. OnDrag and OnEndDrag pass a vertical drag to that slot's DragHandler while horizontal
 * scrolling is locked, and OnPointerClick opens the stats panel that matches the selected item's
 * type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;
using Utilities;

public class CraftInventoryControll : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public Camera cam;
    public StatsPanel craftItemPanel;
    public StatsPanel craftPremiumItemPanel;
    public StatsPanel craftSchemePanel;
    public ScrollRect scroll;
    public Slot[] slots;
    /// <summary>
    /// contains is set when a press lands on a slot and gates OnDrag; drag stays true once the 30
    /// pixel threshold is crossed; began records that the slot's DragHandler was told the drag
    /// started, so OnEndDrag only ends a drag that began.
    /// </summary>
    public bool drag, began, contains;

    public Slot selectedSlot;
    private Vector2 pos;
    private MenuUIManager menu;
    private float dblTapDelay;
    [HideInInspector]
    public Vector3 leftPoint, rightPoint;

    public static CraftInventoryControll Instance
    {
        get;
        private set;
    }

    void Start()
    {
        Instance = this;
        menu = MenuUIManager.Instance;

        // Both points sit at 30% of the screen height, on the left and right edges; on a 1080
        // pixel high screen, y is 324.
        leftPoint = new Vector3 (0, Screen.height * 0.3f);
        rightPoint = new Vector3 (Screen.width, Screen.height * 0.3f);
        UpdtateSlots ();
    }

    public void UpdtateSlots()
    {
        // The array is built once per call, so slots that later gain or lose such an item are not
        // reflected until this runs again.
        slots = Inventory.Instance.slots.Where(s => s.item is Wearable || s.item is Scheme).ToArray();
    }

    public void OnDrag(PointerEventData eventData)
    {       
        if(contains)
        {
            // Only vertical movement starts a drag: a press at y 400 moved to y 435 differs by 35
            // and starts one, while a sideways swipe keeps scrolling the list. Once drag is set,
            // the threshold no longer applies.
            if(Mathf.Abs(pos.y - eventData.position.y) > 30 || drag)
            {
                drag = true;

                // Stops the list from scrolling sideways along with the dragged item; OnEndDrag
                // turns scrolling back on.
                scroll.horizontal = false;
                if(!began && selectedSlot != null)
                {
                    selectedSlot.GetComponent<DragHandler>().OnBeginDrag(eventData);
                    began = true;
                }
                // lastItem is assigned in DragHandler.OnBeginDrag; until some drag has begun it is
                // null and movement is not forwarded.
                if(DragHandler.lastItem != null)
                    selectedSlot.GetComponent<DragHandler>().OnDrag(eventData);
            }            
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        drag = false;
        contains = false;
        if(began)
        {
            began = false;
            scroll.horizontal = true;
            // The end goes to the DragHandler of the slot held in lastItem, which hides the shared
            // drag icon.
            DragHandler.lastItem.GetComponent<DragHandler>().OnEndDrag(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pos = eventData.position;
        if (!MenuUIManager.Instance.craftPanel.gameObject.activeSelf)
            return;
        for (int i = 0; i < slots.Count(); i++)
        {
            var slot = slots[i];

            if (RectTransformUtility.RectangleContainsScreenPoint(slot.transform, eventData.position, cam) && slot.gameObject.activeSelf)
            {
                contains = true;
                if(selectedSlot == slot && Time.time - dblTapDelay < 0.5f)
                {
                    foreach(var craftSlot in CraftManager.Instance.craftSlots)
                    {
                        // A wearable goes into the first empty non-scheme craft slot unless
                        // CraftManager already lists it; a scheme goes into the first empty scheme
                        // slot and also becomes CraftManager.scheme.
                        if (craftSlot.item == null && !craftSlot.schemeSlot && !(selectedSlot.item is Scheme))
                        {
                            if (!CraftManager.Instance.craftItems.Contains(selectedSlot.item as Wearable))
                            {
                                craftSlot.AddItemInCraftSlot(selectedSlot);
                                break;
                            }
                        }
                        else if (craftSlot.item == null && craftSlot.schemeSlot && selectedSlot.item is Scheme)
                        {
                            CraftManager.scheme = selectedSlot.item as Scheme;
                            craftSlot.AddItemInEnchantSlot(selectedSlot);
                            break;
                        }
                    }
                }
                // Updated on every press on a slot, so each press in a chain of quick taps is
                // measured against the one before it.
                dblTapDelay = Time.time;
                selectedSlot = slot;                
                break;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!MenuUIManager.Instance.craftPanel.gameObject.activeSelf)
            return;
        for (int i = 0; i < slots.Length; i++)
        {
            if (selectedSlot != null && RectTransformUtility.RectangleContainsScreenPoint(selectedSlot.transform, eventData.position, cam))
            {
                Inventory.Instance.itemName.text = selectedSlot.item.name;

                if (MenuUIManager.Instance.craftDescriptionPanel.alpha == 1)
                {
                    StartCoroutine(Utils.FadeOut(MenuUIManager.Instance.craftDescriptionPanel, 0.5f));
                }

                ItemPanelMoving(menu.captionPanel, true, menu.captionPosition, 0.5f, 1f);

                if (selectedSlot.item is Wearable)
                {
                    OnWearableSelected();
                }
                else if (selectedSlot.item is Scheme)
                {
                    OnSchemeSelected();
                }

                selectedSlot.toggle.isOn = true;
                break;
            }
        }
    }

    /// <summary>
    /// Sets the pivot before MenuUIManager._Show starts, and runs that coroutine on the menu
    /// manager rather than on this component. Callers that show a panel pass pivotX 1, and callers
    /// that hide one pass 0.
    /// </summary>
    public void ItemPanelMoving(RectTransform rect, bool active, Vector3 point, float pivotX, float pivotY = 0)
    {
        rect.pivot = new Vector2(pivotX, pivotY);
        menu.StartCoroutine(MenuUIManager._Show(rect, point, active));
    }

    void OnWearableSelected()
    {
        if (craftSchemePanel.gameObject.activeSelf)
        {
            ItemPanelMoving(menu.craftSchemePanel, false, rightPoint, 0, 0);
        }

        // Ids below 16 use the regular item panel and the rest use the premium one: id 15 is
        // regular, id 16 premium. Each branch shows its own panel if hidden and hides the other if
        // shown.
        if (selectedSlot.item.id < 16)
        {
            craftItemPanel.DisplayWearableItem(selectedSlot);

            if (!menu.craftItemPanel.gameObject.activeSelf)
            {
                ItemPanelMoving(menu.craftItemPanel, true, rightPoint, 1, 0);
            }
            if (menu.craftPremiumItemPanel.gameObject.activeSelf)
            {
                ItemPanelMoving(menu.craftPremiumItemPanel, false, rightPoint, 0, 0);
            }
        }
        else
        {
            craftPremiumItemPanel.DisplayPremiumWearableItem(selectedSlot);

            if (!menu.craftPremiumItemPanel.gameObject.activeSelf)
            {
                ItemPanelMoving(menu.craftPremiumItemPanel, true, rightPoint, 1, 0);
            }
            if (menu.craftItemPanel.gameObject.activeSelf)
            {
                ItemPanelMoving(menu.craftItemPanel, false, rightPoint, 0, 0);
            }
        }
    }

    /// <summary>
    /// Hides both wearable panels and shows the scheme panel, so only one stats panel stays on
    /// screen.
    /// </summary>
    void OnSchemeSelected()
    {
        craftSchemePanel.DisplayConsumableItem(selectedSlot, selectedSlot.item);

        if (menu.craftItemPanel.gameObject.activeSelf)
        {
            ItemPanelMoving(menu.craftItemPanel, false, rightPoint, 0, 0);
        }
        if (menu.craftPremiumItemPanel.gameObject.activeSelf)
        {
            ItemPanelMoving(menu.craftPremiumItemPanel, false, rightPoint, 0, 0);
        }

        if (!menu.craftSchemePanel.gameObject.activeSelf)
        {
            ItemPanelMoving(menu.craftSchemePanel, true, rightPoint, 1, 0);
        }
    }
}
