/*
 * Drives the in-level interface. Start subscribes to GameEvents so the distance and picklock texts
 * and the pause button's interactivity follow gameplay, and OnDestroy removes those handlers.
 * Pause flips a single flag that swaps button sprites, plays animator states, pauses or resumes
 * particle systems and raises GameEvents.OnPause. The sound, music and quality handlers write to
 * the audio mixer or raise an event, and each saves its value through SLManager. The shop overlay
 * holds a content view and a crystal view that swap with half-second fades, and each switch
 * rewires what the back and buy buttons do.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class LevelUIManager : MonoBehaviour
{
    public Text distanceText;
    public Text picklockText;
    public Text cashText;
    public Text headerText;
    public Image pauseImage;
    public Button pauseButton;
    public Button backButton;
    public Button cashButton;
    public Button buyButton;
    public Sprite pauseSprite;
    public Sprite pausePressedSprite;
    public Sprite playSprite;
    public Sprite playPressedSprite;
    public RectTransform statPanel;
    public RectTransform optionsPanel;
    public CanvasGroup shopPanel;
    public CanvasGroup shopContentPanel;
    public CanvasGroup crystalPanel;
    public GameObject pauseButtonShadow;
    public CanvasGroup guidePanel;
    public RectTransform guideInteractionArea;
    public AudioMixer mixer;

    public Image qualityHighImage;
    public Image qualityLowImage;
    public Button shopButton;
    public Button menuButton;
    public Sprite qualityHighSpriteRus;
    public Sprite qualityLowSpriteRus;
    public Sprite qualityHighSpriteEng;
    public Sprite qualityLowSpriteEng;
    public Sprite shopSpriteRus;
    public Sprite shopPressedSpriteRus;
    public Sprite shopSpriteEng;
    public Sprite shopPressedSpriteEng;
    public Sprite menuSpriteRus;
    public Sprite menuPressedSpriteRus;
    public Sprite menuSpriteEng;
    public Sprite menuPressedSpriteEng;

    /// <summary>
    /// Disabled in Awake and first enabled by Pause; nothing in this class disables it again.
    /// </summary>
    Animator animator;
    ToggleGroup crystalPanelToggleGroup;
    RectTransform captionPanel;
    /// <summary>
    /// Starts false, so the first Pause call pauses the game and the second resumes it.
    /// </summary>
    private bool pause;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code only sees it while this component
    /// exists.
    /// </summary>
    public static LevelUIManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
        // The animator stays off until the first pause, so no "Pause" or "Unpause" state runs
        // before the player presses the button.
        animator.enabled = false;
    }

    public void Start()
    {
        // Endless mode hides the stat panel; every other mode keeps it and hides the pause button
        // shadow instead.
        if (LevelInfo.gameMode == GameMode.Endless)
            statPanel.gameObject.SetActive(false);
        else
            pauseButtonShadow.SetActive(false);

        // The toggles are found by GameObject name and must be active. Setting isOn through the
        // property raises onValueChanged when the value changes, so any handler wired to these
        // toggles runs here with the saved value.
        GameObject.Find("SoundToggle").GetComponent<Toggle>().isOn = SLManager.GetSoundStatus();
        GameObject.Find("MusicToggle").GetComponent<Toggle>().isOn = SLManager.GetMusicStatus();
        GameObject.Find("QualityToggle").GetComponent<Toggle>().isOn = SLManager.GetQualityStatus();
        crystalPanelToggleGroup = crystalPanel.gameObject.GetComponent<ToggleGroup>();
        // The caption panel is the parent of ShopController's name text, so
        // ShopController.Instance must already be set when this Start runs.
        captionPanel = ShopController.Instance.nameText.transform.parent.GetComponent<RectTransform>();

        GameEvents.PicklockTake += OnPicklockTake;
        GameEvents.DistanceChange += OnDistanceChange;
        GameEvents.PlayerDead += OnPlayerDead;
        GameEvents.PlayerRevived += OnPlayerRevived;

        if (LangManager.language == SystemLanguage.Russian)
        {
            (shopButton.targetGraphic as Image).sprite = shopSpriteRus;
            // SpriteState is a struct, so it is copied, changed and assigned back; changing the
            // copy alone would leave the button as it was.
            SpriteState spriteState = shopButton.spriteState;
            spriteState.pressedSprite = shopPressedSpriteRus;
            shopButton.spriteState = spriteState;

            (menuButton.targetGraphic as Image).sprite = menuSpriteRus;
            spriteState = menuButton.spriteState;
            spriteState.pressedSprite = menuPressedSpriteRus;
            menuButton.spriteState = spriteState;

            qualityHighImage.sprite = qualityHighSpriteRus;
            qualityLowImage.sprite = qualityLowSpriteRus;
        }
        else
        {
            (shopButton.targetGraphic as Image).sprite = shopSpriteEng;
            SpriteState spriteState = shopButton.spriteState;
            spriteState.pressedSprite = shopPressedSpriteEng;
            shopButton.spriteState = spriteState;

            (menuButton.targetGraphic as Image).sprite = menuSpriteEng;
            spriteState = menuButton.spriteState;
            spriteState.pressedSprite = menuPressedSpriteEng;
            menuButton.spriteState = spriteState;

            qualityHighImage.sprite = qualityHighSpriteEng;
            qualityLowImage.sprite = qualityLowSpriteEng;
        }
    }

    public void Pause()
    {
        // A single flag serves both directions: true means the game is paused and the button now
        // shows the play sprites.
        pause = !pause;

        if (pause)
        {
            pauseImage.sprite = playSprite;
            SpriteState spriteState = pauseButton.spriteState;
            spriteState.pressedSprite = playPressedSprite;
            pauseButton.spriteState = spriteState;

            animator.enabled = true;
            animator.Play("Pause");
            // FindObjectsOfType returns only active systems. Systems tagged "Effect" keep running
            // while everything else is frozen, and the same rule is used to resume them.
            foreach (var ps in FindObjectsOfType<ParticleSystem>())
                if (ps.tag != "Effect") ps.Pause();
        }
        else
        {
            pauseImage.sprite = pauseSprite;
            SpriteState spriteState = pauseButton.spriteState;
            spriteState.pressedSprite = pausePressedSprite;
            pauseButton.spriteState = spriteState;
            
            animator.Play("Unpause");
            foreach (var ps in FindObjectsOfType<ParticleSystem>())
                if (ps.tag != "Effect") ps.Play();
        }
        // Subscribers receive the new state, true when paused, after the sprites, animator and
        // particles have already changed.
        GameEvents.OnPause(pause, null);
    }

    private void OnPicklockTake(int count)
    {
        picklockText.text = count.ToString();
    }

    private void OnDistanceChange(int distance)
    {
        // A distance of 120 is shown as "120 m".
        distanceText.text = distance + " m";
    }

    public void ExitToMenu()
    {
        string header = LangManager.GetString("MB_ToMenuHeader");
        string message = LangManager.GetString("MB_ToMenuMessage");

        // Only the confirm callback does anything, loading the "Menu" scene; the cancel callback
        // is null.
        MessageBox.Show(header, message, () => { LoadScreen.Show("Menu"); }, null);
    }

    public void Restart()
    {
        string header = LangManager.GetString("MB_RestartHeader");
        string message = LangManager.GetString("MB_RestartMessage");

        // Confirming reloads the "Level" scene, which starts the level over.
        MessageBox.Show(header, message, () => { LoadScreen.Show("Level"); }, null);
    }

    public void Quality(bool isOn)
    {
        GameEvents.OnQualityChange(isOn);
        SLManager.SetQualityStatus(isOn);
    }

    public void Sound(bool isOn)
    {
        // Sound plays at -7 dB when on. -80 dB is the mixer's lowest attenuation, so off is
        // silent.
        if (isOn)
            mixer.SetFloat(MusicManager.SOUND, -7);
        else
            mixer.SetFloat(MusicManager.SOUND, -80);

        SLManager.SetSoundStatus(isOn);
    }

    public void Music(bool isOn)
    {
        // Music plays at 0 dB when on and drops to the -80 dB floor when off.
        if (isOn)
            mixer.SetFloat(MusicManager.MUSIC, 0);
        else
            mixer.SetFloat(MusicManager.MUSIC, -80);

        SLManager.SetMusicStatus(isOn);
    }

    public void OnPlayerDead()
    {
        // While the player is dead the game cannot be paused; OnPlayerRevived turns the button
        // back on.
        pauseButton.interactable = false;
    }

    public void OnPlayerRevived()
    {
        pauseButton.interactable = true;
    }

    public void ShowShop(bool shopOnly = false)
    {
        // Does nothing while the panel is active. HideShop deactivates it only after its fade-out
        // ends, so a call during that fade is also ignored.
        if (!shopPanel.gameObject.activeSelf)
        {
            // RemoveAllListeners clears only listeners added from code, so inspector-assigned
            // handlers on the back and buy buttons still run.
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(() => { HideShop(); });

            UnityEngine.Events.UnityAction buyAction = () =>
            {
                string header = LangManager.GetString("MB_ItemPurchaseHeader");
                string message = LangManager.GetString("MB_ItemPurchaseMessage");

                MessageBox.Show(header, message, () => ShopController.Instance.BuyOnLevel(), null);
            };

            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(buyAction);
            
            cashText.text = SLManager.GetCashCount().ToString();

            // The panel catches raycasts at once but only becomes interactable when the fade-in
            // callback runs, so clicks during the fade reach neither it nor the scene behind it.
            ShopController.Instance.footerButton.interactable = false;
            shopPanel.interactable = false;
            shopPanel.blocksRaycasts = true;
            shopPanel.gameObject.SetActive(true);

            UnityEngine.Events.UnityAction fadeAction = () => { shopPanel.interactable = true; };
            StartCoroutine(Utilities.Utils.FadeIn(shopPanel, 0.5f, fadeAction));
        }
    }

    public void HideShop()
    {
        // Input is cut off at once, and the object is deactivated only after the fade-out
        // finishes.
        shopPanel.interactable = false;

        UnityEngine.Events.UnityAction fadeAction = () => { shopPanel.gameObject.SetActive(false); };
        StartCoroutine(Utilities.Utils.FadeOut(shopPanel, 0.5f, fadeAction));
    }

    public void ShowCrystalPanel()
    {
        // The cash and buy buttons are locked during the switch; HideCrystalPanel re-enables cash
        // but leaves buy disabled.
        cashButton.interactable = false;
        buyButton.interactable = false;

        shopContentPanel.interactable = false;

        UnityEngine.Events.UnityAction fadeOutCallback = () => { shopContentPanel.gameObject.SetActive(false); };
        StartCoroutine(Utilities.Utils.FadeOut(shopContentPanel, 0.5f, fadeOutCallback));
        
        // The crystal panel is activated while the content panel fades out, so both fades run
        // together over the same 0.5 seconds.
        crystalPanel.gameObject.SetActive(true);

        crystalPanel.interactable = false;
        ShopController.Instance.nameText.gameObject.SetActive(false);

        UnityEngine.Events.UnityAction fadeInCallback = () =>
        {
            crystalPanel.interactable = true;
            // The header changes only after the fade-in completes.
            headerText.text = LangManager.GetString("CrystalHeader");
        };
        StartCoroutine(Utilities.Utils.FadeIn(crystalPanel, 0.5f, fadeInCallback));

        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(() => { HideCrystalPanel(); });

        buyButton.onClick.RemoveAllListeners();
        // In the crystal view the buy button goes straight to Purchaser with no confirmation box,
        // unlike the shop view.
        buyButton.onClick.AddListener(() => { Purchaser.Instance.Purchase(); });

        // The caption pivot is moved to y = -0.5 here and set back to 0 in HideCrystalPanel; both
        // methods animate it through MenuUIManager._Show.
        captionPanel.pivot = new Vector2(0.5f, -0.5f);
        StartCoroutine(MenuUIManager._Show(captionPanel, Vector3.down * 5, true, false, null));
    }

    public void HideCrystalPanel()
    {
        cashButton.interactable = true;
        // Clearing the toggles means the crystal view opens with nothing selected next time.
        crystalPanelToggleGroup.SetAllTogglesOff();
        
        shopContentPanel.gameObject.SetActive(true);

        UnityEngine.Events.UnityAction fadeInCallback = () =>
        {
            shopContentPanel.interactable = true;
            headerText.text = LangManager.GetString("Shop");
            // The shop header and item name return only after the content panel has fully faded
            // in.
            ShopController.Instance.nameText.gameObject.SetActive(true);
        };
        StartCoroutine(Utilities.Utils.FadeIn(shopContentPanel, 0.5f, fadeInCallback));

        crystalPanel.interactable = false;

        UnityEngine.Events.UnityAction fadeOutCallback = () => { crystalPanel.gameObject.SetActive(false); };
        StartCoroutine(Utilities.Utils.FadeOut(crystalPanel, 0.5f, fadeOutCallback));

        backButton.onClick.RemoveAllListeners();
        // The back button again closes the whole shop, as ShowShop set it.
        backButton.onClick.AddListener(() => { HideShop(); });

        buyButton.onClick.RemoveAllListeners();
        UnityEngine.Events.UnityAction buyAction = () =>
        {
            string header = LangManager.GetString("MB_ItemPurchaseHeader");
            string message = LangManager.GetString("MB_ItemPurchaseMessage");
            MessageBox.Show(header, message, () => ShopController.Instance.BuyOnLevel(), null);
        };
        buyButton.onClick.AddListener(buyAction);
        // Buy stays disabled after returning, unlike the cash button, until something else enables
        // it.
        buyButton.interactable = false;

        captionPanel.pivot = new Vector2(0.5f, 0);
        // The offset is a tenth of the screen height downward, so a 1080-pixel screen gives (0,
        // -108).
        StartCoroutine(MenuUIManager._Show(captionPanel, new Vector3(0, -Screen.height * 0.1f), true, false, null));
    }
    
    public void OnDestroy()
    {
        // Each subscription made in Start is removed here so the static events do not keep calling
        // a destroyed component.
        GameEvents.PicklockTake -= OnPicklockTake;
        GameEvents.DistanceChange -= OnDistanceChange;
        GameEvents.PlayerDead -= OnPlayerDead;
        GameEvents.PlayerRevived -= OnPlayerRevived;
        Instance = null;
    }
}
