/*
 * Builds the "Menu" scene in code through the B helpers: a managers object, the 3D room with its
 * cameras and clickable objects, and a UI canvas whose components get their references assigned
 * directly instead of found at run time. Build makes the objects in order, and the helper methods
 * below it do the repeated work: panels, groups, scroll views, option toggles, filter rows, item
 * panels, the message box and the prefabs the UI instantiates. The static ui field ties them
 * together. Build sets it once the canvas exists, and the helpers that take no parent then put
 * their objects under it. The item data from ItemPrefabs.Build feeds the inventory, shop and
 * outfits. The case copies made here are the same objects in both the inventory's casePrefabs and
 * the shop's items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using B = global::Build;

// The "Menu" scene as the editor holds it: the game's components wired together, blank art (null sprites, meshes and clips).
// Hierarchy order is wake and start order: the save loads (SLManager.Start) before the rest start.
// Panels shown later start active with DisableAfterLoad, so their objects wake, their Lang texts translate and the code finds them.
public static class MenuScene
{
    static Transform ui;

    public static void Build()
    {
        // Its lists (wearables, crafted and premium wearables, consumables, cases, schemes,
        // outfits) are wired into Inventory, ShopController and OutfitControl further down.
        var data = ItemPrefabs.Build();
        var mixer = new AudioMixer();

        // Managers: SLManager picks the language, LangManager loads it before anything reads a string.
        var managers = B.Obj("Managers");
        managers.AddComponent<SLManager>();
        managers.AddComponent<MenuEvents>();
        managers.AddComponent<LangManager>();
        var music = managers.AddComponent<MusicManager>();
        music.mixer = mixer;
        music.source = managers.AddComponent<AudioSource>();
        // A one-slot array holding a null clip, matching the blank art of the rest of the scene.
        music.music = new AudioClip[1];
        // A straight line from -80 at 0 to 0 at 1. Evaluating it at 0.5, for example, gives -40.
        music.curve = AnimationCurve.Linear(0, -80, 1, 0);
        managers.AddComponent<Purchaser>();

        B.Obj("Directional light").AddComponent<Light>();

        // The room: camera, player, the things to pick, the lamp, the statistics board, the case chamber.
        var camObj = B.Obj("Main Camera", null, "MainCamera");
        var cam = camObj.AddComponent<Camera>();
        camObj.transform.position = new Vector3(0, 1.5f, -5);

        var room = B.Obj("Room").transform;
        var playerObj = B.Obj("Player", room);
        var anim = playerObj.AddComponent<Animator>();
        // Both poses get an infinite length, so neither runs out on its own. The player stays in
        // whichever one is played until another Play.
        foreach (var s in new[] { "sitIdleMain", "standIdleMain" }) anim.AddState(s, float.PositiveInfinity);
        anim.Play("sitIdleMain");
        var player = playerObj.AddComponent<MenuPlayerAnimationController>();
        var skin = B.Add<SkinnedMeshRenderer>("Body", playerObj.transform);

        var camControl = camObj.AddComponent<CameraControl>();
        camControl.mainCamera = cam;
        camControl.player = player;
        camControl.audioSource = camObj.AddComponent<AudioSource>();

        // Each pair is an object name and the tag passed as B.Obj's third argument, the same slot
        // that gives the camera its "MainCamera" tag.
        var picks = new[] { ("Map", "MenuMap"), ("Wardrobe", "MenuInventory"), ("Terminal", "MenuShop"), ("Mirror", "MenuOutfit") };
        for (int i = 0; i < picks.Length; i++)
        {
            var g = B.Obj(picks[i].Item1, room, picks[i].Item2);
            // x = -3 + 2i spreads the four objects 2 apart: Map at -3, Wardrobe at -1, Terminal at
            // 1, Mirror at 3.
            g.transform.position = new Vector3(-3 + 2 * i, 1, 0);
            // A unit box collider gives each object something a ray can hit when it is picked.
            g.AddComponent<BoxCollider>().size = Vector3.one;
            g.AddComponent<MenuSelection>();
        }

        var glow = B.Add<SpriteRenderer>("Glow", room);
        var streak = B.Add<ParticleSystem>("Streak", room);

        // The case chamber: the zones' cases as scene objects (CasePrefab.Start names them and puts them away), each with its opening animation.
        var chamber = B.Obj("CaseChamber", room).transform;
        var cases = data.cases.Select(c =>
        {
            var copy = Object.Instantiate(c, chamber);
            // Instantiate gives the copy a "(Clone)" suffix, so the source's name is copied back.
            copy.name = c.name;
            // Each copy gets its own animator with an "Open" state one second long.
            copy.gameObject.AddComponent<Animator>().AddState("Open", 1);
            return copy;
        }).ToList();
        var caseCamera = B.Obj("CaseCamera", room);
        caseCamera.AddComponent<Camera>();
        var caseCameraControl = caseCamera.AddComponent<CaseCameraControl>();
        caseCamera.SetActive(false);

        var outfitCamera = B.Obj("OutfitCamera", room);
        outfitCamera.transform.position = new Vector3(0, 1.5f, -5);
        outfitCamera.AddComponent<Camera>();
        var outfitCameraControl = outfitCamera.AddComponent<OutfitCameraControl>();
        outfitCameraControl.player = playerObj.transform;
        outfitCameraControl.glow = glow.transform;
        outfitCamera.SetActive(false);

        // ---- UI ----
        // The project's script execution order: Inventory and OutfitControl wake before MenuUIManager, so their panels (shown at
        // load) leave the footer shadow on; they stand before the canvas. Quality's listener starts before MenuUIManager applies
        // the saved quality.
        var inventoryPanel = Panel("InventoryPanel", null, true);
        var outfitPanel = Panel("OutfitPanel", null, true);
        // From here on, the Panel overload without a parent and the other helpers that read ui can
        // be used.
        ui = B.UI("UICanvas", null).transform;
        var footerShadow = B.Image("FooterShadow", ui).gameObject;
        footerShadow.AddComponent<UIShadowControl>();
        var menu = ui.gameObject.AddComponent<MenuUIManager>();
        menu.mixer = mixer;
        // MenuUIManager's public Sprite fields get blank sprites named after the fields.
        NameSprites(menu);

        // Header: title, crystals and picklocks with their trade buttons; caption (item name); footer with the main button.
        menu.headerPanel = Panel("Header");
        menu.headerText = B.Text("HeaderText", menu.headerPanel);
        // The third argument of B.Button is the click action; buttons made without one, such as
        // the footer and back buttons, get no handler here.
        menu.crystalButton = B.Button("CrystalButton", menu.headerPanel, menu.ShowCrystalPanel);
        var cashText = B.Text("CashText", menu.headerPanel);
        menu.picklocksTradeButton = B.Button("PicklocksTradeButton", menu.headerPanel, menu.ShowPicklocksTradePanel);
        var picklockText = B.Text("PicklockText", menu.headerPanel);
        menu.captionPanel = Panel("Caption");
        var itemName = B.Text("ItemName", menu.captionPanel);
        menu.footerBG = B.Image("FooterBG", ui).gameObject.AddComponent<CanvasGroup>();
        menu.footerPanel = Panel("Footer");
        menu.footerButton = B.Button("FooterButton", menu.footerPanel);
        B.Text("FooterText", menu.footerButton.transform);
        menu.footerButton.interactable = false;
        menu.craftButton = B.Button("CraftButton", menu.footerPanel, menu.ShowCraftPanel);
        menu.footerShadow = footerShadow;
        menu.backButton = B.Button("BackButton", ui);
        menu.optionsButton = B.Button("OptionsButton", B.UI("OptionsButtonHolder", ui).transform, menu.Options);
        menu.zoomButton = B.Button("ZoomButton", ui);
        // Rt casts the button's transform to RectTransform, since the menu stores this button as
        // one. It starts hidden.
        menu.rewardedVideoButton = Rt(B.Button("RewardedVideoButton", ui, menu.ShowRewardedVideo));
        menu.rewardedVideoButton.gameObject.SetActive(false);

        // Map: ten zones (the pointer is the content's last child), ten levels (the tenth is the endless one), the difficulty.
        menu.zonePanel = Panel("ZonePanel", true);
        menu.zoneScrollRect = Scroll("Zones", menu.zonePanel, out var zoneContent);
        var zoneGroup = zoneContent.gameObject.AddComponent<ToggleGroup>();
        // One outline per zone, indexed by zone id. Each is made inside that zone's toggle and
        // hidden.
        menu.zoneOutlines = new GameObject[SLManager.ZONE_COUNT];
        for (int i = 0; i < SLManager.ZONE_COUNT; i++)
        {
            // All zone toggles share zoneGroup, so turning one on turns the others off.
            var t = B.Toggle("Zone" + i, zoneContent, zoneGroup);
            t.gameObject.AddComponent<LayoutElement>();
            var z = t.gameObject.AddComponent<Zone>();
            NameSprites(z);
            // The zone id is the loop index. The label key is "#" plus the ZoneType name cast from
            // that same index, so the enum's order must follow the zone order.
            z.id = i;
            z.levelCount = Level.LEVEL_COUNT;
            z.statusMark = B.Image("StatusMark", t.transform);
            z.label = B.Text("Label", t.transform, "#" + (ZoneType)i, true);
            z.lockedColor = Color.gray;
            menu.zoneOutlines[i] = B.UI("Outline", t.transform);
            menu.zoneOutlines[i].SetActive(false);
        }
        // Made after the loop, so it follows all ten zone toggles under the content.
        menu.zonesPointer = B.Image("ZonesPointer", zoneContent).gameObject;
        menu.zonesPointer.SetActive(false);

        menu.levelPanel = Panel("LevelPanel", true);
        Scroll("Content", menu.levelPanel, out var levelContent);
        var levelGroup = levelContent.gameObject.AddComponent<ToggleGroup>();
        for (int i = 0; i < Level.LEVEL_COUNT; i++)
        {
            var t = B.Toggle("Level" + i, levelContent, levelGroup);
            t.gameObject.AddComponent<LayoutElement>();
            var l = t.gameObject.AddComponent<Level>();
            NameSprites(l);
            l.id = i;
            l.toggle = t;
            l.statusMark = B.Image("StatusMark", t.transform);
            l.label = i < 9 ? B.Text("Label", t.transform, (i + 1).ToString()) : B.Text("Label", t.transform, "#Endless", true);
            l.lockedColor = Color.gray;
            if (i == 9) B.Text("Record", t.transform);
        }

        menu.difficultyPanel = Panel("DifficultyPanel", true);
        var difGroup = menu.difficultyPanel.gameObject.AddComponent<ToggleGroup>();
        // One toggle per difficulty, all in difGroup, each with a DifficultyToggle that knows its
        // value and its toggle.
        foreach (Difficulty d in new[] { Difficulty.Easy, Difficulty.Normal, Difficulty.Hard })
        {
            var t = B.Toggle(d + "DifficultyToggle", menu.difficultyPanel, difGroup);
            var dt = t.gameObject.AddComponent<DifficultyToggle>();
            dt.difficulty = d;
            dt.toggle = t;
            B.Text("Label", t.transform, "#" + d, true);
            // The listener ignores the new bool and calls ChangeDifficulty with this toggle's
            // DifficultyToggle. Switching inside the group calls it for the toggle going off as
            // well as the one going on. dt is a fresh variable in each iteration, so each lambda
            // keeps its own.
            t.onValueChanged.AddListener(_ => menu.ChangeDifficulty(dt));
        }

        // Options.
        menu.optionsPanel = Panel("OptionsPanel", true);
        OptionToggle("SoundToggle", menu.OnSoundChanged);
        OptionToggle("MusicToggle", menu.OnMusicChanged);
        // The quality and guide toggles are kept because each holds two images, one per state,
        // that the menu switches between.
        var quality = OptionToggle("QualityToggle", menu.OnQualityChanged);
        menu.qualityHighImage = B.Image("QualityHigh", quality);
        menu.qualityLowImage = B.Image("QualityLow", quality);
        var guide = OptionToggle("GuideToggle", menu.OnGuideChanged);
        menu.helpOnImage = B.Image("HelpOn", guide);
        menu.helpOffImage = B.Image("HelpOff", guide);
        // Only the button's image is kept, since the menu stores an Image for it.
        menu.languageImage = B.Button("LanguageButton", menu.optionsPanel, menu.OnLanguageChanged).image;
        menu.authenticateImage = B.Button("AuthenticateButton", menu.optionsPanel, menu.Authenticate).image;
        menu.achievementsButton = Rt(B.Button("AchievementsButton", menu.optionsPanel, menu.ShowAchievements));

        // Inventory: the slots' scroll view (CraftInventoryControll hears taps on it in craft mode), the item panels, the filters.
        menu.inventoryPanel = inventoryPanel;
        var inv = menu.inventoryPanel.gameObject.AddComponent<Inventory>();
        // The true argument makes a horizontal scroll view, so the slots lie in a
        // HorizontalLayoutGroup.
        inv.scrollRect = Scroll("Content", menu.inventoryPanel, out var slotContent, true);
        slotContent.gameObject.AddComponent<ToggleGroup>();
        inv.emptyText = B.Text("EmptyText", menu.inventoryPanel, "#InventoryEmpty", true);
        inv.itemPrefabs = data.wearables;
        inv.craftItemPrefabs = data.craftedWearables;
        inv.premiumItemPrefabs = data.premiumWearables;
        inv.consumablePrefabs = data.consumables;
        inv.casePrefabs = cases;
        inv.schemePrefabs = data.schemes;
        inv.slotButtonPrefab = SlotPrefab();
        inv.picklockText = picklockText;
        inv.cashText = cashText;
        inv.itemName = itemName;
        inv.characterSkin = skin;
        inv.mainCamera = cam;
        inv.caseCamera = caseCameraControl;
        inv.audioSource = ui.gameObject.AddComponent<AudioSource>();

        // The chained assignment stores the same StatsPanel in the inventory and, as a
        // RectTransform, in the menu. This one shows resists and value and has a
        // "SelectedItemPanelTrade" button bound to TradeItem.
        menu.selectedItemPanel = Rt(inv.selectedItemPanel = ItemPanel("SelectedItemPanel", true, true, "TradeItem"));
        menu.equipedItemPanel = Rt(inv.equipedItemPanel = ItemPanel("EquipedItemPanel", true, true, "TradeItem"));
        menu.selectedPremiumItemPanel = Rt(inv.selectedPremiumItemPanel = ItemPanel("SelectedPremiumItemPanel", false, true, "TradePremiumItem"));
        menu.equipedPremiumItemPanel = Rt(inv.equipedPremiumItemPanel = ItemPanel("EquipedPremiumItemPanel", false, true, "TradePremiumItem"));
        // Without resists or value, and with "RemoveItem", this panel gets only a description and
        // a "ConsumableItemPanelRemove" button.
        menu.consumableItemPanel = Rt(inv.consumablePanel = ItemPanel("ConsumableItemPanel", false, false, "RemoveItem"));
        var craftItemPanel = ItemPanel("CraftItemPanel", true, true, null);
        var craftPremiumItemPanel = ItemPanel("CraftPremiumItemPanel", false, true, null);
        var craftSchemePanel = ItemPanel("CraftSchemePanel", false, false, null);
        menu.craftItemPanel = Rt(craftItemPanel);
        menu.craftPremiumItemPanel = Rt(craftPremiumItemPanel);
        menu.craftSchemePanel = Rt(craftSchemePanel);

        // Both rows call the inventory's SetFilter and Filter. They differ only in which filters
        // they offer.
        menu.filterPanel = Filters("Filter", new[] { FilterType.All, FilterType.Wearables, FilterType.Cases, FilterType.Consumables },
            f => inv.SetFilter(f), inv.Filter);
        menu.craftFilterPanel = Filters("CraftFilter", new[] { FilterType.WearablesAndSchemas, FilterType.Wearables, FilterType.Schemas },
            f => inv.SetFilter(f), inv.Filter);

        // Case view: description, open-at-once toggle and its price, the lock-picking timer.
        inv.caseDescription = Panel("CaseDescription");
        B.Text("CaseDescriptionText", inv.caseDescription, "#CaseDescription", true);
        inv.caseAutoOpenPanel = B.Toggle("CaseAutoOpen", ui);
        // The toggle's bool goes straight to SetCaseAutoOpen. The toggle is a direct child of the
        // canvas and starts hidden.
        inv.caseAutoOpenPanel.onValueChanged.AddListener(inv.SetCaseAutoOpen);
        inv.caseAutoOpenPrice = B.Text("CaseAutoOpenPrice", inv.caseAutoOpenPanel.transform);
        inv.caseAutoOpenPanel.gameObject.SetActive(false);
        var timer = B.UI("PicklockTimer", ui);
        var timerGroup = timer.AddComponent<CanvasGroup>();
        // Alpha 0 keeps the timer invisible until something raises it through the canvas group
        // handed to PicklockTimer.
        timerGroup.alpha = 0;
        timer.AddComponent<PicklockTimer>().canvasGroup = timerGroup;

        // Picklocks-for-crystals trade and the crystal packs.
        menu.picklocksTradePanel = Group("PicklocksTradePanel");
        inv.picklocksTradeSlider = B.Slider("PicklocksTradeSlider", menu.picklocksTradePanel.transform, 0);
        // Whole numbers only, so OnPicklocksSliderValueChanged receives integer counts.
        inv.picklocksTradeSlider.wholeNumbers = true;
        inv.picklocksTradeSlider.onValueChanged.AddListener(inv.OnPicklocksSliderValueChanged);
        inv.picklocksTradeCount = B.Text("PicklocksTradeCount", menu.picklocksTradePanel.transform, "0");
        inv.picklocksTradePrice = B.Text("PicklocksTradePrice", menu.picklocksTradePanel.transform, "0");
        B.Text("PicklocksTradeLabel", menu.picklocksTradePanel.transform, "#PicklocksTrade", true);

        menu.crystalPanel = Group("CrystalPanel");
        var purchaser = managers.GetComponent<Purchaser>();
        var packs = new (string, UnityEngine.Events.UnityAction)[] { ("TinyPack", purchaser.BuyTinyCrystalPack), ("SmallPack", purchaser.BuySmallCrystalPack),
            ("MediumPack", purchaser.BuyMediumCrystalPack), ("LargePack", purchaser.BuyLargeCrystalPack), ("HugePack", purchaser.BuyHugeCrystalPack) };
        // One button per pack, named by the pair's first item and bound to its purchase method.
        foreach (var (name, buy) in packs) B.Button(name, menu.crystalPanel.transform, buy);

        // Crafting: three item slots and a scheme slot; the double tap on an inventory slot puts it in.
        menu.craftPanel = Group("CraftPanel");
        var craft = menu.craftPanel.gameObject.AddComponent<CraftManager>();
        var craftSlots = new CraftSlot[4];
        // Slots 0 to 2 are item slots named CraftItem0 to CraftItem2. Slot 3 is "CraftScheme" with
        // schemeSlot set. The CraftSlot sits on the icon image, not on the frame.
        for (int i = 0; i < 4; i++)
        {
            var frame = B.UI("CraftSlot" + i, menu.craftPanel.transform).transform;
            B.Image("Background", frame);
            var icon = B.Image(i < 3 ? "CraftItem" + i : "CraftScheme", frame);
            craftSlots[i] = icon.gameObject.AddComponent<CraftSlot>();
            craftSlots[i].schemeSlot = i == 3;
            craftSlots[i].select = B.UI("Select", frame);
            craftSlots[i].select.SetActive(false);
        }
        var craftControll = inv.scrollRect.gameObject.AddComponent<CraftInventoryControll>();
        craftControll.craftItemPanel = craftItemPanel;
        craftControll.craftPremiumItemPanel = craftPremiumItemPanel;
        craftControll.craftSchemePanel = craftSchemePanel;
        craftControll.scroll = inv.scrollRect;
        craftControll.enabled = false;
        // The list keeps the array order, so index 3 is the scheme slot.
        craft.craftSlots = craftSlots.ToList();
        craft.craftItems = new List<Wearable>();
        craft.craftControll = craftControll;
        menu.craftDescriptionPanel = Group("CraftDescriptionPanel");
        B.Text("CraftDescription", menu.craftDescriptionPanel.transform, "#CraftDescription", true);
        menu.craftDragableIcon = B.Image("CraftDragableIcon", ui);
        menu.craftDragableIcon.gameObject.SetActive(false);

        // Shop: one button per item on sale, the selection pointer, name, description and the sum to pay.
        menu.shopPanel = Group("ShopPanel");
        var shop = menu.shopPanel.gameObject.AddComponent<ShopController>();
        // A vertical scroll view; its content becomes the shop's content, and the pointer image is
        // made inside it.
        shop.scroll = Scroll("Items", menu.shopPanel.transform, out var shopContent);
        shop.content = shopContent;
        shop.pointer = Rt(B.Image("ShopPointer", shopContent));
        shop.descriptionScroll = Scroll("Description", menu.shopPanel.transform, out var descContent);
        shop.descriptionText = B.Text("ShopDescription", descContent);
        shop.nameText = B.Text("ShopItemName", menu.shopPanel.transform);
        shop.payText = B.Text("ShopPayment", menu.shopPanel.transform, "0");
        // The shop drives the same footer button as the menu.
        shop.footerButton = menu.footerButton;
        shop.btnPrefabCons = B.ShopButtonPrefab<ShopButtonConsumable>();
        shop.btnPrefabWear = B.ShopButtonPrefab<ShopButtonWearable>();
        // Cast to ItemPrefab gives every list one element type so they can be concatenated. The
        // order is consumables, case copies, premium wearables, schemes, then all outfits except
        // the first (Skip(1)).
        shop.items = data.consumables.Cast<ItemPrefab>().Concat(cases).Concat(data.premiumWearables).Concat(data.schemes)
            .Concat(data.outfits.Skip(1)).ToArray();
        shop.shopItems = new ShopButton[0];
        // The same four filters as the inventory row, bound to the shop's SetFilter and Filter.
        shop.filterPanel = Filters("ShopFilter", new[] { FilterType.All, FilterType.Wearables, FilterType.Cases, FilterType.Consumables },
            f => shop.SetFilter(f), shop.Filter);

        // Outfits: the buttons' row, its description, the outfit camera, the glow behind the player.
        menu.outfitPanel = outfitPanel;
        var outfits = menu.outfitPanel.gameObject.AddComponent<OutfitControl>();
        outfits.outfitPrefabs = data.outfits;
        outfits.outfitCameraControl = outfitCameraControl;
        outfits.prefab = OutfitButtonPrefab();
        // The outfit buttons' parent holds both the toggle group and a horizontal layout.
        outfits.group = B.UI("Content", menu.outfitPanel).AddComponent<ToggleGroup>();
        outfits.group.gameObject.AddComponent<HorizontalLayoutGroup>();
        outfits.player = player;
        outfits.zoomButton = menu.zoomButton.gameObject;
        outfits.description = Panel("OutfitDescription");
        B.Text("OutfitDescriptionText", outfits.description, "#OutfitDescription", true);
        outfits.glow = glow;
        outfits.streak = streak;

        // The statistics board (its border lights while the outfit is shown) and the lamp over it.
        var board = B.UI("StatsBoard", ui);
        var stats = board.AddComponent<StatsManager>();
        stats.border = B.Image("Border", board.transform).gameObject;
        stats.statValues = B.UI("StatValues", board.transform).transform;
        // Makes a label with the "#Stat" key on the board and a value text under statValues, and
        // returns the value text. For example, Stat("Time") makes "TimeLabel" with "#StatTime" and
        // returns the "Time" text.
        Text Stat(string key) { B.Text(key + "Label", board.transform, "#Stat" + key, true); return B.Text(key, stats.statValues); }
        stats.progress = Stat("Progress"); stats.time = Stat("Time"); stats.deathCount = Stat("DeathCount");
        stats.distance = Stat("Distance"); stats.cleanDistance = Stat("CleanDistance"); stats.caseOpened = Stat("CaseOpened");
        stats.picklocksReceived = Stat("PicklocksReceived"); stats.picklocksBroke = Stat("PicklocksBroke");
        stats.itemsReceived = Stat("ItemsReceived"); stats.itemsFound = Stat("ItemsFound"); stats.trapsDefused = Stat("TrapsDefused");
        stats.damageTaken = Stat("DamageTaken"); stats.crystalsCollected = Stat("CrystalsCollected");
        stats.crystalsWasted = Stat("CrystalsWasted"); stats.lampBroke = Stat("LampBroke");

        var lamp = B.Obj("Lamp", room);
        lamp.transform.position = new Vector3(0, 3, 0);
        lamp.AddComponent<BoxCollider>().size = Vector3.one;
        // Of the three state objects only LampLight stays active; LampNoLight and LampBroken start
        // hidden.
        var lampControl = lamp.AddComponent<LampControl>();
        lampControl.light = B.Obj("LampLight", lamp.transform);
        lampControl.nolight = B.Obj("LampNoLight", lamp.transform);
        lampControl.broken = B.Obj("LampBroken", lamp.transform);
        lampControl.nolight.SetActive(false);
        lampControl.broken.SetActive(false);
        lampControl.stats = stats;
        lampControl.audioSource = lamp.AddComponent<AudioSource>();

        // Tips ticker and the line from the tip to the map.
        var tickerObj = B.UI("Ticker", ui);
        var ticker = tickerObj.AddComponent<TickerController>();
        ticker.leftPanel = Panel("TickerLeft");
        ticker.rightPanel = Panel("TickerRight");
        ticker.prefab = TickerPrefab();
        // Two text prefabs, speed 100 and offset 50.
        ticker.textPrefabCount = 2;
        ticker.speed = 100;
        ticker.offset = 50;
        // An empty array, so the ticker starts with no items.
        ticker.items = new Ticker[0];
        // Transform.Find searches direct children only, and Map was made directly under the room
        // in the picks loop, so it is found.
        B.UI("TooltipLine", ui).AddComponent<TooltipController>().endPosition = room.Find("Map");

        menu.savingPanel = Group("SavingPanel");
        B.Text("SavingText", menu.savingPanel.transform, "#Saving", true);

        MessageBoxPanel();

        // Alpha 0 makes the black panel start fully transparent.
        var black = B.Image("BlackPanel", ui).gameObject;
        black.AddComponent<CanvasGroup>().alpha = 0;
        black.AddComponent<BlackPanel>();
        black.AddComponent<DisableAfterLoad>();

        // The loading screen: FadeIn ends in LoadLevelAsync, FadeOut hides it (it starts there, as the animator's entry).
        var load = B.Image("LoadScreen", ui).gameObject;
        var loadAnim = load.AddComponent<Animator>();
        loadAnim.AddState("FadeIn", 0.5f, "LoadLevelAsync");
        loadAnim.AddState("FadeOut", 0.5f, null, new FadeAnimController());
        loadAnim.Play("FadeOut");
        load.AddComponent<LoadScreen>();
        B.Text("LoadingText", load.transform, "#Loading", true);
    }

    // Blank sprites named as their fields, so what an image shows (a zone's stars, the sign-in button) can be read.
    static void NameSprites(Component c)
    {
        // GetFields returns public fields. Only fields typed exactly Sprite are filled, so Sprite
        // arrays and private fields stay as they are.
        foreach (var f in c.GetType().GetFields())
            if (f.FieldType == typeof(Sprite)) f.SetValue(c, new Sprite { name = f.Name });
    }

    /// <summary>
    /// A cast, not a conversion: an object whose transform is not a RectTransform throws
    /// InvalidCastException.
    /// </summary>
    static RectTransform Rt(Component c) => (RectTransform)c.transform;

    static RectTransform Panel(string name, bool hidden = false) => Panel(name, ui, hidden);

    static RectTransform Panel(string name, Transform parent, bool hidden)
    {
        var g = B.UI(name, parent);
        // The hidden flag only adds DisableAfterLoad. The panel is still created active.
        if (hidden) g.AddComponent<DisableAfterLoad>();
        return (RectTransform)g.transform;
    }

    /// <summary>
    /// A hidden panel under the canvas with a CanvasGroup, returned as the group.
    /// </summary>
    static CanvasGroup Group(string name) => Panel(name, true).gameObject.AddComponent<CanvasGroup>();

    // A scroll view: name (ScrollRect) / Viewport / Content (with a layout group).
    static ScrollRect Scroll(string name, Transform parent, out RectTransform content, bool horizontal = false)
    {
        // The scroll view's parts: the ScrollRect, a Viewport under it and a Content under that.
        var s = B.UI(name, parent).AddComponent<ScrollRect>();
        var viewport = B.UI("Viewport", s.transform).transform;
        content = (RectTransform)B.UI("Content", viewport).transform;
        if (horizontal) content.gameObject.AddComponent<HorizontalLayoutGroup>();
        else content.gameObject.AddComponent<VerticalLayoutGroup>();
        s.content = content;
        s.viewport = (RectTransform)viewport;
        s.horizontal = horizontal;
        s.vertical = !horizontal;
        return s;
    }

    static RectTransform OptionToggle(string name, UnityEngine.Events.UnityAction<bool> changed)
    {
        // Transform.Find gives null when OptionsPanel is not yet a direct child of the canvas, so
        // the options panel must exist first.
        var optionsPanel = ui.Find("OptionsPanel");
        var t = B.Toggle(name, optionsPanel, null, true);
        B.Text("Label", t.transform, "#" + name, true);
        t.onValueChanged.AddListener(changed);
        return Rt(t);
    }

    // A row of filter toggles: each sets its filter, then filters when it turns on.
    static RectTransform Filters(string name, FilterType[] filters, System.Action<int> set, System.Action<bool> filter)
    {
        var panel = Panel(name + "Panel", true);
        var group = panel.gameObject.AddComponent<ToggleGroup>();
        foreach (var f in filters)
        {
            // The fourth argument is true only for the first filter in the array: All in the
            // Filter and ShopFilter rows, WearablesAndSchemas in CraftFilter.
            var t = B.Toggle(name + f, panel, group, f == filters[0]);
            // The enum goes to set as an int, and filter gets the toggle's new state. Both run for
            // a toggle turning off as well as on, and f is captured per iteration.
            t.onValueChanged.AddListener(on => { set((int)f); filter(on); });
        }
        return panel;
    }

    // An item's panel: description, value and the four resists with their differences, and its trade or remove button.
    static StatsPanel ItemPanel(string name, bool resists, bool value, string button)
    {
        // Hidden under the canvas, with the StatsPanel on the panel object.
        var p = Panel(name, true).gameObject.AddComponent<StatsPanel>();
        p.itemDescription = B.Text(name + "Description", p.transform);
        if (value) p.itemValue = B.Text(name + "Value", p.transform);
        // Starts as an empty array, so panels without resists have no null array. With resists, it
        // holds the four difference texts in Physical, Thermal, Electrical, Chemical order.
        p.diffResist = new Text[0];
        if (resists)
        {
            p.itemPhysResist = B.Text(name + "Physical", p.transform);
            p.itemFireResist = B.Text(name + "Thermal", p.transform);
            p.itemElectricalResist = B.Text(name + "Electrical", p.transform);
            p.itemChemicalResist = B.Text(name + "Chemical", p.transform);
            p.diffResist = new[] { "Physical", "Thermal", "Electrical", "Chemical" }.Select(r => B.Text(name + "Diff" + r, p.transform)).ToArray();
        }
        // "RemoveItem" gives a button named Remove and any other name gives Trade. The string also
        // names the StatsPanel method the click is bound to, for example "TradeItem" on
        // SelectedItemPanel.
        if (button != null) B.Button(name + (button == "RemoveItem" ? "Remove" : "Trade"), p.transform).onClick.AddPersistentListener(p, button);
        return p;
    }

    // The message box: its five groups in the order MessageBox.SetObjectsActive switches them; Ok and No also hide it (editor calls).
    static void MessageBoxPanel()
    {
        // Hidden at load like the other panels, with MessageBox on the panel object.
        var box = Panel("MessageBox", true);
        var mb = box.gameObject.AddComponent<MessageBox>();
        var message = B.UI("Message", box).transform;
        mb.headerText = B.Text("MessageHeader", message);
        mb.bodyText = B.Text("MessageBody", message);
        var yesNo = B.UI("YesNo", box).transform;
        mb.buttonYes = B.Button("Yes", yesNo);
        mb.buttonNo = B.Button("No", yesNo);
        // Ok sits directly on the box, apart from the YesNo group, so it can be switched on its
        // own.
        mb.buttonOk = B.Button("Ok", box);
        var item = B.UI("ItemView", box).transform;
        mb.itemImage = B.Image("ItemImage", item);
        mb.itemText = B.Text("ItemText", item);
        var check = B.UI("CheckView", box).transform;
        mb.headerText2 = B.Text("MessageHeader2", check);
        mb.bodyText2 = B.Text("MessageBody2", check);
        mb.toggle = B.Toggle("DontShowAgain", check);
        B.Text("DontShowAgainLabel", mb.toggle.transform, "#DontShowAgain", true);
        // Index 0 is the message, 1 the yes/no pair, 2 Ok, 3 the item view and 4 the check view.
        mb.children = new[] { message.gameObject, yesNo.gameObject, mb.buttonOk.gameObject, item.gameObject, check.gameObject };
        mb.audioSource = box.gameObject.AddComponent<AudioSource>();
        // Ok and No are bound to Hide by name. Yes gets no binding here.
        mb.buttonOk.onClick.AddPersistentListener(mb, "Hide");
        mb.buttonNo.onClick.AddPersistentListener(mb, "Hide");
    }

    // ---- prefabs the UI instantiates ----

    // An inventory slot: a toggle in the slots' group, its icon, equipped mark and count; dragged into the craft slots in craft mode.
    static GameObject SlotPrefab()
    {
        var g = B.UIPrefab("Slot");
        g.AddComponent<Image>();
        var toggle = g.AddComponent<Toggle>();
        g.AddComponent<LayoutElement>();
        var slot = g.AddComponent<Slot>();
        // The drag handler points at this slot and starts disabled, so slots do not drag outside
        // craft mode.
        var drag = g.AddComponent<DragHandler>();
        drag.itemBeingDragging = slot;
        drag.enabled = false;
        slot.toggle = toggle;
        slot.icon = B.Image("Icon", g.transform);
        slot.mark = B.Image("Mark", g.transform);
        slot.countText = B.Text("Count", g.transform);
        // The toggle calls the slot's OnSelected, bound by name so the binding stays with each
        // copy.
        toggle.onValueChanged.AddPersistentListener(slot, "OnSelected");
        return g;
    }

    /// <summary>
    /// The toggle is assigned directly, while icon and mark are set through B.Set by field name.
    /// </summary>
    static OutfitButton OutfitButtonPrefab()
    {
        var g = B.UIPrefab("OutfitButton");
        g.AddComponent<Image>();
        var toggle = g.AddComponent<Toggle>();
        g.AddComponent<LayoutElement>();
        var b = g.AddComponent<OutfitButton>();
        b.toggle = toggle;
        B.Set(b, "icon", B.Image("Icon", g.transform));
        B.Set(b, "mark", B.Image("Mark", g.transform));
        return b;
    }

    /// <summary>
    /// The ticker's template, with the Ticker and its Text on the same object.
    /// </summary>
    static Ticker TickerPrefab()
    {
        var g = B.UIPrefab("Ticker");
        ((RectTransform)g.transform).sizeDelta = new Vector2(Screen.width, 0); // a tip's line, as its size fitter lays it out
        var t = g.AddComponent<Ticker>();
        t.tickerText = g.AddComponent<Text>();
        return t;
    }
}
