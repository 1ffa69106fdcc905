/*
 * Drives the main menu screen: it slides the map, inventory, craft, shop, trade and options panels
 * in and out, and keeps the header, footer, back and zoom buttons in step with whichever panel is
 * open. Panels move through the shared _Show coroutine. Whether a panel appears off-screen or
 * on-screen is mostly decided by changing its pivot before moving it to a fixed point. The static
 * pause flag is raised while a message box is open, and Update then ignores Escape. activePanel
 * records the main panel (map, inventory or shop); OnMenuSelected sets it, and the trade, crystal
 * and craft overlays read it to hide that panel and later bring it back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using Utilities;

public class MenuUIManager : MonoBehaviour
{
    /// <summary>
    /// Animation rate for _Show: the lerp factor grows by deltaTime times this each frame, so a
    /// slide takes about 1.1 / 4 ≈ 0.275 s.
    /// </summary>
    private const float SPEED = 4f;

    public RectTransform zonePanel;
    public RectTransform levelPanel;
    public RectTransform headerPanel;
    public RectTransform captionPanel;
    public RectTransform footerPanel;

    public RectTransform inventoryPanel;
    public RectTransform selectedItemPanel;
    public RectTransform equipedItemPanel;
    public RectTransform selectedPremiumItemPanel;
    public RectTransform equipedPremiumItemPanel;
    public RectTransform consumableItemPanel;
    public RectTransform craftItemPanel;
    public RectTransform craftPremiumItemPanel;
    public RectTransform craftSchemePanel;

    public RectTransform optionsPanel;
    public RectTransform filterPanel;
    public RectTransform craftFilterPanel;

    public RectTransform outfitPanel;
    public RectTransform difficultyPanel;

    public CanvasGroup crystalPanel;
    public CanvasGroup picklocksTradePanel;
    public CanvasGroup craftPanel;
    public CanvasGroup craftDescriptionPanel;

    public ScrollRect zoneScrollRect;

    public CanvasGroup shopPanel;

    public CanvasGroup footerBG;
    public Text headerText;

    public Button footerButton;
    public Button optionsButton;
    public Button backButton;
    public Button picklocksTradeButton;
    public Button crystalButton;
    public Button zoomButton;
    public Button craftButton;

    public GameObject[] zoneOutlines;

    public AudioMixer mixer;

    public GameObject zonesPointer;
    public GameObject footerShadow;

    public Image qualityHighImage;
    public Image qualityLowImage;
    public Image helpOnImage;
    public Image helpOffImage;
    public Image languageImage;
    public Image authenticateImage;

    public Sprite qualityHighSpriteRus;
    public Sprite qualityLowSpriteRus;
    public Sprite qualityHighSpriteEng;
    public Sprite qualityLowSpriteEng;
    public Sprite helpOnSpriteRus;
    public Sprite helpOffSpriteRus;
    public Sprite helpOnSpriteEng;
    public Sprite helpOffSpriteEng;
    public Sprite languageRus;
    public Sprite languageEng;
    public Sprite logInSpriteRus;
    public Sprite logOutSpriteRus;
    public Sprite logInSpriteEng;
    public Sprite logOutSpriteEng;

    public Image craftDragableIcon;
    public RectTransform rewardedVideoButton;
    public RectTransform achievementsButton;
    public CanvasGroup savingPanel;

    /// <summary>
    /// Reference points, set in RectSetup from the screen size at startup. The Show methods reuse
    /// them as slide targets, so panels keep the resolution the menu started with.
    /// </summary>
    [HideInInspector]
    public Vector3 menuPoint;
    [HideInInspector]
    public Vector3 statPanelPoint;
    [HideInInspector]
    public Vector3 headerPosition;
    [HideInInspector]
    public Vector3 footerPosition;
    [HideInInspector]
    public Vector3 captionPosition;
    [HideInInspector]
    public Vector3 filterPosition;

    /// <summary>
    /// RectTransform of zoomButton, cached in RectSetup and moved by SetZoomButton.
    /// </summary>
    RectTransform zoomButtonPanel;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Static callbacks such as OnRewardedVideoLoaded check
    /// it for null before touching the menu.
    /// </summary>
    public static MenuUIManager Instance { get; private set; }

    /// <summary>
    /// Main panel currently shown (zonePanel, inventoryPanel or the shop's RectTransform), or null
    /// on the bare menu. Only the map, inventory and shop cases of OnMenuSelected assign it, so it
    /// still names the underlying panel while a crystal, trade or craft overlay is open.
    /// </summary>
    [HideInInspector]
    public RectTransform activePanel;    

    /// <summary>
    /// Filled in Start from the zone scroll content and the level panel content. zoneId indexes
    /// both zones and zoneOutlines.
    /// </summary>
    Zone[] zones;
    Level[] levels;
    int zoneId;
    /// <summary>
    /// Time.time of the last Escape press that did not quit. A second press within 0.5 s of it
    /// quits.
    /// </summary>
    float dblTapDelay;

    /// <summary>
    /// Raised while a modal message is up (quit, language change, daily reward, video reward) and
    /// cleared by that message's close callback. While it is true, Escape does nothing.
    /// </summary>
    public static bool pause;
    /// <summary>
    /// When true on entering the menu, Start scrolls the map to the zone after LevelInfo.zone.
    /// ShowBlockMenu preselects that zone and its first level, and ShowLevelPanel clears the flag.
    /// </summary>
    public static bool nextZone;

    public void Awake()
    {
        // pause is static, so it is reset here; a value left over from an earlier load of the menu
        // scene would otherwise keep Escape blocked.
        Instance = this;
        pause = false;
    }

    public IEnumerator Start()
    {
        // Handlers are added here and removed in OnDestroy, so the static events never keep
        // calling into a destroyed menu.
        MenuEvents.MenuSelected += OnMenuSelected;

        MenuEvents.MenuBack += OnMenuBack;

        // Must run before any Show call, because every slide target comes from the points computed
        // here.
        RectSetup();

        Transform content = zoneScrollRect.content;
        // The last child of the scroll content is left out of zones, so only the first childCount
        // - 1 children are treated as zones.
        zones = new Zone[content.childCount - 1];

        for (int i = 0; i < zones.Length; i++)
        {
            zones[i] = content.GetChild(i).GetComponent<Zone>();
        }

        content = levelPanel.Find("Content/Viewport/Content");
        levels = new Level[content.childCount];

        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = content.GetChild(i).GetComponent<Level>();
        }

        // Setting isOn copies the saved settings onto the option toggles; only the toggle matching
        // the saved difficulty is switched on.
        GameObject.Find("SoundToggle").GetComponent<Toggle>().isOn = SLManager.GetSoundStatus();
        GameObject.Find("MusicToggle").GetComponent<Toggle>().isOn = SLManager.GetMusicStatus();
        GameObject.Find("QualityToggle").GetComponent<Toggle>().isOn = SLManager.GetQualityStatus();
        GameObject.Find("GuideToggle").GetComponent<Toggle>().isOn = SLManager.GetGuideStatus();

        switch (SLManager.GetDifficulty())
        {
            case Difficulty.Easy:
                GameObject.Find("EasyDifficultyToggle").GetComponent<Toggle>().isOn = true;
                break;
            case Difficulty.Normal:
                GameObject.Find("NormalDifficultyToggle").GetComponent<Toggle>().isOn = true;
                break;
            case Difficulty.Hard:
                GameObject.Find("HardDifficultyToggle").GetComponent<Toggle>().isOn = true;
                break;
        }

        if (nextZone)
        {
            ShowNextZone();
        }

        // Default back action is the quit dialog; SetBackButton replaces it while a panel is open.
        backButton.onClick.AddListener(Quit);

        // Russian picks the Russian sprite set; any other language gets the English set. The
        // sign-in image shows the log-out sprite when already authenticated.
        if (LangManager.language == SystemLanguage.Russian)
        {
            qualityHighImage.sprite = qualityHighSpriteRus;
            qualityLowImage.sprite = qualityLowSpriteRus;

            helpOnImage.sprite = helpOnSpriteRus;
            helpOffImage.sprite = helpOffSpriteRus;

            languageImage.sprite = languageRus;
            authenticateImage.sprite = GooglePlayServicesManager.Authenticated ? logOutSpriteRus : logInSpriteRus;
        }
        else
        {
            qualityHighImage.sprite = qualityHighSpriteEng;
            qualityLowImage.sprite = qualityLowSpriteEng;

            helpOnImage.sprite = helpOnSpriteEng;
            helpOffImage.sprite = helpOffSpriteEng;

            languageImage.sprite = languageEng;
            authenticateImage.sprite = GooglePlayServicesManager.Authenticated ? logOutSpriteEng : logInSpriteEng;
        }

        // The half-second wait delays the daily check below until after the rest of the startup
        // above.
        yield return new WaitForSeconds(0.5f);

        long lastTime = SLManager.GetRevivialTime();
        long time = Utils.MillisecondsFromNow;

        // Reward check: if at least Utils.MillisecondsInDay has passed since the stored time, one
        // copy of consumablePrefabs[23] is added to the inventory and saved. The stored time is
        // then reset to now, so the reward comes at most once per day.
        if (time - lastTime >= Utils.MillisecondsInDay)
        {
            Consumable consumable = new Consumable(Inventory.Instance.consumablePrefabs[23].consumable);
            consumable.count = 1;
            Inventory.Instance.CreateSlot(consumable);

            SLManager.SetConsumable(consumable);
            SLManager.SetRevivialTime(time);

            // pause blocks Escape until the reward message is closed.
            pause = true;
            MessageBox.Show(consumable, () => pause = false);

            // Schedules a repeating local notification with id 1, first after one day and then
            // daily, using the localized title and message.
            LocalNotification.SendRepeatingNotification(1, Utils.SecondsInDay, Utils.SecondsInDay,
                LangManager.GetString("ResNotification_Title"), LangManager.GetString("ResNotification_Message"), Color.black, true, true, true, string.Empty);
        }

        GooglePlayServicesManager.CheckAchievements();
        AdManager.LoadRewardedAd();
    }

    private void RectSetup()
    {
        // menuPoint sits at the right edge of the screen, halfway up; statPanelPoint is at the
        // inventory panel's left anchor at the same height. The header point is at top centre and
        // the footer point at bottom centre. The caption and filter offsets are one tenth of the
        // screen height downward.
        menuPoint = new Vector2(Screen.width, Screen.height * 0.5f);
        statPanelPoint = new Vector2(Screen.width * inventoryPanel.anchorMin.x, Screen.height * 0.5f);
        headerPosition = new Vector3(Screen.width * 0.5f, Screen.height);
        footerPosition = new Vector3(Screen.width * 0.5f, 0f);
        captionPosition = new Vector3(0f, -Screen.height * 0.1f);
        filterPosition = new Vector3(0f, Screen.height * -0.1f);

        zonePanel.localPosition = menuPoint;
        // The level panel starts half a screen to the right.
        levelPanel.localPosition = new Vector3(Screen.width * 0.5f, 0f);

        // A pivot of (0, 1) with position zero makes the panel hang below and to the right of the
        // origin; ShowInventory later flips the pivot to slide it in or out.
        inventoryPanel.pivot = Vector2.up;
        inventoryPanel.localPosition = Vector3.zero;

        // Header pivot y 0 puts the panel above headerPosition and footer pivot y 1 puts it below
        // footerPosition, so both start in their hidden placement; ShowTopic flips these pivots.
        headerPanel.pivot = new Vector2(0.5f, 0f);
        headerPanel.localPosition = headerPosition;

        captionPanel.pivot = new Vector2(0.5f, 0f);
        captionPanel.localPosition = Vector3.down * 5;

        footerPanel.pivot = new Vector2(0.5f, 1f);
        footerPanel.localPosition = footerPosition;

        zoomButtonPanel = zoomButton.GetComponent<RectTransform>();
        // With pivot (1, 0) at anchored zero, the zoom button starts in the placement
        // SetZoomButton uses for its hidden state.
        zoomButtonPanel.pivot = Vector2.right;
        zoomButtonPanel.anchoredPosition = Vector2.zero;

        optionsPanel.pivot = Vector2.up;
        optionsPanel.localPosition = Vector3.zero;

        filterPanel.pivot = Vector2.up;
        filterPanel.anchoredPosition = filterPosition;

        craftFilterPanel.pivot = Vector2.up;
        craftFilterPanel.anchoredPosition = filterPosition;

        craftButton.gameObject.SetActive(false);

        RectTransform rect = zonesPointer.GetComponent<RectTransform>();
        // Pointer height is set to 10% of the screen height, the same row height ShowNextZone
        // assumes for each zone.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, Screen.height * 0.1f);

        // 0.3 is the footer background's dimmed alpha used whenever the topic bar is hidden (see
        // ShowTopic).
        footerBG.alpha = 0.3f;
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !pause)
        {
            // Two Escape presses within 0.5 s open the quit dialog directly. A single press acts
            // as the back button, and only when that button is interactable.
            if (Time.time - dblTapDelay < 0.5f)
            {
                Quit();
            }
            else
            {
                dblTapDelay = Time.time;

                if (backButton.interactable)
                {
                    backButton.onClick.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Toggles the map. When zonePanel is active it slides the map, level and difficulty panels
    /// out; otherwise it slides them in. With menuOnly true, the header, footer, back button and
    /// ticker are left alone; the crystal and picklock overlays use this to hide the map and later
    /// restore it.
    /// </summary>
    public void ShowBlockMenu(bool menuOnly = false)
    {
        if (zonePanel.gameObject.activeSelf)
        {
            // Before hiding the map, the selected zone is switched off and its outline and pointer
            // are cleared.
            zones[zoneId].SwitchOff();
            zoneOutlines[zoneId].SetActive(false);
            zonesPointer.SetActive(false);

            // For a RectTransform, pivot x 0 puts the panel's left edge at the target point and x
            // 1 its right edge. Target menuPoint with pivot 0 therefore leaves the panel to the
            // right of the point, and pivot 1 leaves it to the left.
            zonePanel.pivot = new Vector2(0f, 0.5f);
            StartCoroutine(_Show(zonePanel, menuPoint, false));
            levelPanel.pivot = new Vector2(0f, 0.5f);
            StartCoroutine(_Show(levelPanel, menuPoint, false));

            difficultyPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(difficultyPanel, new Vector3(0f, Screen.height), false));

            if (!menuOnly)
            {
                ShowTopic(false);
                SetBackButton(false);
                TickerController.SetTooltipType(TickerController.TooltipType.Tooltip_Main, true);
            }
        }
        else
        {
            zonePanel.pivot = new Vector2(1f, 0.5f);
            StartCoroutine(_Show(zonePanel, menuPoint, true));
            levelPanel.pivot = new Vector2(1f, 0.5f);
            // The level panel is only placed here; ShowLevelPanel slides it in once a zone is
            // picked.
            levelPanel.localPosition = menuPoint;

            difficultyPanel.pivot = new Vector2(0f, 1f);
            StartCoroutine(_Show(difficultyPanel, new Vector3(0f, Screen.height * 0.9f), true));

            // Coming back after finishing a zone, the next zone and its first level are
            // preselected. Turning these toggles on runs the same selection path as a user tap.
            if (nextZone)
            {
                zones[(int)LevelInfo.zone + 1].toggle.isOn = true;
                levels[0].toggle.isOn = true;
            }

            if (!menuOnly)
            {
                ShowTopic(true);
                SetBackButton(true, true, () => MenuEvents.OnMenuBack());
                TickerController.SetTooltipType(TickerController.TooltipType.Tooltip_Map, false);
            }
        }
    }

    /// <summary>
    /// Toggles the inventory, following the same pattern as ShowBlockMenu. Detail panels on hide
    /// are slid out to Inventory's right and left points; on show they are only placed there, to
    /// slide in when an item is picked. inventoryOnly skips the header, footer, back button and
    /// ticker changes.
    /// </summary>
    public void ShowInventory(bool inventoryOnly = false)
    {
        if (inventoryPanel.gameObject.activeSelf)
        {
            // Selection is cleared first so no detail panel is left referring to a hidden item.
            Inventory.Instance.ClearSelection();
            craftButton.gameObject.SetActive(false);

            inventoryPanel.pivot = Vector2.up;
            StartCoroutine(_Show(inventoryPanel, Vector3.zero, false));

            selectedItemPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(selectedItemPanel, Inventory.Instance.rightPoint, false));

            equipedItemPanel.pivot = new Vector2(1f, 0f);
            StartCoroutine(_Show(equipedItemPanel, Inventory.Instance.leftPoint, false));

            selectedPremiumItemPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(selectedPremiumItemPanel, Inventory.Instance.rightPoint, false));

            equipedPremiumItemPanel.pivot = new Vector2(1f, 0f);
            StartCoroutine(_Show(equipedPremiumItemPanel, Inventory.Instance.leftPoint, false));

            consumableItemPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(consumableItemPanel, Inventory.Instance.rightPoint, false));

            // The filter bar is reset to anchored zero with pivot (0, 1) and slid down to
            // filterPosition, one tenth of the screen lower. The show branch does the reverse.
            filterPanel.pivot = Vector3.up;
            filterPanel.anchoredPosition = Vector3.zero;
            StartCoroutine(_Show(filterPanel, filterPosition, false, true));

            if (!inventoryOnly)
            {
                ShowTopic(false);
                SetBackButton(false);
                TickerController.SetTooltipType(TickerController.TooltipType.Tooltip_Main, true);
            }

            // The caption slides back to its rest point, five units below the origin.
            captionPanel.pivot = new Vector2(0.5f, 0f);
            StartCoroutine(_Show(captionPanel, Vector3.down * 5f, true));
        }
        else
        {
            craftButton.gameObject.SetActive(true);

            inventoryPanel.pivot = Vector2.zero;
            StartCoroutine(_Show(inventoryPanel, new Vector3(0f, Screen.height * 0.1f), true));

            selectedItemPanel.pivot = new Vector2(0f, 0f);
            selectedItemPanel.localPosition = Inventory.Instance.rightPoint;

            equipedItemPanel.pivot = new Vector2(1f, 0f);
            equipedItemPanel.localPosition = Inventory.Instance.leftPoint;

            selectedPremiumItemPanel.pivot = new Vector2(0f, 0f);
            selectedPremiumItemPanel.localPosition = Inventory.Instance.rightPoint;

            equipedPremiumItemPanel.pivot = new Vector2(1f, 0f);
            equipedPremiumItemPanel.localPosition = Inventory.Instance.leftPoint;

            consumableItemPanel.pivot = new Vector2(0f, 0f);
            consumableItemPanel.localPosition = Inventory.Instance.rightPoint;

            filterPanel.pivot = Vector3.zero;
            filterPanel.anchoredPosition = filterPosition;
            StartCoroutine(_Show(filterPanel, Vector3.zero, true, true));

            if (!inventoryOnly)
            {
                ShowTopic(true);
                SetBackButton(true, true, () => MenuEvents.OnMenuBack());
                TickerController.SetTooltipType(TickerController.TooltipType.Tooltip_Inventory, false);
            }
        }
    }

    /// <summary>
    /// Toggles craft mode on top of the inventory, using craftPanel's active state to decide the
    /// direction. Both directions first close any open detail panel and disable slot dragging.
    /// Leaving restores the normal filter, slot clicks and the inventory header. Entering switches
    /// to filter 5, turns slot dragging on and slot clicks off, and fades the craft panel in. The
    /// footer button is always left disabled at the end.
    /// </summary>
    public void ShowCraftPanel()
    {
        Inventory.Instance.ClearSelection();
        Inventory.Instance.scrollRect.horizontalNormalizedPosition = 0.001f;

        captionPanel.pivot = new Vector2(0.5f, 0f);
        StartCoroutine(_Show(captionPanel, Vector3.down * 5, true));

        // craftDescriptionPanel is faded in on both paths, but the leave path below deactivates
        // its GameObject straight away.
        StartCoroutine(Utils.FadeIn(Instance.craftDescriptionPanel, 0.5f));

        // Each detail panel that is currently open is slid out to the side it came from; closed
        // panels are skipped.
        if (selectedItemPanel.gameObject.activeSelf)
        {
            selectedItemPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(selectedItemPanel, Inventory.Instance.rightPoint, false));
        }

        if (equipedItemPanel.gameObject.activeSelf)
        {
            equipedItemPanel.pivot = new Vector2(1f, 0f);
            StartCoroutine(_Show(equipedItemPanel, Inventory.Instance.leftPoint, false));
        }

        if (selectedPremiumItemPanel.gameObject.activeSelf)
        {
            selectedPremiumItemPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(selectedPremiumItemPanel, Inventory.Instance.rightPoint, false));
        }

        if (equipedPremiumItemPanel.gameObject.activeSelf)
        {
            equipedPremiumItemPanel.pivot = new Vector2(1f, 0f);
            StartCoroutine(_Show(equipedPremiumItemPanel, Inventory.Instance.leftPoint, false));
        }

        if (consumableItemPanel.gameObject.activeSelf)
        {
            consumableItemPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(consumableItemPanel, Inventory.Instance.rightPoint, false));
        }

        if (craftItemPanel.gameObject.activeSelf)
        {
            craftItemPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(craftItemPanel, Inventory.Instance.rightPoint, false));
        }

        if (craftPremiumItemPanel.gameObject.activeSelf)
        {
            craftPremiumItemPanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(craftPremiumItemPanel, Inventory.Instance.rightPoint, false));
        }

        if (craftSchemePanel.gameObject.activeSelf)
        {
            craftSchemePanel.pivot = new Vector2(0f, 0f);
            StartCoroutine(_Show(craftSchemePanel, Inventory.Instance.rightPoint, false));
        }

        foreach (Slot s in Inventory.Instance.slots)
        {
            s.GetComponent<DragHandler>().enabled = false;
        }

        // Clears DragHandler's static last-dragged item so no drag carries across the mode switch.
        DragHandler.lastItem = null;

        if (craftPanel.gameObject.activeSelf)
        {
            CraftManager.Instance.craftControll.enabled = false;

            // Back to filter 0, with the first inventory filter toggle on and the others off, so
            // the toggles match the restored filter.
            Inventory.Instance.SetFilter(0);
            Inventory.Instance.Filter();

            craftDescriptionPanel.gameObject.SetActive(false);

            filterPanel.GetChild(0).GetComponent<Toggle>().isOn = true;

            for (int i = 1; i < filterPanel.childCount; i++)
            {
                filterPanel.GetChild(i).GetComponent<Toggle>().isOn = false;
            }

            craftFilterPanel.pivot = Vector3.up;
            craftFilterPanel.anchoredPosition = Vector3.zero;
            StartCoroutine(_Show(craftFilterPanel, filterPosition, false, true));

            // Outside craft mode slots take clicks again and do not drag, and all marks are
            // cleared. Then only the craft manager's equipped slot, if any, is marked again.
            foreach (Slot s in Inventory.Instance.slots)
            {
                s.GetComponent<DragHandler>().enabled = false;
                s.GetComponent<Image>().raycastTarget = true;
                s.mark.enabled = false;
            }

            if (CraftManager.Instance.equipedSlot != null)
            {
                CraftManager.Instance.equipedSlot.mark.enabled = true;
            }

            // Craft slots are emptied through the event and the manager's list is cleared, so
            // ingredients do not remain when craft mode is entered again.
            MenuEvents.OnClearCraftSlots();
            CraftManager.Instance.craftItems.Clear();

            crystalButton.interactable = true;
            craftButton.gameObject.SetActive(true);

            craftPanel.interactable = false;
            StartCoroutine(Utils.FadeOut(craftPanel, 0.5f, () => craftPanel.gameObject.SetActive(false)));
            SetBackButton(true, true, () => MenuEvents.OnMenuBack());

            picklocksTradeButton.interactable = true;

            // The craft header did not change activePanel, so this restores the inventory header
            // and footer action.
            SetActivePanelTopic();

            filterPanel.pivot = Vector3.zero;
            filterPanel.anchoredPosition = filterPosition;
            StartCoroutine(_Show(filterPanel, Vector3.zero, true, true));
        }
        else
        {
            CraftManager.Instance.craftControll.enabled = true;

            Inventory.Instance.SetFilter(5);
            Inventory.Instance.Filter();

            craftDescriptionPanel.gameObject.SetActive(true);

            // The craft filter bar starts with its first toggle on and the others off, in line
            // with SetFilter(5).
            craftFilterPanel.GetChild(0).GetComponent<Toggle>().isOn = true;

            for (int i = 1; i < craftFilterPanel.childCount; i++)
            {
                craftFilterPanel.GetChild(i).GetComponent<Toggle>().isOn = false;
            }

            // The craft detail panels are only placed at the right point here; they slide in later
            // when a craft item is selected.
            craftItemPanel.pivot = new Vector2(0f, 0f);
            craftItemPanel.localPosition = Inventory.Instance.rightPoint;

            craftPremiumItemPanel.pivot = new Vector2(0f, 0f);
            craftPremiumItemPanel.localPosition = Inventory.Instance.rightPoint;

            craftSchemePanel.pivot = new Vector2(0f, 0f);
            craftSchemePanel.localPosition = Inventory.Instance.rightPoint;

            craftFilterPanel.pivot = Vector3.zero;
            craftFilterPanel.anchoredPosition = filterPosition;
            StartCoroutine(_Show(craftFilterPanel, Vector3.zero, true, true));

            if (CraftInventoryControll.Instance != null)
            {
                CraftInventoryControll.Instance.UpdtateSlots();
            }

            // In craft mode slots are dragged rather than clicked: dragging is on and the slot
            // image no longer catches raycasts.
            foreach (Slot s in Inventory.Instance.slots)
            {
                s.GetComponent<DragHandler>().enabled = true;
                s.GetComponent<Image>().raycastTarget = false;
                s.mark.enabled = false;
            }

            crystalButton.interactable = false;
            craftButton.gameObject.SetActive(false);

            craftPanel.gameObject.SetActive(true);
            craftPanel.interactable = false;
            // The panel stays non-interactable until its 0.5 s fade-in finishes, so taps during
            // the fade are ignored.
            StartCoroutine(Utils.FadeIn(craftPanel, 0.5f, () => craftPanel.interactable = true));

            // Back now leaves craft mode by calling this method again, which takes the other
            // branch.
            SetBackButton(true, true, () => ShowCraftPanel());

            picklocksTradeButton.interactable = false;

            OnMenuSelected("MenuCraft");

            filterPanel.pivot = Vector3.up;
            filterPanel.anchoredPosition = Vector3.zero;
            StartCoroutine(_Show(filterPanel, filterPosition, false, true));
        }

        footerButton.interactable = false;
    }

    /// <summary>
    /// Opens the levels of a tapped zone. A toggle group also calls this when a zone toggle turns
    /// off, which is why the early return is needed. The outline and pointer move to the new zone.
    /// Every level refreshes its stats for that zone and is deselected, and the footer stays
    /// disabled until SelectLevel accepts an unlocked level.
    /// </summary>
    public void ShowLevelPanel(Zone zone)
    {
        if (!zone.toggle.isOn)
        {
            return;
        }

        zoneOutlines[zoneId].SetActive(false);
        zoneOutlines[zone.id].SetActive(true);
        zoneId = zone.id;

        zonesPointer.transform.localPosition = zone.transform.localPosition;
        zonesPointer.SetActive(true);

        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].UpdateStats(zoneId);
            levels[i].SwitchOff();
        }

        footerButton.interactable = false;

        if (!levelPanel.gameObject.activeSelf)
        {
            // Pivot x 2 places the panel two widths to the left of menuPoint, so on its first
            // appearance it slides in beside the zone list.
            levelPanel.pivot = new Vector2(2f, 0.5f);
            StartCoroutine(_Show(levelPanel, menuPoint, true));
        }

        nextZone = false;
    }

    /// <summary>
    /// Toggles the shop. The shop fades rather than slides, and the shop's own filter bar slides
    /// with it. shopOnly skips the header, footer, back button and ticker changes. On hide the
    /// caption returns to its rest point; on show it moves to captionPosition with a top pivot.
    /// </summary>
    public void ShowShop(bool shopOnly = false)
    {
        if (shopPanel.gameObject.activeSelf)
        {
            shopPanel.interactable = false;
            StartCoroutine(Utils.FadeOut(shopPanel, 0.5f, () => shopPanel.gameObject.SetActive(false)));

            if (!shopOnly)
            {
                ShowTopic(false);
                SetBackButton(false);
                TickerController.SetTooltipType(TickerController.TooltipType.Tooltip_Main, true);
            }

            captionPanel.pivot = new Vector2(0.5f, 0f);
            StartCoroutine(_Show(captionPanel, Vector3.down * 5f, true));

            SetZoomButton(false);

            ShopController.Instance.filterPanel.pivot = Vector3.up;
            ShopController.Instance.filterPanel.anchoredPosition = Vector3.zero;
            StartCoroutine(_Show(ShopController.Instance.filterPanel, filterPosition, false, true));
        }
        else
        {
            // The group is made active with interaction off and raycasts on. Interaction is
            // switched on only once the 0.5 s fade-in completes.
            shopPanel.interactable = false;
            shopPanel.blocksRaycasts = true;
            shopPanel.gameObject.SetActive(true);

            StartCoroutine(Utils.FadeIn(shopPanel, 0.5f, () => shopPanel.interactable = true));

            if (!shopOnly)
            {
                ShowTopic(true);
                SetBackButton(true, true, () => MenuEvents.OnMenuBack());
                TickerController.SetTooltipType(TickerController.TooltipType.Tooltip_Shop, false);
            }

            captionPanel.pivot = new Vector2(0.5f, 1f);
            StartCoroutine(_Show(captionPanel, captionPosition, true));

            // Registers ShopController.Fitting as the zoom action while leaving the zoom button
            // hidden and non-interactable.
            SetZoomButton(false, false, () => ShopController.Instance.Fitting());

            ShopController.Instance.filterPanel.pivot = Vector3.zero;
            ShopController.Instance.filterPanel.anchoredPosition = filterPosition;
            StartCoroutine(_Show(ShopController.Instance.filterPanel, Vector3.zero, true, true));
        }
    }

    /// <summary>
    /// Toggles the crystal overlay. The first block calls the Show method of the current main panel
    /// in its only mode. Those methods are toggles, so on opening this hides the main panel and on
    /// closing it brings it back, with header and back button untouched. activePanel is not changed
    /// by the crystal header, so both calls pick the same panel.
    /// </summary>
    public void ShowCrystalPanel()
    {
        if (activePanel == inventoryPanel)
        {
            ShowInventory(true);
        }
        else if (activePanel == shopPanel.GetComponent<RectTransform>())
        {
            ShowShop(true);
        }
        else if (activePanel == zonePanel)
        {
            ShowBlockMenu(true);
        }

        if (crystalPanel.gameObject.activeSelf)
        {
            // On close, back returns to the menu-back event and the picklock button is enabled
            // again. SetActivePanelTopic then restores the main panel's header and footer action.
            crystalButton.interactable = true;
            crystalPanel.interactable = false;
            StartCoroutine(Utils.FadeOut(crystalPanel, 0.5f, () => crystalPanel.gameObject.SetActive(false)));
            SetBackButton(true, true, () => MenuEvents.OnMenuBack());

            picklocksTradeButton.interactable = true;

            SetActivePanelTopic();
        }
        else
        {
            // On open, the crystal and picklock buttons are disabled so the two overlays never
            // stack, and back closes this overlay by calling the method again.
            crystalButton.interactable = false;
            crystalPanel.gameObject.SetActive(true);
            crystalPanel.interactable = false;
            StartCoroutine(Utils.FadeIn(crystalPanel, 0.5f, () => crystalPanel.interactable = true));
            SetBackButton(true, true, () => ShowCrystalPanel());

            picklocksTradeButton.interactable = false;

            OnMenuSelected("MenuCrystalsTrade");
        }

        footerButton.interactable = false;
    }

    /// <summary>
    /// Toggles the picklock trade overlay the same way ShowCrystalPanel does, hiding or restoring
    /// the main panel through its only-mode toggle. In this overlay the crystal button is the one
    /// disabled. Opening also resets the trade panel in the inventory.
    /// </summary>
    public void ShowPicklocksTradePanel()
    {
        if (activePanel == inventoryPanel)
        {
            ShowInventory(true);
        }
        else if (activePanel == shopPanel.GetComponent<RectTransform>())
        {
            ShowShop(true);
        }
        else if (activePanel == zonePanel)
        {
            ShowBlockMenu(true);
        }

        if (picklocksTradePanel.gameObject.activeSelf)
        {
            picklocksTradeButton.interactable = true;
            picklocksTradePanel.interactable = false;
            StartCoroutine(Utils.FadeOut(picklocksTradePanel, 0.5f, () => picklocksTradePanel.gameObject.SetActive(false)));
            SetBackButton(true, true, () => MenuEvents.OnMenuBack());

            crystalButton.interactable = true;

            SetActivePanelTopic();
        }
        else
        {
            picklocksTradeButton.interactable = false;
            picklocksTradePanel.gameObject.SetActive(true);
            picklocksTradePanel.interactable = false;
            StartCoroutine(Utils.FadeIn(picklocksTradePanel, 0.5f, () => picklocksTradePanel.interactable = true));
            SetBackButton(true, true, () => ShowPicklocksTradePanel());

            crystalButton.interactable = false;

            OnMenuSelected("MenuPicklocksTrade");

            Inventory.Instance.ResetPicklocksTradePanel();
        }

        footerButton.interactable = false;
    }

    /// <summary>
    /// Handles a level toggle. Turning a toggle off does nothing. A locked level disables Play. Any
    /// other status enables it and records the zone and level in LevelInfo for the level scene, and
    /// resets the guides.
    /// </summary>
    public void SelectLevel(Level level)
    {
        if (!level.toggle.isOn)
        {
            return;
        }

        Status status = SLManager.GetLevelStatus(zoneId, level.id);

        if (status == Status.Locked)
        {
            footerButton.interactable = false;
        }
        else
        {
            footerButton.interactable = true;

            LevelInfo.zone = (ZoneType)zoneId;
            LevelInfo.level = level.id;

            Guide.ResetGuides();
        }
    }

    /// <summary>
    /// Shows or hides the header and footer together. Flipping the pivots makes the same target
    /// points place the bars either inside or outside the view. Pivot y 1 hangs the header below
    /// headerPosition and y 0 puts it above; the footer is the reverse. Hiding also disables the
    /// footer button and dims the footer background to 0.3.
    /// </summary>
    public void ShowTopic(bool active)
    {
        if (active)
        {
            headerPanel.pivot = new Vector2(0.5f, 1f);
            footerPanel.pivot = new Vector2(0.5f, 0f);
            StartCoroutine(Utils.Fade(footerBG, 0.5f, 1f));
        }
        else
        {
            headerPanel.pivot = new Vector2(0.5f, 0f);
            footerPanel.pivot = new Vector2(0.5f, 1f);
            footerButton.interactable = false;
            StartCoroutine(Utils.Fade(footerBG, 0.5f, 0.3f));
        }

        StartCoroutine(_Show(headerPanel, headerPosition, active));
        StartCoroutine(_Show(footerPanel, footerPosition, active));
    }

    /// <summary>
    /// Restores the header and footer action for activePanel after an overlay closes; when
    /// activePanel is null nothing changes.
    /// </summary>
    public void SetActivePanelTopic()
    {
        if (activePanel == zonePanel)
        {
            OnMenuSelected("MenuMap");
        }
        else if (activePanel == inventoryPanel)
        {
            OnMenuSelected("MenuInventory");
        }
        else if (activePanel == shopPanel.GetComponent<RectTransform>())
        {
            OnMenuSelected("MenuShop");
        }
    }

    void StartLevel()
    {
        MenuEvents.OnMenuSelected("MenuStartLevel");
    }

    /// <summary>
    /// Moves a panel from its current position toward to. The lerp factor t rises by deltaTime
    /// times SPEED each frame until it reaches 1.1. Vector3.Lerp clamps t at 1, so the panel lands
    /// exactly on to and the extra 0.1 only adds a few frames. At 60 fps, t grows by about 0.067
    /// per frame, so the loop runs about 17 frames. active true activates the panel before moving
    /// it; false deactivates it afterwards. action runs last.
    /// </summary>
    public static IEnumerator _Show(RectTransform panel, Vector3 to, bool active, bool anchored = false, UnityAction action = null)
    {
        float t = 0f;
        // anchored chooses between anchoredPosition and localPosition for both reading and
        // writing, so to must be given in the same space.
        Vector3 from = anchored ? (Vector3)panel.anchoredPosition : panel.localPosition;

        if (active)
        {
            panel.gameObject.SetActive(true);
        }

        while (t < 1.1f)
        {
            t += Time.deltaTime * SPEED;

            if (anchored)
            {
                panel.anchoredPosition = Vector3.Lerp(from, to, t);
            }
            else
            {
                panel.localPosition = Vector3.Lerp(from, to, t);
            }

            yield return new WaitForEndOfFrame();
        }

        if (!active)
        {
            panel.gameObject.SetActive(false);
        }

        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// The caption is always localized. Listeners are replaced only when an action is given; with
    /// null the button keeps its current listeners, as in the inventory's Equip case.
    /// </summary>
    public void SetFooterButton(string caption, UnityAction action = null)
    {
        if (action != null)
        {
            footerButton.onClick.RemoveAllListeners();
            footerButton.onClick.AddListener(action);
        }

        footerButton.transform.GetChild(0).GetComponent<Text>().text = LangManager.GetString(caption);
    }

    /// <summary>
    /// Hiding the back button resets its click to the quit dialog. Showing it sets interactable. A
    /// non-null action then replaces whatever listener is present, even on the hiding path.
    /// </summary>
    public void SetBackButton(bool active, bool interactable = true, UnityAction action = null)
    {
        if (!active)
        {
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(Quit);
        }
        else
        {
            backButton.interactable = interactable;
        }

        if (action != null)
        {
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(action);
        }
    }

    /// <summary>
    /// Slides the zoom button only when its visibility actually changes. Showing starts it one
    /// tenth of the screen height to the left, with pivot (0, 0). Hiding starts it the same
    /// distance to the right, with pivot (1, 0). Both then move it to anchored zero; at a screen
    /// height of 1080 the offset is 108. A hidden button is always non-interactable, and a given
    /// action replaces its listeners.
    /// </summary>
    public void SetZoomButton(bool active, bool interactable = true, UnityAction action = null)
    {
        if (!zoomButton.gameObject.activeSelf && active)
        {
            zoomButtonPanel.pivot = new Vector2(0f, 0f);
            zoomButtonPanel.anchoredPosition = new Vector2(-Screen.height * 0.1f, 0f);
            StartCoroutine(_Show(zoomButtonPanel, Vector2.zero, active, true));
        }

        if (zoomButton.gameObject.activeSelf && !active)
        {
            zoomButtonPanel.pivot = new Vector2(1f, 0f);
            zoomButtonPanel.anchoredPosition = new Vector2(Screen.height * 0.1f, 0f);
            StartCoroutine(_Show(zoomButtonPanel, Vector2.zero, active, true));
        }

        if (!active)
        {
            zoomButton.interactable = false;
        }
        else
        {
            zoomButton.interactable = interactable;
        }

        if (action != null)
        {
            zoomButton.onClick.RemoveAllListeners();
            zoomButton.onClick.AddListener(action);
        }
    }

    public void SetOptionsButtonActive(bool active)
    {
        // The parent object is toggled, so everything grouped with the options button appears or
        // disappears with it.
        optionsButton.transform.parent.gameObject.SetActive(active);
    }

    /// <summary>
    /// Sets the header text and footer action for a menu name, arriving from MenuEvents or from
    /// direct calls. Only MenuMap, MenuInventory and MenuShop change activePanel; the crystal,
    /// craft and picklock cases keep it. Unknown names change nothing but still hide the
    /// rewarded-video button.
    /// </summary>
    void OnMenuSelected(string s)
    {
        switch (s)
        {
            case "MenuMap":
                activePanel = zonePanel;
                headerText.text = LangManager.GetString("Map");
                SetFooterButton("Play", () => StartLevel());
                break;

            case "MenuInventory":
                activePanel = inventoryPanel;
                headerText.text = LangManager.GetString("Inventory");
                SetFooterButton("Equip");
                break;

            case "MenuShop":
                activePanel = shopPanel.GetComponent<RectTransform>();
                headerText.text = LangManager.GetString("Shop");

                // Buying and trading go through a confirmation box; only its confirm callback
                // calls Buy or OnPicklocksTrade.
                UnityAction action = () =>
                {
                    string header = LangManager.GetString("MB_ItemPurchaseHeader");
                    string message = LangManager.GetString("MB_ItemPurchaseMessage");
                    MessageBox.Show(header, message, () => ShopController.Instance.Buy(), null);
                };

                SetFooterButton("Buy", action);
                break;

            case "MenuCrystalsTrade":
                headerText.text = LangManager.GetString("CrystalHeader");
                SetFooterButton("Buy", () => Purchaser.Instance.Purchase());
                break;

            case "MenuCraft":
                headerText.text = LangManager.GetString("Craft");
                SetFooterButton("Create", () => CraftManager.Instance.Craft());
                break;

            case "MenuPicklocksTrade":
                headerText.text = LangManager.GetString("TradeHeader");

                UnityAction act = () =>
                {
                    string header = LangManager.GetString("MB_PicklockTradeHeader");
                    string message = LangManager.GetString("MB_PicklockTradeMessage");
                    MessageBox.Show(header, message, () => Inventory.Instance.OnPicklocksTrade(), null);
                };

                SetFooterButton("Trade", act);
                break;
        }

        // Any menu selection slides the rewarded-video button above the top-right corner and
        // deactivates it; OnRewardedVideoLoaded shows it again only when no panel is active.
        rewardedVideoButton.pivot = Vector2.right;
        StartCoroutine(_Show(rewardedVideoButton, new Vector3(Screen.width, Screen.height), false));
    }

    /// <summary>
    /// Clearing activePanel marks the bare menu; OnRewardedVideoLoaded relies on this to decide
    /// whether to show its button.
    /// </summary>
    public void OnMenuBack()
    {
        activePanel = null;
    }

    public void Options()
    {
        // The options panel toggles on its active state. Pivot (0, 0) at zero places it above and
        // to the right of the origin; (0, 1) places it below.
        bool appear = !optionsPanel.gameObject.activeSelf;

        if (appear)
        {
            optionsPanel.pivot = Vector2.zero;
        }
        else
        {
            optionsPanel.pivot = Vector2.up;
        }

        StartCoroutine(_Show(optionsPanel, Vector3.zero, appear));
    }

    #region TOGGLE EVENTS

    public void OnQualityChanged(bool isOn)
    {
        SLManager.SetQualityStatus(isOn);
        MenuEvents.OnQualityChange(isOn);
    }

    public void OnGuideChanged(bool isOn)
    {
        SLManager.SetGuideStatus(isOn);
    }

    public void OnSoundChanged(bool isOn)
    {
        // Exposed mixer parameters in decibels: 0 dB is full volume and -80 dB is the mixer's
        // floor, which mutes the group. The choice is also saved.
        if (isOn)
        {
            mixer.SetFloat("SoundVol", 0f);
        }
        else
        {
            mixer.SetFloat("SoundVol", -80f);
        }

        SLManager.SetSoundStatus(isOn);
    }

    public void OnMusicChanged(bool isOn)
    {
        if (isOn)
        {
            mixer.SetFloat("MusicVol", 0f);
        }
        else
        {
            mixer.SetFloat("MusicVol", -80f);
        }

        SLManager.SetMusicStatus(isOn);
    }

    /// <summary>
    /// Language switching needs confirmation. On confirm, Russian becomes English and any other
    /// language becomes Russian. The choice is saved, strings are reloaded, and the Menu scene is
    /// loaded again so every label is rebuilt. Cancel only clears pause.
    /// </summary>
    public void OnLanguageChanged()
    {
        UnityAction action = () =>
        {
            SystemLanguage language = LangManager.language == SystemLanguage.Russian ? SystemLanguage.English : SystemLanguage.Russian;

            SLManager.SetLanguage(language);
            LangManager.Load();

            LoadScreen.Show("Menu");
        };

        pause = true;
        string header = LangManager.GetString("MB_NotificationHeader");
        string message = LangManager.GetString("MB_LanguageMessage");
        MessageBox.Show(header, message, action, () => pause = false);
    }

    #endregion

    /// <summary>
    /// Scrolls the zone list so the zone after LevelInfo.zone is at the top, clamped so the list
    /// never scrolls past its end. Each zone row is 10% of the screen height. Example with a screen
    /// height of 1000, so rows of 100, ZONE_COUNT 10 and a viewport of 600: next index 3 gives next
    /// 300 and clamp 600 - 700 &lt; 0, so clamp is 0 and the offset is 300. Next index 8 gives next
    /// 800 and clamp 600 - 200 = 400, so the offset is 400 and the last rows fill the viewport.
    /// </summary>
    public void ShowNextZone()
    {
        MenuEvents.OnMenuSelected("MenuMap");

        int nextZoneIndex = (int)LevelInfo.zone + 1;

        // When the finished zone was the last one, the index falls outside the list and no
        // scrolling happens.
        if (nextZoneIndex < SLManager.ZONE_COUNT)
        {
            float height = Screen.height * 0.1f;
            float next = nextZoneIndex * height;
            float clamp = zoneScrollRect.viewport.rect.height - (height * SLManager.ZONE_COUNT - next);

            if (clamp < 0)
            {
                clamp = 0f;
            }

            zoneScrollRect.content.anchoredPosition = Vector3.up * (next - clamp);
        }
    }

    /// <summary>
    /// Asks for confirmation before quitting, with pause set so Escape cannot reopen the dialog. On
    /// confirm, the saving panel fades in and GooglePlayServicesManager.QuitRequest is called only
    /// after that fade completes. Cancel clears pause.
    /// </summary>
    public void Quit()
    {
        pause = true;

        string header = LangManager.GetString("MB_QuitHeader");
        string message = LangManager.GetString("MB_QuitMessage");
        UnityAction action = () =>
        {
            savingPanel.gameObject.SetActive(true);
            StartCoroutine(Utils.FadeIn(savingPanel, 0.5f, () =>
            {
                GooglePlayServicesManager.QuitRequest();
            }));
        };

        MessageBox.Show(header, message, action, () => pause = false);
    }

    /// <summary>
    /// Applies a difficulty toggle; the toggle turning off is ignored. After saving, the
    /// stats-update event fires and the first ten zones and levels refresh their stats and levels
    /// are deselected. Both arrays must hold at least ten entries. Play stays disabled until a
    /// level is chosen again.
    /// </summary>
    public void ChangeDifficulty(DifficultyToggle dif)
    {
        if (!dif.toggle.isOn)
        {
            return;
        }

        SLManager.SetDifficulty(dif.difficulty);

        MenuEvents.OnStatsUpdate();

        for (int i = 0; i < 10; i++)
        {
            zones[i].UpdateStats();
            levels[i].UpdateStats(zoneId);
            levels[i].SwitchOff();
        }

        footerButton.interactable = false;
    }

    public void OnDestroy()
    {
        MenuEvents.MenuSelected -= OnMenuSelected;
        MenuEvents.MenuBack -= OnMenuBack;
        Instance = null;
    }

    /// <summary>
    /// Reward for a finished video: the cash object from the first case prefab gets its count set
    /// to 5 and is shown in a message, with pause held until it closes. The 5 is added to the
    /// player's cash and the next ad is requested. It reads Inventory.Instance rather than this
    /// menu's Instance.
    /// </summary>
    public static void OnRewardedVideoCompleted()
    {
        pause = true;
        UnityAction action = () => pause = false;

        Cash cash = (Inventory.Instance.casePrefabs[0]._case.cash as CashPrefab).cash;
        cash.count = 5;

        MessageBox.Show(cash, action);

        MenuEvents.OnAddCash(cash.count);
        AdManager.LoadRewardedAd();
    }

    /// <summary>
    /// Called when an ad finishes loading; it may fire after the menu is gone, so a null Instance
    /// returns early. The button appears only on the bare menu. Pivot (1, 1) at the screen's
    /// top-right point places it below and to the left of that point.
    /// </summary>
    public static void OnRewardedVideoLoaded()
    {
        if (Instance == null)
        {
            return;
        }

        if (Instance.activePanel == null)
        {
            Instance.rewardedVideoButton.pivot = Vector2.one;
            Instance.StartCoroutine(_Show(Instance.rewardedVideoButton, new Vector3(Screen.width, Screen.height), true));
        }
    }

    /// <summary>
    /// The button slides away first; the ad is shown only from _Show's completion action, after the
    /// slide ends.
    /// </summary>
    public void ShowRewardedVideo()
    {
        rewardedVideoButton.pivot = Vector2.right;
        StartCoroutine(_Show(rewardedVideoButton, new Vector3(Screen.width, Screen.height), false, false, () => AdManager.ShowRewardedAd()));
    }

    /// <summary>
    /// Signing out sets the sign-in sprite straight away. Signing in is asynchronous, so the
    /// callback picks the log-out sprite on success and keeps the sign-in sprite on failure, in the
    /// current language.
    /// </summary>
    public void Authenticate()
    {
        if(GooglePlayServicesManager.Authenticated)
        {
            GooglePlayServicesManager.SignOut();
            authenticateImage.sprite = (LangManager.language == SystemLanguage.Russian ? logInSpriteRus : logInSpriteEng);
        }
        else
        {
            Action<bool> action = success => 
            {
                if(success)
                {
                    authenticateImage.sprite = (LangManager.language == SystemLanguage.Russian ? logOutSpriteRus : logOutSpriteEng);
                }
                else
                {
                    authenticateImage.sprite = (LangManager.language == SystemLanguage.Russian ? logInSpriteRus : logInSpriteEng);
                }
            };

            GooglePlayServicesManager.Authenticate(action);
        }
    }

    /// <summary>
    /// Opens the achievements UI through GooglePlayServicesManager; the menu's own state is not
    /// changed.
    /// </summary>
    public void ShowAchievements()
    {
        GooglePlayServicesManager.ShowAchievements();
    }
}
