using UnityEngine;
using UnityEngine.UI;
using Utilities;

/// <summary>
/// The run's end: a normal level's stars and the case won, or an endless run's distance, record,
/// picklocks, bonus and cases; after a loss the revival offer. Its buttons (wired here) go to the
/// menu, retry, or start the zone's next level.
/// </summary>
public class FinalScreen : MonoBehaviour
{
    public enum Buttons { MenuRetry, MenuRetryNext }

    public static FinalScreen Instance { get; private set; }

    public CanvasGroup panel; // a child: hidden at start, shown by Show
    public Text headerText;
    public GameObject levelResult;
    public Image[] stars;
    public GameObject caseReward;
    public GameObject endlessResult;
    public Text distanceText;
    public Text recordText;
    public Text picklockText;
    public Text bonusText;
    public Text caseText;
    public GameObject revival;
    public Button menuButton;
    public Button retryButton;
    public Button nextButton;

    private bool zoneCompleted;

    private void Awake()
    {
        Instance = this;
        panel.gameObject.SetActive(false);
        menuButton.onClick.AddListener(Menu);
        retryButton.onClick.AddListener(Retry);
        nextButton.onClick.AddListener(Next);
    }

    public static void Show(GameMode mode, bool win, Buttons buttons, bool reward)
    {
        FinalScreen f = Instance;
        int zone = (int)LevelInfo.zone;
        int level = LevelInfo.level;
        bool endless = mode == GameMode.Endless;

        f.headerText.text = LangManager.GetString(win ? "FinalWin" : "FinalLose");
        f.levelResult.SetActive(!endless && win);
        f.endlessResult.SetActive(endless);
        f.revival.SetActive(!win);

        if (!endless && win)
        {
            for (int i = 0; i < f.stars.Length; i++)
                f.stars[i].gameObject.SetActive(i < (int)LevelGenerator.status);
            f.caseReward.SetActive(reward);
        }
        if (endless)
        {
            int meters = EndlessGenerator.meterCount;
            f.distanceText.text = meters + " m";
            f.recordText.text = System.Math.Max(meters, SLManager.GetRecordDistance(zone)) + " m";
            f.picklockText.text = EndlessGenerator.picklockCount.ToString();
            f.bonusText.text = "+" + EndlessGenerator.picklockBonus;
            f.caseText.text = EndlessGenerator.caseCount.ToString();
        }

        // A win that completed the zone (the next zone's first level not yet passed) opens the
        // map at the next zone.
        f.zoneCompleted = win && !endless && zone + 1 < SLManager.ZONE_COUNT
            && SLManager.GetZoneStatus(zone) > Status.Unlocked
            && SLManager.GetLevelStatus(zone + 1, 0) == Status.Unlocked;
        f.nextButton.gameObject.SetActive(buttons == Buttons.MenuRetryNext && level < 8
            && SLManager.GetLevelStatus(zone, level + 1) != Status.Locked);

        f.StopAllCoroutines();
        f.panel.gameObject.SetActive(true);
        f.StartCoroutine(Utils.FadeIn(f.panel, 0.5f));
    }

    public static void FadeOut()
    {
        FinalScreen f = Instance;
        f.StopAllCoroutines();
        f.StartCoroutine(Utils.FadeOut(f.panel, 0.5f, () => f.panel.gameObject.SetActive(false)));
    }

    public void Menu()
    {
        if (zoneCompleted)
            MenuUIManager.nextZone = true;
        LoadScreen.Show("Menu");
    }

    public void Retry()
    {
        LoadScreen.Show("Level");
    }

    public void Next()
    {
        LevelInfo.level++;
        Guide.ResetGuides();
        LoadScreen.Show("Level");
    }
}
