/*
 * Runs the menu inventory. At Start it builds one toggle slot per item stored through SLManager
 * and restores the saved equipped wearable and outfit onto the character mesh. It then reacts to
 * MenuEvents for selection, removal, case opening, cash and picklocks, and unsubscribes in
 * OnDestroy. Selecting a slot routes by the item's exact type to a handler that slides stat panels
 * in and out and rebinds the shared footer button. The picklock and cash counts are kept locally
 * and written back to SLManager, while the equipped wearable, the equipped outfit and the
 * consumable backpack are static so other classes can read them. Awake must run first, because
 * Start and later lookups depend on the ids it gives the prefab items.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Exchange rate for the picklock trade: one crystal costs this many picklocks, so buying 3
    /// crystals removes 30 picklocks.
    /// </summary>
    public const int CRYSTAL_PRICE = 10;
    
    public List<WearablePrefab> itemPrefabs;
    /// <summary>
    /// Indexed in step with itemPrefabs in Awake, so it needs at least as many entries as
    /// itemPrefabs.
    /// </summary>
    public List<WearablePrefab> craftItemPrefabs;
    /// <summary>
    /// Item ids for these continue after the regular wearables (see Awake), and GetEquipedWearable
    /// subtracts itemPrefabs.Count to get back to an index here.
    /// </summary>
    public List<PremiumWearablePrefab> premiumItemPrefabs;
    public List<ConsumablePrefab> consumablePrefabs;
    public List<CasePrefab> casePrefabs;
    public List<SchemePrefab> schemePrefabs;
    public ScrollRect scrollRect;
    public GameObject slotButtonPrefab;
    public StatsPanel selectedItemPanel, equipedItemPanel, consumablePanel;
    public StatsPanel selectedPremiumItemPanel, equipedPremiumItemPanel;
    public Text picklockText, cashText;
    public Text picklocksTradeCount, picklocksTradePrice;
    public Text itemName;
    public Text emptyText;
    public Slider picklocksTradeSlider;
    public SkinnedMeshRenderer characterSkin;
    public Camera mainCamera;
    public CaseCameraControl caseCamera;
    public AudioSource audioSource;
    public AudioClip wearSound, openCaseSound;
    public RectTransform caseDescription;
    public Toggle caseAutoOpenPanel;
    public Text caseAutoOpenPrice;

    private MenuUIManager menu;
    
    /// <summary>
    /// Kept in creation order; CreateSlot sets each new slot's sibling index to its list position,
    /// so the on-screen order matches this list.
    /// </summary>
    public List<Slot> slots;
    /// <summary>
    /// selectedSlot is null when nothing is selected, and equipedSlot is null when no wearable is
    /// equipped.
    /// </summary>
    public Slot selectedSlot, equipedSlot;
    private int picklockCount;
    private int cashCount;
    private ToggleGroup slotGroup;
    private IOutfit defaultOutfit;
    /// <summary>
    /// Keys are exact runtime types, not base types, so OnSlotSelected can only dispatch items
    /// whose concrete type is one of the four registered in Start.
    /// </summary>
    private Dictionary<System.Type, System.Action> onSlotSelectedMethods;

    private float slotSize;
    [HideInInspector]
    public Vector3 leftPoint, rightPoint;
    /// <summary>
    /// Written by SetFilter and applied by Filter(); the two are separate calls.
    /// </summary>
    private FilterType filter;

    private bool caseAutoOpen;
    // Opening the selected case at once costs its zone's number in crystals (1 to 10).
    private int CaseAutoOpenPrice => selectedSlot.item.id % SLManager.ZONE_COUNT + 1;
    
    /// <summary>
    /// equipedOutfit, when not null, takes priority over equipedItem for the character's mesh and
    /// material; Equip and Unequip only change the skin while it is null.
    /// </summary>
    public static Wearable equipedItem;
    public static IOutfit equipedOutfit;

    public static Inventory Instance { get; private set; }

    /// <summary>
    /// Holds only Consumable items, one entry per distinct type and id, because CreateSlot adds an
    /// item only when it creates a new slot for it.
    /// </summary>
    public static List<Item> backpack;

    /// <summary>
    /// Ids come from list position, so ids repeat across lists: a consumable, a case and a scheme
    /// can all have id 0. This is why CreateSlot matches on type and id together. With 12 regular
    /// wearables and 3 premium ones, the premium ids are 12, 13 and 14.
    /// </summary>
    public void Awake()
    {
        Instance = this;

        for (var i = 0; i < itemPrefabs.Count; i++)
        {
            itemPrefabs[i].item.id = i;
            itemPrefabs[i].Start();
            craftItemPrefabs[i].item.id = i;
            craftItemPrefabs[i].Start();
        }

        for (var i = 0; i < premiumItemPrefabs.Count; i++)
        {
            premiumItemPrefabs[i].item.id = i + itemPrefabs.Count;
            premiumItemPrefabs[i].Start();
        }

        for (var i = 0; i < consumablePrefabs.Count; i++)
        {
            consumablePrefabs[i].item.id = i;
            consumablePrefabs[i].Start();
        }

        for (var i = 0; i < casePrefabs.Count; i++)
        {
            casePrefabs[i].item.id = i;

            // Only premium cases have Start called here; all cases still get an id.
            if (casePrefabs[i].premium)
                casePrefabs[i].Start();
        }

        for (var i = 0; i < schemePrefabs.Count; i++)
        {
            schemePrefabs[i].item.id = i;
            schemePrefabs[i].Start();
        }
    }

    /// <summary>
    /// Needs Awake to have set prefab ids and OutfitControl.Instance to exist. The static backpack
    /// and slots are recreated here, so a second Inventory would discard the first one's lists.
    /// </summary>
    public void Start()
    {
        defaultOutfit = OutfitControl.Instance.outfitPrefabs[0].outfit;
        var content = transform.Find("Content/Viewport/Content");
        slotGroup = content.GetComponent<ToggleGroup>();
        slots = new List<Slot>();
        backpack = new List<Item>();

        slotSize = Screen.height * 0.2f;
        leftPoint = new Vector3(0, Screen.height * 0.3f);
        rightPoint = new Vector3(Screen.width, Screen.height * 0.3f);

        int itemCnt = SLManager.GetItemCount();
        int equipedId = SLManager.GetEquipedItemId();
        int equipedOutfitId = SLManager.GetEquipedOutfitItemId();
        // equipedId is compared with the loop index, so it is a position in the saved item list,
        // not an item id.
        for (var i = 0; i < itemCnt; i++)
        {
            var item = SLManager.GetItem(i);
            var slot = CreateSlot(item);
            if (i == equipedId)
            {
                equipedSlot = slot;
                equipedSlot.mark.enabled = true;
                equipedItem = item as Wearable;
                // A saved outfit (id other than -1) overrides the wearable's look, so the skin is
                // set from the wearable only when no outfit is stored.
                if (equipedOutfitId == -1)
                {
                    characterSkin.sharedMesh = equipedItem.Mesh;
                    characterSkin.sharedMaterial = equipedItem.Material;
                }
            }
        }

        // The outfit id picks its source by range. With 12 regular and 3 premium wearables, id 5
        // comes from itemPrefabs, 13 from premiumItemPrefabs, 1003 from craftItemPrefabs, and 20
        // from OutfitControl's prefabs. Each branch uses First, which throws
        // InvalidOperationException if nothing in the chosen list matches.
        if (equipedOutfitId != -1)
        {
            if(equipedOutfitId < itemPrefabs.Count)
                equipedOutfit = itemPrefabs.Select(p => p.item).OfType<Wearable>().First(w => w.Id == equipedOutfitId);
            else if(equipedOutfitId < itemPrefabs.Count + premiumItemPrefabs.Count)
                equipedOutfit = premiumItemPrefabs.Select(p => p.item).OfType<Wearable>().First(w => w.Id == equipedOutfitId);
            else if(equipedOutfitId >= 1000)
                equipedOutfit = craftItemPrefabs.Select(p => p.item).OfType<Wearable>().First(w => w.Id == equipedOutfitId);
            else
                equipedOutfit = OutfitControl.Instance.outfitPrefabs.First(p => p.outfit.Id == equipedOutfitId).outfit;

            characterSkin.sharedMesh = equipedOutfit.Mesh;
            characterSkin.sharedMaterial = equipedOutfit.Material;
        }

        cashCount = SLManager.GetCashCount();
        picklockCount = SLManager.GetPicklocksCount();
        UpdateUI();
        
        menu = MenuUIManager.Instance;
        // Case and Scheme share the consumable handler; OnConsumableSelected then gives only Case
        // a footer action.
        onSlotSelectedMethods = new Dictionary<System.Type, System.Action>
        {
            {typeof (Wearable), OnWearableSelected},
            {typeof (Case), OnConsumableSelected},
            {typeof (Consumable), OnConsumableSelected},
            {typeof (Scheme), OnConsumableSelected}
        };
        // Each subscription here is removed in OnDestroy; adding another event means adding its
        // removal there too.
        MenuEvents.SlotSelected += OnSlotSelected;
        MenuEvents.ItemRemoved += OnItemRemoved;
        MenuEvents.CaseEndOpening += OnCaseEndOpening;
        MenuEvents.AddCash += OnAddCash;
        MenuEvents.AddPicklocks += OnAddPicklocks;
    }

    /// <summary>
    /// Selection is ignored while the craft panel is open. A null slot means deselection: every
    /// visible stat panel slides out, the footer is disabled and the caption drops back. Otherwise
    /// the type handler runs first, and then the caption panel slides to its position.
    /// </summary>
    public void OnSlotSelected(Slot slot)
    {
        if (MenuUIManager.Instance.craftPanel.gameObject.activeSelf)
            return;

        selectedSlot = slot;
        if (slot == null)
        {
            menu.footerButton.interactable = false;

            // The last two arguments are the pivot used for the slide; hidden panels on the right
            // use (0,0) and those on the left use (1,0).
            if (menu.selectedItemPanel.gameObject.activeSelf)
                ItemPanelMoving(menu.selectedItemPanel, false, rightPoint, 0, 0);
            if (menu.equipedItemPanel.gameObject.activeSelf)
                ItemPanelMoving(menu.equipedItemPanel, false, leftPoint, 1, 0);

            if (menu.selectedPremiumItemPanel.gameObject.activeSelf)
                ItemPanelMoving(menu.selectedPremiumItemPanel, false, rightPoint, 0, 0);
            if (menu.equipedPremiumItemPanel.gameObject.activeSelf)
                ItemPanelMoving(menu.equipedPremiumItemPanel, false, leftPoint, 1, 0);

            if (menu.consumableItemPanel.gameObject.activeSelf)
                ItemPanelMoving(menu.consumableItemPanel, false, rightPoint, 0, 0);
            
            menu.captionPanel.pivot = new Vector2(0.5f, 0);
            StartCoroutine(MenuUIManager._Show(menu.captionPanel, menu.captionPosition - new Vector3(0, 5), true));
            return;
        }
        itemName.text = slot.item.name;
        onSlotSelectedMethods[slot.item.GetType()].Invoke();
        ItemPanelMoving(menu.captionPanel, true, menu.captionPosition, 0.5f, 1f);
    }

    /// <summary>
    /// Four layouts are chosen by whether the selected item is the equipped one and whether the
    /// item ids are below 16. The regular panels show a stat comparison through
    /// DisplayWearableItem's second argument, and the premium panels have none. The right side
    /// shows the selection and the left side shows what is equipped, and panels not needed are slid
    /// out.
    /// </summary>
    private void OnWearableSelected()
    {
        menu.footerButton.interactable = true;

        if (menu.consumableItemPanel.gameObject.activeSelf)
            ItemPanelMoving(menu.consumableItemPanel, false, rightPoint, 0, 0);

        // Items are compared, not slots, so selecting the equipped item reached through a
        // different slot object still counts as the equipped one.
        if (equipedSlot != null && selectedSlot.item == equipedSlot.item)
        {
            menu.SetFooterButton("Unequip", UnequipItem);

            if (equipedSlot.item.id < 16)
            {
                equipedItemPanel.DisplayWearableItem(equipedSlot, null);
                equipedItemPanel.ClearDifference();
                if (!menu.equipedItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.equipedItemPanel, true, leftPoint, 0);

                if (menu.equipedPremiumItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.equipedPremiumItemPanel, false, leftPoint, 1);
            }
            else
            {
                equipedPremiumItemPanel.DisplayPremiumWearableItem(equipedSlot);
                if (!menu.equipedPremiumItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.equipedPremiumItemPanel, true, leftPoint, 0);

                if (menu.equipedItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.equipedItemPanel, false, leftPoint, 1);
            }

            if (menu.selectedItemPanel.gameObject.activeSelf)
                ItemPanelMoving(menu.selectedItemPanel, false, rightPoint, 0, 0);
            if (menu.selectedPremiumItemPanel.gameObject.activeSelf)
                ItemPanelMoving(menu.selectedPremiumItemPanel, false, rightPoint, 0, 0);
        }
        else
        {
            menu.SetFooterButton("Equip", EquipItem);

            if (selectedSlot.item.id < 16)
            {
                selectedItemPanel.DisplayWearableItem(selectedSlot, equipedSlot);
                if (!menu.selectedItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.selectedItemPanel, true, rightPoint, 1);

                if (menu.selectedPremiumItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.selectedPremiumItemPanel, false, rightPoint, 0, 0);

                if (equipedSlot != null)
                {
                    if (equipedSlot.item.id < 16)
                    {
                        equipedItemPanel.DisplayWearableItem(equipedSlot, selectedSlot);
                        if (!menu.equipedItemPanel.gameObject.activeSelf)
                            ItemPanelMoving(menu.equipedItemPanel, true, leftPoint, 0);
                    }
                    else
                    {
                        // The equipped item is premium, so there are no comparable stats and the
                        // selected panel's comparison is cleared.
                        selectedItemPanel.ClearDifference();
                        equipedPremiumItemPanel.DisplayPremiumWearableItem(equipedSlot);
                        if (!menu.equipedPremiumItemPanel.gameObject.activeSelf)
                            ItemPanelMoving(menu.equipedPremiumItemPanel, true, leftPoint, 0);
                    }
                }
                else
                {
                    selectedItemPanel.ClearDifference();
                    if (menu.equipedItemPanel.gameObject.activeSelf)
                        ItemPanelMoving(menu.equipedItemPanel, false, leftPoint, 1);
                }
            }
            else
            {
                selectedPremiumItemPanel.DisplayPremiumWearableItem(selectedSlot);
                if (!menu.selectedPremiumItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.selectedPremiumItemPanel, true, rightPoint, 1);

                if (menu.selectedItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.selectedItemPanel, false, rightPoint, 0, 0);

                if (equipedSlot != null)
                {
                    if (equipedSlot.item.id < 16)
                    {
                        equipedItemPanel.DisplayWearableItem(equipedSlot, null);
                        equipedItemPanel.ClearDifference();
                        if (!menu.equipedItemPanel.gameObject.activeSelf)
                            ItemPanelMoving(menu.equipedItemPanel, true, leftPoint, 0);
                    }
                    else
                    {
                        equipedPremiumItemPanel.DisplayPremiumWearableItem(equipedSlot);
                        if (!menu.equipedPremiumItemPanel.gameObject.activeSelf)
                            ItemPanelMoving(menu.equipedPremiumItemPanel, true, leftPoint, 0);
                    }
                }
                else if (menu.equipedPremiumItemPanel.gameObject.activeSelf)
                    ItemPanelMoving(menu.equipedPremiumItemPanel, false, leftPoint, 1);
            }
        }
    }

    /// <summary>
    /// Shared by cases, consumables and schemes. All wearable panels are hidden and the consumable
    /// panel is shown. Only a Case gets an enabled footer ("Show"), and the other types leave the
    /// footer disabled.
    /// </summary>
    private void OnConsumableSelected()
    {
        consumablePanel.DisplayConsumableItem(selectedSlot, selectedSlot.item);

        if (menu.selectedItemPanel.gameObject.activeSelf)
            ItemPanelMoving(menu.selectedItemPanel, false, rightPoint, 0, 0);
        if (menu.equipedItemPanel.gameObject.activeSelf)
            ItemPanelMoving(menu.equipedItemPanel, false, leftPoint, 1, 0);

        if (menu.selectedPremiumItemPanel.gameObject.activeSelf)
            ItemPanelMoving(menu.selectedPremiumItemPanel, false, rightPoint, 0, 0);
        if (menu.equipedPremiumItemPanel.gameObject.activeSelf)
            ItemPanelMoving(menu.equipedPremiumItemPanel, false, leftPoint, 1, 0);

        if (!menu.consumableItemPanel.gameObject.activeSelf)
            ItemPanelMoving(menu.consumableItemPanel, true, rightPoint, 1, 0);

        if (selectedSlot.item is Case)
        {
            menu.footerButton.interactable = true;
            menu.SetFooterButton("Show", ShowCase);
        }
        else
            menu.footerButton.interactable = false;
    }

    /// <summary>
    /// Sets the pivot before starting the slide, because the pivot decides which edge of the panel
    /// lands on the point. The coroutine runs on the menu object rather than on this component.
    /// </summary>
    public void ItemPanelMoving(RectTransform rect, bool active, Vector3 point, float pivotX, float pivotY = 0)
    {
        rect.pivot = new Vector2(pivotX, pivotY);
        menu.StartCoroutine(MenuUIManager._Show(rect, point, active));
    }

    /// <summary>
    /// Any IConsumable that matches an existing slot's concrete type and id returns that slot, and
    /// no new slot or count change is made here. Wearables always get a new slot, so the same
    /// wearable can appear several times. A new slot joins the shared toggle group and is active
    /// whatever filter is set.
    /// </summary>
    public Slot CreateSlot(Item item)
    {
        if (item is IConsumable)
        {
            var itemType = item.GetType();
            var consumable = slots.Where(s => s.item.GetType() == itemType).FirstOrDefault(s => s.item.id == item.id);
            if (consumable != null)
                return consumable;
            if (item is Consumable)
                backpack.Add(item);
        }
        var slotObject = Instantiate(slotButtonPrefab);

        var rectTransform = slotObject.GetComponent<RectTransform>();
        rectTransform.SetParent(slotGroup.transform);
        // Reset after SetParent, which keeps the world transform by default and would otherwise
        // leave the slot scaled and offset for the new parent.
        rectTransform.localScale = Vector3.one;
        rectTransform.localPosition = Vector3.zero;

        var slot = slotObject.GetComponent<Slot>();
        slot.toggle.group = slotGroup;
        slots.Add(slot);
        slot.item = item;

        rectTransform.SetSiblingIndex(slots.Count - 1);

        if (emptyText.enabled)
            emptyText.enabled = false;

        return slot;
    }

    /// <summary>
    /// Clears selectedSlot first so that later OnSlotSelected(selectedSlot) calls take the null
    /// path. Then it reapplies the filter so the empty label reflects the new count.
    /// </summary>
    public void RemoveSlot(Slot slot)
    {
        if (slot == selectedSlot)
            selectedSlot = null;
        slots.Remove(slot);
        Destroy(slot.gameObject);
        Filter();
    }

    /// <summary>
    /// Moves the equipped mark by clearing every slot's mark and then marking the selection, so
    /// only one mark is ever lit. It re-runs selection so the panels and footer switch to the
    /// Unequip layout.
    /// </summary>
    public void EquipItem()
    {
        equipedSlot = selectedSlot;
        equipedItem = equipedSlot.item as Wearable;
        for (var i = 0; i < slots.Count; i++)
            slots[i].mark.enabled = false;
        selectedSlot.mark.enabled = true;

        if (equipedOutfit == null)
        {
            characterSkin.sharedMesh = equipedItem.Mesh;
            characterSkin.sharedMaterial = equipedItem.Material;
        }
        SLManager.SetEquipedItem(equipedItem);
        audioSource.PlayOneShot(wearSound);
        OnSlotSelected(selectedSlot);
    }

    public void UnequipItem()
    {
        equipedSlot = null;
        equipedItem = null;
        // The null check covers the trade path, where RemoveSlot has already cleared the selection
        // before UnequipItem runs.
        if(selectedSlot != null)
            selectedSlot.mark.enabled = false;

        SLManager.SetEquipedItem(null);
        if (equipedOutfit == null)
        {
            characterSkin.sharedMesh = defaultOutfit.Mesh;
            characterSkin.sharedMaterial = defaultOutfit.Material;
        }
        OnSlotSelected(selectedSlot);
    }

    /// <summary>
    /// Case item ids are reduced modulo the zone count, so every case of the same zone shares one
    /// prefab and one security value. The work is split around fades: the camera switch,
    /// description panel and auto-open reset run only once the screen is black, and the
    /// empty-picklocks notice appears after it fades back in.
    /// </summary>
    public void ShowCase()
    {
        var casePrefab = casePrefabs[selectedSlot.item.id % SLManager.ZONE_COUNT];
        casePrefab.gameObject.SetActive(true);
        PicklockTimer.caseSafety = casePrefab.security;

        menu.ShowInventory(true);
        menu.SetFooterButton("Open", StartOpeningCase);
        menu.SetBackButton(true, true, () => HideCase(casePrefab));

        // Opening by picklock needs at least one picklock; SetCaseAutoOpen can enable the footer
        // later when crystals are used instead.
        if (picklockCount > 0)
            menu.footerButton.interactable = true;
        else
            menu.footerButton.interactable = false;

        var chamberAnimation = new UnityEngine.Events.UnityAction(() =>
        {
            CameraControl.Instance.mainCamera.enabled = false;
            caseCamera.gameObject.SetActive(true);
            caseDescription.pivot = new Vector2(0, 0.5f);
            menu.StartCoroutine(MenuUIManager._Show(caseDescription, new Vector2(Screen.height * 0.1f, Screen.height * 0.5f), true));

            menu.picklocksTradeButton.interactable = false;
            menu.crystalButton.interactable = false;

            caseAutoOpenPanel.gameObject.SetActive(true);
            caseAutoOpenPanel.isOn = false;
            caseAutoOpenPrice.text = CaseAutoOpenPrice.ToString();

            BlackPanel.FadeFromBlack(0.5f, () =>
            {
                // The notice shows only while the saved status flag is set, and closing it clears
                // the flag.
                if (picklockCount == 0 && SLManager.GetPicklocksOutStatus())
                {
                    var header = LangManager.GetString("MB_PicklocksEmptyHeader");
                    var body = LangManager.GetString("MB_PicklocksEmptyMessage");
                    UnityEngine.Events.UnityAction onDestroy = () => SLManager.SetPicklocksOutStatus(false);
                    MessageBox.Show(header, body, onDestroy, true);
                }
            });
        });

        BlackPanel.FadeToBlack(0.5f, chamberAnimation);
    }

    /// <summary>
    /// Reverses ShowCase behind a fade to black. Filter is reapplied because slots may have been
    /// added or removed while the case was open, and re-checking the selected slot's toggle
    /// rebuilds its panels. The description slides out at once if it is still visible.
    /// </summary>
    public void HideCase(CasePrefab casePrefab)
    {
        var preparing = new UnityEngine.Events.UnityAction(() =>
        {
            casePrefab.gameObject.SetActive(false);
            CameraControl.Instance.mainCamera.enabled = true;
            caseCamera.gameObject.SetActive(false);
            caseAutoOpenPanel.gameObject.SetActive(false);

            Filter();

            menu.picklocksTradeButton.interactable = true;
            menu.crystalButton.interactable = true;

            menu.ShowInventory(true);
            if (selectedSlot != null)
                selectedSlot.toggle.isOn = true;
            PicklockTimer.Instance.canvasGroup.alpha = 0;

            BlackPanel.FadeFromBlack(0.5f);
        });

        BlackPanel.FadeToBlack(0.5f, preparing);
        menu.SetBackButton(true, true, () => MenuEvents.OnMenuBack());
        if(caseDescription.gameObject.activeSelf)
        {
            caseDescription.pivot = new Vector2(1, 0.5f);
            menu.StartCoroutine(MenuUIManager._Show(caseDescription, new Vector2(0, Screen.height * 0.5f), true));
        }
    }

    /// <summary>
    /// With auto-open on, the zone price is paid in crystals and the case opens as a success
    /// without picking. For example, 3 crystals against a price of 5 shows a notice and keeps the
    /// footer enabled. Otherwise the description slides away and the case camera either starts the
    /// picking or first moves in.
    /// </summary>
    public void StartOpeningCase()
    {
        if (caseAutoOpen)
        {
            var price = CaseAutoOpenPrice;
            if (cashCount < price)
            {
                string header = LangManager.GetString("MB_NotificationHeader");
                string message = LangManager.GetString("MB_NotEnoughCrystals");
                MessageBox.Show(header, message);
                menu.SetBackButton(true, true, null);
                menu.footerButton.interactable = true;
            }
            else
            {
                menu.SetBackButton(true, false, null);
                menu.footerButton.interactable = false;
                // Spending goes through the event, so OnAddCash lowers cashCount, refreshes the UI
                // and updates SLManager.
                MenuEvents.OnAddCash(-price);

                if (PicklockTimer.Instance.canvasGroup.alpha != 0)
                    MenuUIManager.Instance.StartCoroutine(Utilities.Utils.FadeOut(PicklockTimer.Instance.canvasGroup, 0.5f, () => MenuEvents.OnCaseEndOpening(true)));
                else
                    MenuEvents.OnCaseEndOpening(true);
            }
        }
        else
        {
            menu.SetBackButton(true, false, null);
            menu.footerButton.interactable = false;
            menu.StartCoroutine(MenuUIManager._Show(caseDescription, new Vector2(0, Screen.height * 0.5f), true));
            caseDescription.pivot = new Vector2(1, 0.5f);

            if (caseCamera.cameraIn)
                MenuEvents.OnCaseStartOpening();
            else
                caseCamera.CameraIn();
        }
    }

    /// <summary>
    /// On success, one case is used up and opened for its reward. A Wearable or Scheme gets a slot,
    /// while picklocks and crystals are added to the counts. Rewards of any other type are ignored
    /// here. The camera then returns and the case view closes. On failure, one picklock is
    /// consumed, and the footer stays enabled only if picklocks remain.
    /// </summary>
    public void OnCaseEndOpening(bool success)
    {
        if (success)
        {
            var casePrefab = casePrefabs[selectedSlot.item.id % SLManager.ZONE_COUNT];
            var _case = selectedSlot.item as Case;

            _case.count--;

            Item item = _case.Open(_case.id);
            if(!caseAutoOpen)
                SLManager.ChestOpen();

            SLManager.DeleteItem(_case);
            
            // Type.ToString() gives the full type name, so these labels match only types declared
            // outside any namespace.
            switch (item.GetType().ToString())
            {
                case "Wearable":
                    CreateSlot(item);
                    SLManager.SetWearable(item as Wearable);
                    break;
                case "Picklock":
                    var picklock = item as Picklock;
                    OnAddPicklocks(picklock.count);
                    SLManager.AddCollectedPicklocks(picklock.count);
                    break;
                case "Cash":
                    var cash = item as Cash;
                    MenuEvents.OnAddCash(cash.count);
                    SLManager.AddCollectedCrystals(cash.count);
                    break;
                case "Scheme":
                    CreateSlot(item);
                    SLManager.SetScheme(item as Scheme);
                    break;
            }

            if (_case.count == 0)
            {
                // Re-saves the equipped item after the save changes, as the trade and remove paths
                // also do after DeleteItem.
                SLManager.SetEquipedItem(equipedItem);
                RemoveSlot(selectedSlot);
            }
            else
                selectedSlot.countText.text = _case.count.ToString();

            casePrefab.PlayOpenAnimation();
            audioSource.PlayOneShot(openCaseSound);
            caseCamera.CameraOut(item, () => HideCase(casePrefab));
        }
        else
        {
            picklockCount--;
            UpdateUI();
            SLManager.SetPicklocks(picklockCount);
            SLManager.BreakPicklock();
            if (picklockCount > 0)
                menu.footerButton.interactable = true;
            else if(SLManager.GetPicklocksOutStatus())
            {
                string header = LangManager.GetString("MB_PicklocksEmptyHeader");
                string body = LangManager.GetString("MB_PicklocksEmptyMessage");
                UnityEngine.Events.UnityAction onDestroy = () => SLManager.SetPicklocksOutStatus(false);
                MessageBox.Show(header, body, onDestroy, true);
            }
            menu.SetBackButton(true, true, null);
        }
        MenuEvents.OnStatsUpdate();
    }

    /// <summary>
    /// A ToggleGroup refuses to leave every toggle off unless allowSwitchOff is true, so it is
    /// raised just for the reset and then restored.
    /// </summary>
    public void ClearSelection()
    {
        slotGroup.allowSwitchOff = true;
        slotGroup.SetAllTogglesOff();
        slotGroup.allowSwitchOff = false;
    }

    /// <summary>
    /// Sells a regular wearable for picklocks equal to its value. The slot is removed before the
    /// equip check, so selectedSlot may already be null. The item is compared by reference with
    /// equipedItem to decide whether to unequip.
    /// </summary>
    public void OnItemTraded(Slot slot)
    {
        var item = slot.item as Wearable;
        var value = item.value;
        OnAddPicklocks(value);

        RemoveSlot(slot);
        SLManager.DeleteItem(item);
        SLManager.AddCollectedPicklocks(value);

        if (equipedSlot != null && item == equipedItem)
        {
            UnequipItem();
        }
        else
        {
            SLManager.SetEquipedItem(equipedItem);
            OnSlotSelected(selectedSlot);
        }

        if (item.Id == SLManager.GetEquipedOutfitItemId())
        {
            // Other copies of the same wearable can still be in slots, so the outfit is taken off
            // only when no slot holds a wearable with this Id.
            var hasOutfit = slots.Select(s => s.item).OfType<Wearable>().Any(w => w.Id == item.Id);
            if (!hasOutfit )
            {
                SLManager.SetEquipedOutfitItem(-1);
                TakeOffOutfit();
            }
        }

        MenuEvents.OnStatsUpdate();
    }

    /// <summary>
    /// Same flow as OnItemTraded, but the value is paid out in crystals through the AddCash event
    /// and is not recorded as collected.
    /// </summary>
    public void OnPremiumItemTraded(Slot slot)
    {
        var item = slot.item as Wearable;
        var value = item.value;
        MenuEvents.OnAddCash(value);

        RemoveSlot(slot);
        SLManager.DeleteItem(item);

        if (equipedSlot != null && item == equipedItem)
        {
            UnequipItem();
        }
        else
        {
            SLManager.SetEquipedItem(equipedItem);
            OnSlotSelected(selectedSlot);
        }

        if (item.Id == SLManager.GetEquipedOutfitItemId())
        {
            var hasOutfit = slots.Select(s => s.item).OfType<Wearable>().Any(w => w.Id == item.Id);
            if (!hasOutfit)
            {
                SLManager.SetEquipedOutfitItem(-1);
                TakeOffOutfit();
            }
        }

        MenuEvents.OnStatsUpdate();
    }

    /// <summary>
    /// The cast to IConsumable throws InvalidCastException for other items, so only stackable slots
    /// can be removed this way. Setting count to 0 discards the whole stack.
    /// </summary>
    public void OnItemRemoved(Slot slot)
    {
        var item = slot.item;
        ((IConsumable)item).count = 0;
        SLManager.DeleteItem(item);
        SLManager.SetEquipedItem(equipedItem);
        RemoveSlot(slot);
        OnSlotSelected(selectedSlot);
        if(item is Consumable)
            backpack.Remove(item);
    }

    public void UpdateUI()
    {
        picklockText.text = string.Format("{0}", picklockCount);
        cashText.text = string.Format("{0}", cashCount);
        MenuEvents.OnStatsUpdate();
    }

    /// <summary>
    /// Handler for MenuEvents.AddCash; a negative count spends crystals.
    /// </summary>
    private void OnAddCash(int count)
    {
        cashCount += count;
        UpdateUI();
        SLManager.AddCash(count);
    }

    private void OnAddPicklocks(int count)
    {
        picklockCount += count;
        UpdateUI();
        SLManager.AddPicklocks(count);
    }

    /// <summary>
    /// The slider value is a whole number of crystals. Picking 3 removes 30 picklocks and adds 3
    /// crystals. picklockCount is lowered before the cash event, so the UpdateUI inside OnAddCash
    /// also refreshes the picklock label.
    /// </summary>
    public void OnPicklocksTrade()
    {
        var crystalsCount = (int) picklocksTradeSlider.value;
        var price = crystalsCount*CRYSTAL_PRICE;
        picklockCount -= price;
        SLManager.AddCollectedCrystals(crystalsCount);
        MenuEvents.OnAddCash(crystalsCount);

        SLManager.SetPicklocks(picklockCount);

        ResetPicklocksTradePanel();
    }

    public void ResetPicklocksTradePanel()
    {
        picklocksTradePrice.text = "0";
        picklocksTradeSlider.value = 0;
        // Integer division caps the purchase at what the picklocks cover: 47 picklocks allows at
        // most 4 crystals.
        picklocksTradeSlider.maxValue = picklockCount / CRYSTAL_PRICE;
    }

    public void OnPicklocksSliderValueChanged(float value)
    {
        picklocksTradeCount.text = value.ToString();
        picklocksTradePrice.text = (value*CRYSTAL_PRICE).ToString();

        // Trading zero crystals is not allowed, so the footer is enabled only for a value above 0.
        if (value == 0)
            menu.footerButton.interactable = false;
        else
            menu.footerButton.interactable = true;
    }

    /// <summary>
    /// Returns one IOutfit per Id, keeping the first in slot order, so duplicate wearables show up
    /// once.
    /// </summary>
    public IOutfit[] GetDistinctOutfit()
    {
        var results = slots.Select(slot => slot.item).OfType<IOutfit>().GroupBy(_w => _w.Id, (key, group) => group.First());
        return results.ToArray();
    }

    /// <summary>
    /// Changes only the look and the static field and saves nothing. While equipedOutfit is set,
    /// EquipItem and UnequipItem leave the skin alone.
    /// </summary>
    public void Outfit(IOutfit outfit)
    {
        characterSkin.sharedMesh = outfit.Mesh;
        characterSkin.sharedMaterial = outfit.Material;
        equipedOutfit = outfit;
    }

    /// <summary>
    /// Falls back to the equipped wearable's look, or to the default outfit if nothing is equipped.
    /// </summary>
    public void TakeOffOutfit()
    {
        if (equipedItem == null)
        {
            characterSkin.sharedMesh = defaultOutfit.Mesh;
            characterSkin.sharedMaterial = defaultOutfit.Material;
        }
        else
        {
            characterSkin.sharedMesh = equipedItem.Mesh;
            characterSkin.sharedMaterial = equipedItem.Material;
        }
        equipedOutfit = null;
    }

    /// <summary>
    /// Guarded because MenuUIManager.Instance may be null when this component is enabled or
    /// disabled.
    /// </summary>
    public void OnDisable()
    {
        if(MenuUIManager.Instance != null)
            MenuUIManager.Instance.footerShadow.SetActive(true);
    }

    public void OnEnable()
    {
        if (MenuUIManager.Instance != null)
            MenuUIManager.Instance.footerShadow.SetActive(false);
    }

    public void OnDestroy()
    {
        MenuEvents.SlotSelected -= OnSlotSelected;
        MenuEvents.ItemRemoved -= OnItemRemoved;
        MenuEvents.CaseEndOpening -= OnCaseEndOpening;
        MenuEvents.AddCash -= OnAddCash;
        MenuEvents.AddPicklocks -= OnAddPicklocks;
    }

    /// <summary>
    /// Only stores the choice; call Filter() or Filter(true) to apply it.
    /// </summary>
    public void SetFilter(int f)
    {
        filter = (FilterType) f;
    }

    /// <summary>
    /// Toggle callbacks also fire when a toggle turns off, so only the one turning on re-filters.
    /// It then scrolls back to the start and clears the selection and its panels.
    /// </summary>
    public void Filter(bool isOn)
    {
        if(!isOn) return;

        Filter();

        scrollRect.horizontalNormalizedPosition = 0.001f;

        OnSlotSelected(null);
        ClearSelection();
    }

    /// <summary>
    /// Shows the slots that match the current filter and uses their count to toggle the empty
    /// label. The Consumables filter also includes schemes. A filter value with no case here leaves
    /// the slots as they are and reports the list as empty.
    /// </summary>
    public void Filter()
    {
        int cnt = 0;

        switch (filter)
        {
            case FilterType.All:
                for (var i = 0; i < slots.Count; i++)
                    slots[i].gameObject.SetActive(true);
                cnt = slots.Count;
                break;
            case FilterType.Wearables:
                cnt = FilterByType(typeof (Wearable));
                break;
            case FilterType.Cases:
                cnt = FilterByType(typeof (Case));
                break;
            case FilterType.Consumables:
                cnt = FilterByType(typeof (Consumable), typeof (Scheme));
                break;
            case FilterType.Schemas:
                cnt = FilterByType(typeof (Scheme));
                break;
            case FilterType.WearablesAndSchemas:
                cnt = FilterByType(new[]{ typeof(Wearable), typeof(Scheme) }, true);
                break;
        }

        emptyText.enabled = (cnt == 0);
    }

    /// <summary>
    /// Matches exact runtime types. Wearables with at least one ability are hidden and not counted.
    /// For example, 3 wearables, one of them with an ability, plus 2 cases give a Wearables count
    /// of 2.
    /// </summary>
    private int FilterByType(params System.Type[] type)
    {
        var counter = 0;
        for (var i = 0; i < slots.Count; i++)
        {
            if (type.Contains(slots[i].item.GetType()))
            {
                slots[i].gameObject.SetActive(true);
                counter++;
            }
            else
                slots[i].gameObject.SetActive(false);
            
            if (slots[i].gameObject.activeSelf && slots[i].item is Wearable && ((Wearable) slots[i].item).ability.Length > 0)
            {
                counter--;
                slots[i].gameObject.SetActive(false);
            }
        }

        return counter;
    }

    /// <summary>
    /// Chosen when a bool is passed. Unlike the params overload, it hides and subtracts every
    /// wearable with abilities, whether or not the type check left it visible.
    /// </summary>
    private int FilterByType(System.Type[] type, bool premium)
    {
        var counter = 0;
        for (var i = 0; i < slots.Count; i++)
        {
            if (type.Contains(slots[i].item.GetType()))
            {
                slots[i].gameObject.SetActive(true);
                counter++;
            }
            else
                slots[i].gameObject.SetActive(false);

            if (slots[i].item is Wearable && ((Wearable)slots[i].item).ability.Length > 0)
            {
                counter--;
                slots[i].gameObject.SetActive(false);
            }
        }

        return counter;
    }

    /// <summary>
    /// Adaptive items are rebuilt from their premium prefab for the current zone. With 12 regular
    /// wearables, id 13 reads premiumItemPrefabs[1].
    /// </summary>
    public static Wearable GetEquipedWearable()
    {
        if (equipedItem == null)
            return null;

        if (equipedItem.adaptive)
        {
            return Instance.premiumItemPrefabs[equipedItem.id - Instance.itemPrefabs.Count].Adapt((int)LevelInfo.zone);
        }
        else
            return equipedItem;
    }

    /// <summary>
    /// Keeps opening the case until it yields a Wearable, so the case must be able to produce one.
    /// The new slot is set up for dragging into the craft view, and the craft inventory is
    /// refreshed when it exists.
    /// </summary>
    public void AddItem(int caseId)
    {
        var _case = casePrefabs[caseId]._case;
        Item item;

        do
        {
            item = _case.Open(_case.id);
        } while (!(item is Wearable));

        var slot = CreateSlot(item);
        
        slot.GetComponent<Image>().raycastTarget = false;
        slot.GetComponent<DragHandler>().enabled = true;
        slot.GetComponent<DragHandler>().image = MenuUIManager.Instance.craftDragableIcon;

        if (CraftInventoryControll.Instance != null)
            CraftInventoryControll.Instance.UpdtateSlots();

        SLManager.SetWearable(item as Wearable);
    }

    /// <summary>
    /// Turning it on enables the footer only when cashCount covers the price, and otherwise leaves
    /// the footer as it was. Turning it off goes back to the picklock rule.
    /// </summary>
    public void SetCaseAutoOpen(bool isOn)
    {
        caseAutoOpen = isOn;

        if (isOn)
        {
            if (cashCount >= CaseAutoOpenPrice)
                menu.footerButton.interactable = true;
        }
        else
            menu.footerButton.interactable = picklockCount > 0;
    }
}
