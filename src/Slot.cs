/*
 * Inventory slot view for one Item. It sizes itself from screen height, shows the item's icon and,
 * for consumables, its count, and when toggled on raises MenuEvents.OnSlotSelected with itself.
 */
using UnityEngine;

public class Slot : MonoBehaviour {
    
    [HideInInspector]
    public RectTransform transform;
    public int id;
    public Item item;
    public UnityEngine.UI.Toggle toggle;
    public UnityEngine.UI.Image icon;
    public UnityEngine.UI.Image mark;
    public UnityEngine.UI.Text countText;
    public Case _case;    

    public void Awake()
    {
        transform = GetComponent<RectTransform>();
        // Width is 20% of screen height minus 14 pixels; e.g. a height of 1080 gives 202.
        GetComponent<UnityEngine.UI.LayoutElement>().minWidth = Screen.height * 0.2f - 14;
        mark.enabled = false;
    }

    public void Start()
    {
        // id is the slot's position among its siblings, read once in Start.
        id = transform.GetSiblingIndex();
        icon.sprite = item.icon;
        if (item is Wearable)
            countText.gameObject.SetActive(false);
        
        if (item is Case)
            _case = item as Case;
    }

    /// <summary>
    /// Runs on every activation, so the count text shows the consumable's count at that moment;
    /// slots holding non-consumable items keep whatever text they already have.
    /// </summary>
    public void OnEnable()
    {
        countText.fontSize = FontSizeManager.smallSize;
        var consumable = item as IConsumable;
        if (consumable != null)
        {
            countText.text = consumable.count.ToString();
        }
    }

    public void OnSelected(bool isOn)
    {
        // Only the toggle turning on counts as a selection.
        if (!isOn)
            return;

        MenuEvents.OnSlotSelected(this);
    }
}
