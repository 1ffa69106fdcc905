/*
 * Runs the shop screen. It builds one button per item prefab, tracks the player's balance and the
 * running payment for the selected quantities, and recomputes each button's maximum from the
 * balance still unspent. On purchase it sends each selected item to a buy routine for its type,
 * which stores it in inventory or saved data. Touch input is split between scrolling the list
 * vertically and dragging a slider horizontally, using a 20-pixel threshold. It also switches to
 * and from an outfit fitting view behind a fade and filters the visible buttons by category, and
 * other code reaches it through the static Instance set in Awake.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopController : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler, IBeginDragHandler
{
    /// <summary>
    /// Distance in pixels the pointer must move from the drag start along one axis before the
    /// gesture counts as a scroll or a slider drag.
    /// </summary>
    private const int DIST_TO_SCROLL = 20;

	public ShopButton btnPrefabCons;
    public ShopButton btnPrefabWear;
    public RectTransform content;
    public RectTransform pointer;

    public Text payText;
    public Text nameText;
    public Text descriptionText;
    /// <summary>
    /// Item sources in display order; index i becomes button id i and shopItems[i].
    /// </summary>
    public ItemPrefab[] items;
    [HideInInspector]public ShopButton[] shopItems;
    public ScrollRect scroll;
    public ScrollRect descriptionScroll;
    /// <summary>
    /// Sum of count times price over all buttons, rebuilt in OnPaymentChange.
    /// </summary>
    public int payment;
    /// <summary>
    /// Cash available: loaded from saved data in Start, then changed through AddCash events or
    /// AddBalance.
    /// </summary>
    public int balance;

    public Camera cam;

    public Button footerButton;
    public RectTransform filterPanel;

    private MenuUIManager menu;

    /// <summary>
    /// Screen position where the current drag began.
    /// </summary>
    private Vector2 pos;    
    /// <summary>
    /// Set once a drag has been assigned to an axis; OnPointerClick does nothing while it is set.
    /// </summary>
    private bool isScrolling;
    /// <summary>
    /// Set by Fitting so that the next OnEnable keeps the current selection instead of clearing it.
    /// </summary>
    private bool isFitting;
    public ShopButton selectedButton;
    
    /// <summary>
    /// Buy routines keyed by the exact runtime type of an item, filled in Start.
    /// </summary>
    private Dictionary<Type, System.Action<Item, int>> buyItemMethods;
    private FilterType filter;
    #region Properties
    public static ShopController Instance { get; private set; }
    #endregion

    #region Monobehaviour Calls
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        menu = MenuUIManager.Instance;

        // The balance is read before the buttons exist; each button's Start later divides it by
        // its price to set its first limit.
        balance = SLManager.GetCashCount();
        shopItems = new ShopButton[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            Item item = items[i].item;
            ShopButton button = null;
            // Items that implement IConsumable get the slider button, and all others get the
            // single-purchase toggle button.
            if (item is IConsumable)
                button = Instantiate(btnPrefabCons);
            else
                button = Instantiate(btnPrefabWear);

            // The id is the array index, which OnPaymentChange uses to skip the button that raised
            // the change.
            button.id = i;
            button.item = item;
            shopItems[i] = button;

            var trans = button.transform;
            trans.SetParent(content);
            trans.localScale = Vector3.one;
        }
        // Putting the pointer after all the buttons in sibling order draws it on top of them. It
        // stays hidden until something is selected and is given a button's height.
        pointer.SetSiblingIndex(items.Length);
        pointer.gameObject.SetActive(false);
        pointer.sizeDelta = new Vector2(pointer.sizeDelta.x, Screen.height * 0.1f);

        // Lookups use GetType(), so items are matched on their exact runtime type rather than on
        // base types.
        buyItemMethods = new Dictionary<Type, Action<Item,int>>()
        {
			{ typeof(Consumable), (item, count) => BuyConsumable(item as Consumable, count) },
			{ typeof(Outfit), (item, count) => BuyOutfit(item as Outfit, count) },
			{ typeof(Wearable), (item, count) => BuyWearable(item as Wearable, count) },
			{ typeof(Case), (item, count) => BuyCase(item as Case, count) },
			{ typeof(Scheme), (item, count) => BuyScheme(item as Scheme, count) },
		};

        // Balance changes raised anywhere through MenuEvents reach OnAddCash; the handler is
        // removed in OnDestroy.
        MenuEvents.AddCash += OnAddCash;
    }
    #endregion

    public void OnItemSelected(ShopButton sb)
    {
        // Tapping the toggle button that is already selected flips its toggle, so the first tap
        // selects the item and a second tap marks or unmarks it for purchase.
        var sw = sb as ShopButtonWearable;
        if (sw != null && sw == selectedButton)
            sw.toggle.isOn = !sw.toggle.isOn;

        selectedButton = sb;
        pointer.localPosition = sb.transform.localPosition;
        pointer.gameObject.SetActive(true);
        nameText.text = sb.item.name;
        descriptionText.text = sb.item.description;
        descriptionText.rectTransform.localPosition = Vector3.zero;
        // Brings the description back to its origin and scrolls it to just below the top; in
        // ScrollRect, 1 is the top.
        descriptionScroll.verticalNormalizedPosition = 0.999f;

		if (menu != null)
		{
            // The zoom button is shown for outfits; for other items it is hidden, but only if it
            // is currently active.
            if (sb.item is IOutfit)
                menu.SetZoomButton(true, true);
            else if (menu.zoomButton.IsActive())
                menu.SetZoomButton(false, true);
		}
    }

    #region Public Methods
    public void AddToBalance(int count)
    {
        // The change goes through the event, so every subscriber sees it, including OnAddCash
        // here.
        MenuEvents.OnAddCash(count);
    }

    private void OnAddCash(int count)
    {
        balance += count;
        for (int i = 0; i < shopItems.Length; i++)
        {
            var item = shopItems[i];
            // A button's cap is what remains after all selections, plus what this button already
            // holds, divided by its price; e.g. balance 500 and payment 300, with this button at
            // 2×100, give (500−300+200)/100 = 4.
            int paidCrystals = item.count * item.price;
            item.SetMaxValue((balance - payment + paidCrystals) / item.item.price);
        }
    }

    public void OnPaymentChange(int id)
    {
        // Payment is rebuilt from scratch rather than adjusted, so after any change it matches the
        // current counts.
        payment = 0;
        for (int i = 0; i < shopItems.Length; i++)
        {
            var item = shopItems[i];
            payment += item.count * item.price;
        }

        for (int i = 0; i < shopItems.Length; i++)
        {
            // The changed button is skipped: its own cap depends only on the totals of the other
            // buttons, and those did not change.
            if (i == id) continue;
            var item = shopItems[i];
            int paidCrystals = item.count * item.price;
            int maxValue = (balance - payment + paidCrystals) / item.item.price;
            item.SetMaxValue(maxValue);
        }

        payText.text = payment.ToString();

        // The buy button can be used only while something is selected.
        if (payment == 0)
            footerButton.interactable = false;
        else
            footerButton.interactable = true;
    }

    public void Buy()
    {
        for (int i = 0; i < shopItems.Length; i++)
        {
            var item = shopItems[i];
            int count = item.count;
            if (count > 0)
            {
                // Each selected button's item is sent, by its exact type, to the matching Buy
                // routine along with its count.
                this.buyItemMethods[item.item.GetType()].Invoke(item.item, count);
            }
        }

        // The charge is taken before Reset, so payment still holds the full total. The negative
        // AddCash event then lowers the balance and recomputes caps through OnAddCash.
        SLManager.AddSpentCrystals(payment);
        MenuEvents.OnAddCash(-payment);
        MenuEvents.OnStatsUpdate();
        Reset();
        footerButton.interactable = false;
    }

    /// <summary>
    /// In-level variant: each selected item is treated as a Consumable, created with the chosen
    /// count in the backpack, and paid for through AddBalance.
    /// </summary>
    public void BuyOnLevel()
    {
        for (int i = 0; i < shopItems.Length; i++)
        {
            var item = shopItems[i];
            int count = item.count;
            if (count > 0)
            {
                Consumable _c = new Consumable(item.item as Consumable);
                _c.count = count;
                BackpackControl.Instance.UpdateBackpack(_c);
            }
        }

        SLManager.AddSpentCrystals(payment);
        AddBalance(-payment);
        Reset();
    }

    /// <summary>
    /// Unlike OnAddCash, this saves the change through SLManager and updates the level UI's cash
    /// label instead of raising the menu event.
    /// </summary>
    public void AddBalance(int count)
    {
        SLManager.AddCash(count);
        balance += count;
        for (int i = 0; i < shopItems.Length; i++)
        {
            var item = shopItems[i];
            int paidCrystals = item.count * item.price;
            item.SetMaxValue((balance - payment + paidCrystals) / item.item.price);
        }

        LevelUIManager.Instance.cashText.text = balance.ToString();
    }
    #endregion

    #region Private Methods
    private void BuyConsumable(Consumable con, int count)
    {
        // Picklock consumables become a picklock total instead of an inventory slot; e.g. an
        // ability count of 5 bought 3 times adds 15.
        if (con.ability is Picklockability)
        {
            MenuEvents.OnAddPicklocks((con.ability as Picklockability).count * count);
        }
        else
        {
            Consumable _c = new Consumable(con);
            // The count is set on the new Consumable, not on the shop's item.
            _c.count = count;
            Inventory.Instance.CreateSlot(_c);
            SLManager.SetConsumable(_c);
        }
    }

    private void BuyCase(Case _case, int count)
    {
        Case _c = new Case(_case);
        _c.count = count;
        Inventory.Instance.CreateSlot(_c);
        SLManager.SetCase(_c);
    }

    private void BuyOutfit(Outfit outfit, int count)
    {
        // Outfits ignore the count: one copy is saved and no inventory slot is created.
        var _o = new Outfit(outfit);
        SLManager.SetOutfitItem(_o);
    }

    private void BuyWearable(Wearable wearable, int count)
    {
        // Wearables ignore the count as well; their toggle button sets it only to 0 or 1.
        Wearable _w = new Wearable(wearable, true);
        Inventory.Instance.CreateSlot(_w);
        SLManager.SetWearable(_w);
    }

    private void BuyScheme(Scheme scheme, int count)
    {
        Scheme _s = new Scheme(scheme);
        _s.count = count;        
        Inventory.Instance.CreateSlot(_s);
        SLManager.SetScheme(_s);
    }
    #endregion

    #region Mouse Events
    public void OnDrag(PointerEventData eventData)
    {
        // Once the gesture is assigned, a vertical scroll is left to the ScrollRect, and a
        // horizontal drag is forwarded to the selected consumable's slider, so the slider moves
        // while dragging anywhere over the list.
        if (isScrolling)
		{
            if (scroll.vertical) 
                return;

			ShopButtonConsumable consumableButton = selectedButton as ShopButtonConsumable;
            if (consumableButton != null)
                consumableButton.slider.OnDrag(eventData);
		}
		else
		{
            // Horizontal movement is tested first, so it wins when both axes pass the threshold
            // (e.g. dx 25, dy 30). The button under the pointer is selected and vertical scrolling
            // stays off.
            if (Mathf.Abs(this.pos.x - eventData.position.x) > DIST_TO_SCROLL)
            {
                isScrolling = true;
                for (int i = 0; i < shopItems.Length; i++)
                {
                    var item = shopItems[i];
                    // Hidden buttons are skipped, so filtered-out items cannot be hit; cam is used
                    // to turn the screen point into rect space.
                    if (item.gameObject.activeSelf
                        && RectTransformUtility.RectangleContainsScreenPoint(item.transform, eventData.position, cam))
                    {
                        item.OnSelected();
                        scroll.vertical = false;
                        break;
                    }
                }    
            } 
            else if (Mathf.Abs(this.pos.y - eventData.position.y) > DIST_TO_SCROLL)
            {
                isScrolling = true;
                scroll.vertical = true;
            }
		}
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        this.pos = eventData.position;
        // Scrolling stays off until OnDrag decides the gesture is vertical.
        scroll.vertical = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isScrolling = false;
        // Turns normal scrolling back on, and the next drag is assigned to an axis afresh.
        scroll.vertical = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click is ignored while a drag is assigned to an axis.
        if (isScrolling)
            return;

        for (int i = 0; i < shopItems.Length; i++)
        {
            var item = shopItems[i];
            if (item.gameObject.activeSelf
                && RectTransformUtility.RectangleContainsScreenPoint(item.transform, eventData.position, cam))
            {
                item.OnSelected();
                break;
            }
        }        
    }
    #endregion

    #region Outfitting

    /// <summary>
    /// Stores the current skin first and rebinds the back button to OutFitting with it, so leaving
    /// the fitting view restores the original look.
    /// </summary>
    public void Fitting()
    {
        isFitting = true;
        var oldSkinMesh = Inventory.Instance.characterSkin.sharedMesh;
        var oldMaterial = Inventory.Instance.characterSkin.sharedMaterial;

        menu.SetBackButton(true, true, () => OutFitting(oldSkinMesh, oldMaterial));
        // Runs once the screen is fully black. selectedButton must hold an IOutfit at that moment,
        // because its mesh, material and glow colors are applied to the character.
        UnityEngine.Events.UnityAction action =
           delegate
           {
               var outfit = selectedButton.item as IOutfit;
               CameraControl.Instance.mainCamera.enabled = false;
               CameraControl.Instance.player.ForceStandUp();
               OutfitControl.Instance.outfitCameraControl.action = null;
               OutfitControl.Instance.outfitCameraControl.SetActive(true);
               OutfitControl.Instance.outfitCameraControl.enabled = true;
               OutfitControl.Instance.SetGlow(outfit.GlowColor, outfit.StreaksColor);
               menu.shopPanel.gameObject.SetActive(false);
               menu.footerPanel.gameObject.SetActive(false);
               menu.headerPanel.gameObject.SetActive(false);
               menu.footerBG.alpha = 0.3f;
               Inventory.Instance.characterSkin.sharedMesh = outfit.Mesh;
               Inventory.Instance.characterSkin.sharedMaterial = outfit.Material;
               BlackPanel.FadeFromBlack(0.5f);
               TickerController.SetTooltipType(TickerController.TooltipType.Tooltip_Shop, true);
               filterPanel.gameObject.SetActive(false);
           };
        BlackPanel.FadeToBlack(0.5f, action);
    }

    /// <summary>
    /// The back button goes back to the normal menu action, and the outfit camera control is
    /// disabled at once. The rest of the view is restored only when the fade reaches black.
    /// </summary>
    public void OutFitting(Mesh mesh, Material mat)
    {
        menu.SetBackButton(true, true, 
            new UnityEngine.Events.UnityAction(() => MenuEvents.OnMenuBack()));
        UnityEngine.Events.UnityAction action =
           delegate
           {
               CameraControl.Instance.mainCamera.enabled = true;
               CameraControl.Instance.player.ForceSitDown();
               menu.shopPanel.gameObject.SetActive(true);
               menu.footerPanel.gameObject.SetActive(true);
               menu.headerPanel.gameObject.SetActive(true);
               menu.footerBG.alpha = 1f;
               OutfitControl.Instance.outfitCameraControl.SetActive(false);
               // Puts back the mesh and material that were stored when fitting began.
               Inventory.Instance.characterSkin.sharedMesh = mesh;
               Inventory.Instance.characterSkin.sharedMaterial = mat;
               BlackPanel.FadeFromBlack(0.5f);
               filterPanel.gameObject.SetActive(true);
           };

        OutfitControl.Instance.outfitCameraControl.enabled = false;
        BlackPanel.FadeToBlack(0.5f, action);
        TickerController.SetTooltipType(TickerController.TooltipType.Tooltip_Shop, false);
    }
    #endregion

    private void OnEnable()
    {
        // menu is assigned in Start; while it is null, only the buttons are reset.
        if (menu == null)
        {
            Reset();
            return;
        }

        // Coming back from the fitting view keeps the selection. Any other re-enable clears the
        // selection, the texts and the scroll position. isFitting is then cleared, so the
        // selection is kept only once.
        if (!isFitting)
        {
            scroll.verticalNormalizedPosition = 0.999f;
            nameText.text = string.Empty;
            descriptionText.text = string.Empty;
            pointer.gameObject.SetActive(false);
            selectedButton = null;
            Reset();
        }
        isFitting = false;
    }

    public void OnDestroy()
    {
        MenuEvents.AddCash -= OnAddCash;
        // Removes the handler so the event stops calling this shop, and clears the singleton.
        Instance = null;
    }

    private void Reset()
    {
        for (int i = 0; i < shopItems.Length; i++)
        {
            var item = shopItems[i];
            // ResetValue zeroes the slider or turns off the toggle.
            item.ResetValue();
            if ((item is ShopButtonWearable) && (item.item is Outfit))
            {
                // Owned outfit ids come from both saved outfits and the inventory, grouped by Id
                // so each appears once.
                var ownedOutfitIds = SLManager.GetOutfitItems().Cast<IOutfit>()
                    .Concat<IOutfit>(Inventory.Instance.GetDistinctOutfit())
                    .GroupBy(_w => _w.Id, (k, g) => g.First().Id)
                    .ToArray();

                if (ownedOutfitIds.Contains(item.item.id))
                {
                    // The label is rebuilt from item.name each time, so repeated resets do not
                    // stack the prefix; it reads "(<localized Purchased>) <name>".
                    item.nameText.text = string.Format("({0}) {1}", LangManager.GetString("Purchased"), item.item.name);
                }
            }
        }
    }

    public void SetFilter(int f)
    {
        // Stores the category from a UI integer without applying it; Filter applies it.
        filter = (FilterType)f;
    }

    public void Filter(bool isOn)
    {
        // Toggle groups also report a toggle turning off; only the turn-on applies the filter.
        if (!isOn)
            return;

        Filter();
        // Jumps the list to just below its top and stops any scroll inertia.
        scroll.verticalNormalizedPosition = 0.999f;
        scroll.velocity = Vector2.zero;
    }

    public void Filter()
    {
        switch (this.filter)
        {
            
            case FilterType.All:
                for (int i = 0; i < shopItems.Length; i++)
                {
                    var item = shopItems[i];
                    item.gameObject.SetActive(true);
                }
                break;
            // The Wearables category also covers outfits, and the Consumables category also covers
            // schemes.
            case FilterType.Wearables:
                FilterByType(typeof(Wearable), typeof(Outfit));
                break;
            case FilterType.Cases:
                FilterByType(typeof(Case));
                break;
            case FilterType.Consumables:
                FilterByType(typeof(Consumable), typeof(Scheme));
                break;
        }
    }

    private void FilterByType(params Type[] type)
    {
        for (int i = 0; i < shopItems.Length; i++)
        {
            // Matches exact runtime types only.
            if (type.Contains(shopItems[i].item.GetType()))
                shopItems[i].gameObject.SetActive(true);
            else
                shopItems[i].gameObject.SetActive(false);
        }
    }
}
