/*
 * Base list button for one shop item. It sizes itself from screen height, fills its labels from
 * the item on Start, and reports taps to the shop controller, which calls SetMaxValue and
 * ResetValue on it.
 */
using UnityEngine;

public abstract class ShopButton : MonoBehaviour
{
    public Item item;
    public int id;
    public int price;
    public int count;
    
    public UnityEngine.UI.Image icon;
    public UnityEngine.UI.Text priceText;
    public UnityEngine.UI.Text nameText;
    [HideInInspector]public RectTransform transform;

    protected virtual void Awake()
    {
        transform = GetComponent<RectTransform>();
        // Minimum height is 10% of screen height, matching the height ShopController gives the
        // selection pointer.
        GetComponent<UnityEngine.UI.LayoutElement>().minHeight = Screen.height * 0.1f;
    }

    protected virtual void Start()
    {
        // The item must be assigned before Start runs, because the button's price is copied from
        // it here.
        price = item.price;
        nameText.text = item.name;
        icon.sprite = item.icon;
        priceText.text = price.ToString();
    }

    public abstract void SetMaxValue(int value);

    public abstract void ResetValue();

    public virtual void OnSelected()
    {
        ShopController.Instance.OnItemSelected(this);
    }
}
