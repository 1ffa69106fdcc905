/*
 * Builds the Level scene entirely in code: the managers, the camera, the HUD, a pause menu with
 * options and the backpack, the shop, the generator objects, the player with a ragdoll, the final
 * screen, the message box, music and the load screen. Fields are filled directly, and button and
 * toggle events are wired with persistent listeners that name the target method. Build is the only
 * public entry, and its helpers receive objects it made earlier: BuildPlayer returns the
 * RevivalAnimation that the backpack and BuildFinalScreen then use. Build reads GeneratorMode and
 * GeneratorLoad once, so they have to be set before it runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using B = Build;

// The "Level" scene as the Unity scene holds it: the real components of src/ wired with blank art. The save comes from the
// menu: SLManager loads only where an Inventory lives (the menu), so the level runs on SLManager's statics and on
// LevelInfo (zone, level) set by the map. The rooms move left past the player (x -15); the camera looks at x 0.
public static class LevelScene
{
    // GeneratorData.editorMode as set in the inspector: the level generator for LevelInfo.zone/level at the saved
    // difficulty (Space makes a level, Return saves it) instead of a run; GeneratorLoad (Generator.load) opens that level's file first.
    // The start's switches set them (Program.Main: `generator`, `generator load`).
    public static bool GeneratorMode, GeneratorLoad;

    public static void Build()
    {
        // A single mixer is shared by LevelUIManager and MusicManager.
        var mixer = new AudioMixer();
        B.Add<GameEvents>("GameEvents", null);
        B.Add<SLManager>("SLManager", null);
        B.Add<LangManager>("LangManager", null);

        var cam = B.Obj("Main Camera", null, "MainCamera");
        cam.transform.position = new Vector3(0, 5, -30);
        cam.AddComponent<Camera>();
        cam.AddComponent<ColorCorrectionRamp>();
        var cc = cam.AddComponent<ColorCorrectionControl>();
        // The 30 texture slots stay null; fogColors gets one grey entry per zone.
        cc.textures = new Texture[30];
        cc.fogColors = Enumerable.Repeat(Color.gray, SLManager.ZONE_COUNT).ToArray();
        B.Add<Light>("Directional light", null);
        var background = B.Add<Background>("Background", null);
        background.transform.position = new Vector3(0, 5, 20);
        B.Add<TouchControl>("TouchControl", null);
        // The purchaser is kept for the crystal pack toggles wired in BuildShop.
        var purchaser = B.Add<Purchaser>("Purchaser", null);

        // ---- UI ----
        var canvas = B.UI("LevelCanvas", null).transform;
        var hud = B.UI("HUD", canvas).transform;
        // quality's listeners start before LevelUIManager applies the saved quality (the project's script execution order)
        var pauseButtonShadow = B.Image("PauseButtonShadow", hud).gameObject;
        pauseButtonShadow.AddComponent<UIShadowControl>(); // quality hides it
        // The Animator on the canvas is shared by the Pause and Unpause states below and by the
        // backpack.
        var uiAnimator = canvas.gameObject.AddComponent<Animator>();
        var ui = canvas.gameObject.AddComponent<LevelUIManager>();
        ui.mixer = mixer;
        ui.pauseButtonShadow = pauseButtonShadow;

        // The health and damage bars both run from 0 to 100.
        var healthBar = B.Slider("HealthBar", hud, 100);
        var damageBar = B.Slider("DamageBar", hud, 100);
        var damageBarImage = B.Image("DamageBarFill", damageBar.transform);
        var playerIcon = B.Image("PlayerIcon", hud);
        ui.pauseButton = B.Button("PauseButton", hud);
        ui.pauseButton.onClick.AddPersistentListener(ui, "Pause");
        // The cast holds because B.Button always makes an Image the target graphic.
        ui.pauseImage = (Image)ui.pauseButton.targetGraphic;
        ui.distanceText = B.Text("DistanceText", hud, "0 m");
        ui.picklockText = B.Text("PicklockText", hud, "0");
        // The stat panel holds the progress bar and text that are handed to LevelGenerator further
        // down.
        ui.statPanel = Rect(B.UI("StatPanel", hud));
        var progressBar = B.Slider("ProgressBar", ui.statPanel);
        var progressText = B.Text("ProgressText", ui.statPanel, "0 %");
        var statusBar = B.UI("StatusBar", hud).AddComponent<StatusBarLayout>();
        // The same status bar is later given to the backpack.
        statusBar.itemPrefab = StatusBarItemPrefab();

        var cooldown = B.UI("CooldownPanel", canvas).AddComponent<PoolContainer>();
        // The cooldown timer prefab is a RectTransform object with an Image on it.
        cooldown.timerPrefab = Host.Prefab("CooldownTimer").AddComponent<RectTransform>().gameObject.AddComponent<Image>();

        // the pause menu (shown by the "Pause" animation): options and the backpack
        ui.optionsPanel = Rect(B.UI("OptionsPanel", canvas));
        B.Text("OptionsHeader", ui.optionsPanel, "#Options", true);
        // After the loop, quality points at the Quality toggle, which is why the high and low
        // quality images go under it.
        Toggle quality = null; // the last of the three
        foreach (var method in new[] { "Sound", "Music", "Quality" })
        {
            // Every option toggle starts on. Its listener is the LevelUIManager method with the
            // same name: Sound, Music or Quality.
            quality = B.Toggle(method + "Toggle", ui.optionsPanel, null, true);
            quality.onValueChanged.AddPersistentListener(ui, method);
            B.Text(method + "Label", quality.transform, "#" + method, true);
        }
        ui.qualityHighImage = B.Image("QualityHigh", quality.transform);
        ui.qualityLowImage = B.Image("QualityLow", quality.transform);
        ui.menuButton = B.Button("MenuButton", ui.optionsPanel);
        ui.menuButton.onClick.AddPersistentListener(ui, "ExitToMenu");
        B.Button("RestartButton", ui.optionsPanel).onClick.AddPersistentListener(ui, "Restart");
        ui.shopButton = B.Button("ShopButton", ui.optionsPanel);
        // ShowShop is wired with a false argument.
        ui.shopButton.onClick.AddPersistentListener(ui, "ShowShop", false);

        var backpackScroll = Scroll("Backpack", canvas);
        var backpack = backpackScroll.gameObject.AddComponent<BackpackControl>();
        // With allowSwitchOff, the backpack can have no item selected.
        backpackScroll.content.gameObject.AddComponent<ToggleGroup>().allowSwitchOff = true;
        backpackScroll.content.gameObject.AddComponent<HorizontalLayoutGroup>();
        backpack.prefabConsumable = BackpackItemPrefab("BackpackConsumable");
        backpack.prefabWearable = BackpackItemPrefab("BackpackWearable");
        backpack.tooltip = B.UI("Tooltip", backpackScroll.transform).AddComponent<CanvasGroup>();
        // The tooltip starts fully transparent.
        backpack.tooltip.alpha = 0;
        backpack.tooltipName = B.Text("TooltipName", backpack.tooltip.transform);
        backpack.scrollDesc = Scroll("TooltipScroll", backpack.tooltip.transform);
        backpack.tooltipDesc = B.Text("TooltipDescription", backpack.scrollDesc.content);
        backpack.useButton = B.Button("UseButton", backpackScroll.transform);
        // The use button starts non-interactable; clicking it calls BackpackControl.UseItem.
        backpack.useButton.interactable = false;
        backpack.useButton.onClick.AddPersistentListener(backpack, "UseItem");
        B.Text("UseLabel", backpack.useButton.transform, "#Use", true);
        backpack.pointer = Rect(B.UI("BackpackPointer", backpackScroll.transform));
        backpack.statusBar = statusBar;
        backpack.animator = uiAnimator;

        // the "Pause" clip brings the pause menu in, the end of "Unpause" takes it away: out of use during the run
        var pauseMenu = new[] { ui.optionsPanel.gameObject, backpackScroll.gameObject };
        // Both states last 0.3. Only the Pause clip has show set, so it shows the menu on entry
        // and Unpause hides it on exit.
        uiAnimator.AddState("Pause", 0.3f, null, new PauseMenuClip { menu = pauseMenu, show = true });
        uiAnimator.AddState("Unpause", 0.3f, null, new PauseMenuClip { menu = pauseMenu });
        foreach (var g in pauseMenu) g.AddComponent<DisableAfterLoad>(); // after LevelUIManager.Start has found its toggles

        var guide = B.UI("GuidePanel", canvas);
        ui.guidePanel = guide.AddComponent<CanvasGroup>();
        ui.guideInteractionArea = Rect(B.UI("GuideInteractionArea", guide.transform));
        // The guide panel starts inactive.
        guide.SetActive(false);

        BuildShop(canvas, ui, purchaser);

        // ---- the run ----
        var gen = B.Obj("Generator");
        var data = gen.AddComponent<GeneratorData>();
        // Three linear curves over x 0 to 9, running 0.5 to 1, 0.75 to 1.5 and 1 to 2.
        data.damageMultiplier = new[] { AnimationCurve.Linear(0, 0.5f, 9, 1), AnimationCurve.Linear(0, 0.75f, 9, 1.5f), AnimationCurve.Linear(0, 1, 9, 2) };
        TrapPrefabs.Build(data);
        if (GeneratorMode)
        {
            data.editorMode = true;
            data.gameMode = GameMode.Generator;
            data.zone = LevelInfo.zone;
            data.level = LevelInfo.level;
            data.difficulty = SLManager.GetDifficulty();
            data.startSpeed = 10;
            // Sets every public static field of Traps.TrapSettings whose name ends in "_CHANCE" to
            // 0.5. SetValue with a null target works because the fields are static.
            foreach (var chance in typeof(Traps.TrapSettings).GetFields().Where(f => f.Name.EndsWith("_CHANCE"))) chance.SetValue(null, 0.5f);
        }
        var lg = gen.AddComponent<LevelGenerator>();
        lg.progressBar = progressBar;
        lg.progressText = progressText;
        lg.background = background;
        var eg = gen.AddComponent<EndlessGenerator>();
        eg.picklock = FlyingPicklockPrefab();
        // With fromFile true, the endless generator also gets a picklock pickup prefab and an
        // interval curve running 1 to 2.
        eg.fromFile = true;
        eg.picklockIntervalCurve = AnimationCurve.Linear(0, 1, 9, 2);
        eg.background = background;
        var generator = gen.AddComponent<Generator>();
        // Generator keeps ten rooms and reads its load switch from GeneratorLoad.
        generator.roomCount = 10;
        generator.load = GeneratorLoad;

        // The revival animation returned here goes to both the backpack and the final screen.
        var revival = BuildPlayer(healthBar, damageBar, playerIcon, damageBarImage);
        backpack.revival = revival;
        BuildFinalScreen(canvas, revival);
        BuildMessageBox(canvas);

        var music = B.Obj("MusicManager");
        var mm = music.AddComponent<MusicManager>();
        mm.mixer = mixer;
        mm.source = music.AddComponent<AudioSource>();
        mm.music = new[] { new AudioClip() };
        // The music curve runs linearly from -80 at 0 to 0 at 1.
        mm.curve = AnimationCurve.Linear(0, -80, 1, 0);

        // the loading curtain: fades out at the start, fades in and loads the next scene (LoadScreen.Show)
        var load = B.UI("LoadScreen", canvas);
        var la = load.AddComponent<Animator>();
        la.AddState("FadeIn", 0.5f, "LoadLevelAsync");
        la.AddState("FadeOut", 0.5f, null, ScriptableObject.CreateInstance<FadeAnimController>());
        load.AddComponent<CanvasGroup>();
        load.AddComponent<LoadScreen>();
    }

    static RevivalAnimation BuildPlayer(Slider healthBar, Slider damageBar, Image icon, Image damageBarImage)
    {
        // The player carries the "PlayerHitBox" tag on its root, where the trigger collider sits.
        var go = B.Obj("Player", null, "PlayerHitBox");
        go.transform.position = new Vector3(-15, 0, 0);
        var hitBox = go.AddComponent<BoxCollider>();
        hitBox.isTrigger = true;
        // A centre at 5 and a height of 9 make the hit box span about y 0.5 to 9.5 above the
        // player's feet.
        hitBox.center = new Vector3(0, 5, 0);
        hitBox.size = new Vector3(2, 9, 2);
        go.AddComponent<Rigidbody>().isKinematic = true; // moving triggers meet only where one side has a rigidbody
        go.AddComponent<AudioSource>();
        var p = go.AddComponent<Player>();
        var ragdoll = go.AddComponent<PlayerRagdollControl>();
        // The resist curve is a constant 0.06 over the whole 0 to 100 range.
        p.resistCurve = AnimationCurve.Constant(0, 100, 0.06f);
        p.healthBar = healthBar;
        p.damageBar = damageBar;
        p.playerImage = icon;
        p.damageBarImage = damageBarImage;
        // Three empty slots each for pain and death sounds.
        p.painSounds = new AudioClip[3];
        p.deathSound = new AudioClip[3];
        p.ragdoll = ragdoll;

        var model = B.Obj("Model", go.transform);
        p.animator = model.AddComponent<Animator>();
        // Run lasts forever and is started at once; the damage state on its own layer takes 0.5.
        p.animator.AddState("Run", float.PositiveInfinity);
        p.animator.AddState("DamageLayer.DamageState", 0.5f);
        p.animator.Play("Run");
        p.playerSkin = model.AddComponent<SkinnedMeshRenderer>();
        model.AddComponent<AudioSource>();
        model.AddComponent<PlayerSteps>().steps = new AudioClip[1];
        // damage effects are emitted, not played: tagged Effect so that a pause leaves them alone
        ParticleSystem Effect(string name) => B.Obj(name, model.transform, "Effect").AddComponent<ParticleSystem>();
        // Each damage effect is a ParticleSystem on its own child of the model, made by the local
        // Effect function.
        p.bleedingEffect = Effect("BleedingEffect");
        p.thermalEffect = Effect("ThermalEffect");
        p.electricalEffects = Effect("ElectricalEffect");
        p.chemicalEffect = Effect("ChemicalEffect");

        // the ragdoll: colliders off while alive (PlayerRagdollControl), recorded and played back by a revival
        var rig = B.Obj("metarig", go.transform);
        var revival = rig.AddComponent<RevivalAnimation>();
        Transform parent = rig.transform;
        // The bones chain hips, spine, head, each a child of the previous one, at local heights 4,
        // 2 and 2 (4, 6 and 8 under the rig), with masses 3, 3 and 1.
        foreach (var (name, y, mass) in new[] { ("hips", 4f, 3f), ("spine", 2f, 3f), ("head", 2f, 1f) })
        {
            var bone = B.Obj(name, parent);
            bone.transform.localPosition = new Vector3(0, y, 0);
            var rb = bone.AddComponent<Rigidbody>();
            rb.mass = mass;
            bone.AddComponent<BoxCollider>();
            // Only the first bone, the hips, becomes ragdoll.hips.
            if (ragdoll.hips == null) ragdoll.hips = rb;
            parent = bone.transform;
        }
        revival.ragdoll = ragdoll;
        // The revival curve runs from 1 at 0 to 4 at 1.
        revival.curve = AnimationCurve.Linear(0, 1, 1, 4);
        revival.potion = new Consumable(); // a serialized field: Unity gives it an empty potion until the backpack sets one
        // The ghost form used after a revival is a prefab Ghostability of type "Ghost" lasting 3.
        var ghost = Host.Prefab("GhostForm").AddComponent<Ghostability>();
        ghost.type = "Ghost";
        ghost.duration = 3;
        revival.ghostFormAbility = ghost;
        return revival;
    }

    static void BuildShop(Transform canvas, LevelUIManager ui, Purchaser purchaser)
    {
        var panel = B.UI("ShopPanel", canvas);
        // DisableAfterLoad is added here too, as on the pause menu and the message box.
        panel.AddComponent<DisableAfterLoad>();
        ui.shopPanel = panel.AddComponent<CanvasGroup>();
        var t = panel.transform;
        ui.headerText = B.Text("ShopHeader", t, "#Shop", true);
        ui.cashText = B.Text("CashText", t);
        ui.cashButton = B.Button("CashButton", t);
        // The cash button opens the crystal pack panel built at the end of this method.
        ui.cashButton.onClick.AddPersistentListener(ui, "ShowCrystalPanel");
        ui.backButton = B.Button("ShopBackButton", t);
        ui.buyButton = B.Button("BuyButton", t);
        B.Text("BuyLabel", ui.buyButton.transform, "#Buy", true);
        var caption = B.UI("Caption", t).transform;

        var contentPanel = B.UI("ShopContent", t);
        ui.shopContentPanel = contentPanel.AddComponent<CanvasGroup>();
        var shop = contentPanel.AddComponent<ShopController>();
        shop.shopItems = new ShopButton[0]; // serialized: Unity gives an empty array (OnEnable runs Reset before Start)
        shop.nameText = B.Text("ItemName", caption);
        shop.scroll = Scroll("ShopScroll", contentPanel.transform);
        shop.scroll.content.gameObject.AddComponent<VerticalLayoutGroup>();
        shop.content = shop.scroll.content;
        shop.pointer = Rect(B.UI("ShopPointer", shop.content));
        shop.descriptionScroll = Scroll("DescriptionScroll", contentPanel.transform);
        shop.descriptionText = B.Text("ItemDescription", shop.descriptionScroll.content);
        shop.payText = B.Text("PayText", t, "0");
        shop.footerButton = ui.buyButton;
        shop.filterPanel = Rect(B.UI("FilterPanel", t));
        shop.btnPrefabCons = B.ShopButtonPrefab<ShopButtonConsumable>();
        // The consumable prefab row is the one used, since the shop's items below are all
        // consumables.
        shop.btnPrefabWear = B.ShopButtonPrefab<ShopButtonWearable>();

        // The level's shop sells the consumables used in a run (not the picklock pack, not the revival potion). The menu's
        // Inventory has already numbered and named these prefab assets and set their abilities (Inventory.Awake): the same
        // assets hold that state here.
        var consumables = ItemPrefabs.Build().consumables;
        // Each id is set to its index and Start is run by hand, because these assets are not scene
        // objects and Unity would not start them here.
        for (int i = 0; i < consumables.Count; i++)
        {
            consumables[i].item.id = i;
            consumables[i].Start();
        }
        // Excludes id 23 (the revival potion) and any Picklockability (the pack at 22), so 22 of
        // the 24 consumables are sold.
        shop.items = consumables.Where(c => c.consumable.id != 23 && !(c.consumable.ability is Picklockability)).ToArray<ItemPrefab>();

        var crystal = B.UI("CrystalPanel", t);
        ui.crystalPanel = crystal.AddComponent<CanvasGroup>();
        var group = crystal.AddComponent<ToggleGroup>();
        group.allowSwitchOff = true;
        // Each pack toggle calls a Purchaser method built from its name, for example
        // BuyTinyCrystalPack. Grouped with switch-off allowed, at most one is on.
        foreach (var pack in new[] { "Tiny", "Small", "Medium", "Large", "Huge" })
            B.Toggle(pack + "CrystalPack", crystal.transform, group).onValueChanged.AddPersistentListener(purchaser, "Buy" + pack + "CrystalPack");
        // The crystal panel starts inactive; only the cash button leads to it.
        crystal.SetActive(false);
    }

    static void BuildFinalScreen(Transform canvas, RevivalAnimation revival)
    {
        var f = B.UI("FinalScreen", canvas).AddComponent<FinalScreen>();
        var panel = B.UI("FinalPanel", f.transform).transform;
        f.panel = panel.gameObject.AddComponent<CanvasGroup>();
        f.headerText = B.Text("FinalHeader", panel);
        f.levelResult = B.UI("LevelResult", panel);
        var star = new Sprite { name = "star" }; // named, so that the program's "show" lists the stars won
        // Five images, Star1 to Star5, under the level result, all sharing the one named star
        // sprite.
        f.stars = Enumerable.Range(1, 5).Select(i => B.Image("Star" + i, f.levelResult.transform)).ToArray();
        foreach (var s in f.stars) s.sprite = star;
        f.caseReward = B.UI("CaseReward", f.levelResult.transform);
        f.endlessResult = B.UI("EndlessResult", panel);
        var e = f.endlessResult.transform;
        f.distanceText = B.Text("FinalDistance", e);
        f.recordText = B.Text("FinalRecord", e);
        f.picklockText = B.Text("FinalPicklocks", e);
        f.bonusText = B.Text("FinalBonus", e);
        f.caseText = B.Text("FinalCases", e);
        f.revival = B.UI("Revival", panel);
        // The revive button and its count and icon belong to the RevivalAnimation, though they sit
        // in the final screen's Revival panel; clicking calls its Revival method.
        revival.reviveButton = B.Button("ReviveButton", f.revival.transform);
        revival.reviveButton.onClick.AddPersistentListener(revival, "Revival");
        revival.count = B.Text("RevivalCount", f.revival.transform);
        revival.icon = B.Image("RevivalIcon", f.revival.transform);
        f.menuButton = B.Button("FinalMenuButton", panel);
        f.retryButton = B.Button("RetryButton", panel);
        f.nextButton = B.Button("NextButton", panel);
    }

    static void BuildMessageBox(Transform canvas)
    {
        var mb = B.UI("MessageBox", canvas).AddComponent<MessageBox>();
        mb.gameObject.AddComponent<DisableAfterLoad>();
        var t = mb.transform;
        // The children are texts, yes/no, ok, item and check, and the c[i] uses below follow that
        // order.
        GameObject[] c = { B.UI("MBTexts", t), B.UI("MBYesNo", t), B.UI("MBOk", t), B.UI("MBItem", t), B.UI("MBCheck", t) };
        mb.children = c;
        mb.headerText = B.Text("MBHeader", c[0].transform);
        mb.bodyText = B.Text("MBBody", c[0].transform);
        mb.buttonYes = B.Button("YesButton", c[1].transform);
        mb.buttonNo = B.Button("NoButton", c[1].transform);
        // Only No gets a listener here (it hides the box); Yes and Ok have none wired.
        mb.buttonNo.onClick.AddPersistentListener(mb, "Hide");
        mb.buttonOk = B.Button("OkButton", c[2].transform);
        mb.itemImage = B.Image("MBItemImage", c[3].transform);
        mb.itemText = B.Text("MBItemText", c[3].transform);
        mb.toggle = B.Toggle("MBToggle", c[4].transform);
        mb.headerText2 = B.Text("MBHeader2", c[4].transform);
        mb.bodyText2 = B.Text("MBBody2", c[4].transform);
        mb.audioSource = mb.gameObject.AddComponent<AudioSource>();
    }

    // What the pause clips do to the pause menu: "Pause" shows it as it begins, "Unpause" hides it as it ends.
    class PauseMenuClip : StateMachineBehaviour
    {
        public GameObject[] menu;
        public bool show;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Pause only shows the menu, on entering its state.
            if (show) foreach (var g in menu) g.SetActive(true);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Unpause only hides the menu, on leaving its state, so the menu stays visible while
            // the clip plays.
            if (!show) foreach (var g in menu) g.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the RectTransform that B.UI added; for a non-UI object it returns null.
    /// </summary>
    static RectTransform Rect(GameObject g) => g.GetComponent<RectTransform>();

    /// <summary>
    /// The viewport is a child of the scroll object and the content is a child of the viewport.
    /// </summary>
    static ScrollRect Scroll(string name, Transform parent)
    {
        var s = B.UI(name, parent).AddComponent<ScrollRect>();
        s.viewport = Rect(B.UI("Viewport", s.transform));
        s.content = Rect(B.UI("Content", s.viewport));
        return s;
    }

    static BackpackItem BackpackItemPrefab(string name)
    {
        var g = B.UIPrefab(name);
        g.AddComponent<LayoutElement>();
        var toggle = g.AddComponent<Toggle>();
        var b = g.AddComponent<BackpackItem>();
        b.toggle = toggle;
        b.icon = B.Image("Icon", g.transform);
        b.fill = B.Image("Fill", g.transform);
        // The fill starts empty, at 0.
        b.fill.fillAmount = 0;
        b.count = B.Text("Count", g.transform);
        // The toggle tints the icon when it changes state.
        toggle.targetGraphic = b.icon;
        return b;
    }

    static StatusBarItem StatusBarItemPrefab()
    {
        var s = B.UIPrefab("StatusBarItem").AddComponent<StatusBarItem>();
        s.icon = B.Image("Icon", s.transform);
        s.fill = B.Image("Fill", s.transform);
        return s;
    }

    static FlyingPicklock FlyingPicklockPrefab()
    {
        var f = Host.Prefab("FlyingPicklock").AddComponent<FlyingPicklock>();
        // The flying picklock holds the transform of its own child object "Picklock".
        f.picklock = B.Obj("Picklock", f.gameObject.transform).transform;
        return f;
    }
}
