/*
 * Covers the menu's options, language, statistics, lamp, ticker, sign-in with achievements and
 * cloud save, the rewarded video and quitting, plus the level's pause options. Menu starts the
 * scene and closes the daily potion message. Restart relaunches either on the same prefs or, when
 * fresh, on wiped prefs with the service signed out, so tests can check what survives a start.
 * Sign-in state and achievements are read back through SignInService.
 */
using System.IO;
using System.Linq;
using Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Ids = GooglePlayServicesIds;

// Options, language, statistics, the lamp, the ticker, Google Play, the rewarded video and quitting.
public class MenuOptionsTests : GameTest
{
    static readonly string[] Options = { "SoundToggle", "MusicToggle", "QualityToggle", "GuideToggle" };

    // The menu at its start, the daily potion's message closed.
    static void Menu() { StartMenu(); Do("click", "Ok"); }

    // The player quits (the prefs are saved) and starts again on the same save, or on a fresh install (signed out).
    static void Restart(bool fresh = false)
    {
        if (fresh) { PlayerPrefs.DeleteAll(); SignInService.SignOut(); }
        Relaunch();
        StartMenu();
    }

    static void Click(params string[] names) { foreach (var n in names) Do("click", n); }
    static float Volume(UnityEngine.Audio.AudioMixer mixer, string name) { mixer.GetFloat(name, out float v); return v; }
    /// <summary>
    /// Shown reads the Image's enabled flag, while On reads the object's active flag.
    /// </summary>
    static bool Shown(string name) => Host.FindAny(name).GetComponent<Image>().enabled;
    static bool On(string name) => Host.FindAny(name).activeSelf;
    static string Sprite(string name) => Host.FindAny(name).GetComponent<Image>().sprite.name;
    static void SignIn() => Click("OptionsButton", "AuthenticateButton");
    // Signed in, five crystals from the rewarded video, then the quit, confirmed.
    static void SignInEarnAndQuit() { SignIn(); Click("RewardedVideoButton", "Ok"); Do("key", "Escape"); Do("click", "Yes"); Do("wait", "1"); }
    static bool Unlocked(string id) => SignInService.IsUnlocked(id);
    /// <summary>
    /// Returns null when no save is found; Host.Step lets the read's callback run before d is
    /// returned.
    /// </summary>
    static Data Cloud() { Data d = null; SignInService.ReadCloudSave((found, b) => d = found ? SLManager.DeserializeData(b) : null); Host.Step(); return d; }

    [Fact]
    public void OptionsSetTheMixerAndShadowsSaveAndComeBackAtTheNextStart()
    {
        Menu();
        Do("click", "OptionsButton");
        // The toggles start on, as the checks that follow show, so one click on each turns it off.
        foreach (var o in Options) Do("click", o);
        // The checks run twice, before and after a restart, to show that the off states are saved
        // and applied at start.
        for (int start = 0; start < 2; start++)
        {
            Assert.False(Shown("FooterShadow"));
            Assert.All(Options, o => Assert.False(Host.FindAny(o).GetComponent<Toggle>().isOn));
            // Off sets a mixer volume to -80 dB; on sets it to 0.
            Assert.Equal(-80f, Volume(MenuUIManager.Instance.mixer, "SoundVol"));
            Assert.Equal(-80f, Volume(MenuUIManager.Instance.mixer, "MusicVol"));
            Assert.False(SLManager.GetGuideStatus());
            Assert.False(SLManager.GetQualityStatus());
            if (start == 0) Restart();
        }
        Click("OptionsButton", "SoundToggle", "QualityToggle");
        Assert.Equal(0f, Volume(MenuUIManager.Instance.mixer, "SoundVol"));
        // Quality on brings the footer shadow back, and sound is saved as the string True.
        Assert.True(Shown("FooterShadow"));
        Assert.Equal("True", PlayerPrefs.GetString("SOUND"));
    }

    [Fact]
    public void LanguageSwitchAsksSavesAndReloadsTheMenuInTheOtherLanguage()
    {
        PlayerPrefs.SetString("LANG", "Russian");
        Menu();
        Assert.Equal("Прогресс", TextOf("ProgressLabel"));
        Click("OptionsButton", "LanguageButton");
        Assert.Equal(LangManager.GetString("MB_LanguageMessage"), TextOf("MessageBody"));
        Assert.Equal("languageRus", Sprite("LanguageButton"));
        // Yes saves English and reloads the menu, so its labels and statistics are drawn again in
        // the new language.
        Do("click", "Yes");
        Do("wait", "1");
        Assert.Equal("English", PlayerPrefs.GetString("LANG"));
        Assert.Equal("Progress", TextOf("ProgressLabel"));
        Assert.Equal("0h 0m", TextOf("StatValues/Time"));
        Assert.Equal("languageEng", Sprite("LanguageButton"));
    }

    [Fact]
    public void StatisticsShowTheSaveRefreshOnChangeAndCountPlayMinutes()
    {
        PlayerPrefs.SetInt("DEATH_COUNT", 7);
        PlayerPrefs.SetString("ITEMS_OPENED", "1_4");
        PlayerPrefs.SetInt("OVERALL_PROGRESS_Easy", 40);
        PlayerPrefs.SetInt("TIME", 125);
        Menu();
        Assert.Equal("7", TextOf("StatValues/DeathCount"));
        // Two ids listed in ITEMS_OPENED, out of sixteen items, give 2 / 16.
        Assert.Equal("2 / 16", TextOf("StatValues/ItemsFound"));
        // TIME counts minutes, so 125 shows as 2h 5m.
        Assert.Equal("2h 5m", TextOf("StatValues/Time"));
        // Progress follows the chosen difficulty: Normal has no key here, while Easy shows its 40.
        Assert.Equal("0 %", TextOf("StatValues/Progress"));
        Click("Map", "EasyDifficultyToggle");
        Assert.Equal("40 %", TextOf("StatValues/Progress"));
        // One minute of play adds a minute to both the label and the pref.
        Do("wait", "60");
        Assert.Equal("2h 6m", TextOf("StatValues/Time"));
        Assert.Equal(126, PlayerPrefs.GetInt("TIME"));
    }

    [Fact]
    public void LampTogglesAndBreaksWhenLitAfterTwentyClicks()
    {
        Menu();
        // Nineteen clicks leave the lamp unlit, with ambient intensity at 0.3.
        for (int i = 0; i < 19; i++) Do("click", "Lamp");
        Assert.False(On("LampLight"));
        Assert.True(On("LampNoLight"));
        Assert.Equal(0.3f, RenderSettings.ambientIntensity);
        // The twentieth click, which would light the lamp, breaks it instead and counts in
        // BROKEN_LAMPS; later clicks keep it dark.
        Do("click", "Lamp");
        Assert.True(On("LampBroken"));
        Assert.False(On("LampLight"));
        Assert.Equal("1", TextOf("StatValues/LampBroke"));
        Assert.Equal(1, PlayerPrefs.GetInt("BROKEN_LAMPS"));
        Do("click", "Lamp");
        Assert.False(On("LampLight"));
    }

    [Fact]
    public void TickerScrollsTheTipsOfTheCurrentMenu()
    {
        Menu();
        var tickers = Host.SceneObjects.Where(g => g.name == "Ticker(Clone)").Select(g => g.GetComponent<Ticker>()).ToList();
        bool Shows(TickerController.TooltipType type) => tickers.Any(t => LangManager.GetTooltips(type).Contains(t.tickerText.text));
        // After 21 s, a main-menu tip has scrolled onto one of the tickers.
        Host.Wait(21);
        Assert.True(Shows(TickerController.TooltipType.Tooltip_Main));
        float x = tickers[1].transform.anchoredPosition.x;
        Do("click", "Map");
        // Opening the map moves the second ticker left at once, and within 20 s it carries map
        // tips.
        Assert.True(tickers[1].transform.anchoredPosition.x < x);
        Host.Wait(20);
        Assert.True(Shows(TickerController.TooltipType.Tooltip_Map));
    }

    [Fact]
    public void SignInButtonSignsInAndOutAndTheMenuStartUnlocksWhatTheSaveEarned()
    {
        PlayerPrefs.SetInt("OPENED_CHESTS", 1);
        Menu();
        SignIn();
        Assert.Equal("logOutSpriteEng", Sprite("AuthenticateButton"));
        Assert.Equal("100", TextOf("CashText"));
        // A restart while signed in unlocks the chest achievement from the saved OPENED_CHESTS.
        Restart();
        Assert.True(Unlocked(Ids.achievement_and_why_do_we_need_the_keys));
        Click("OptionsButton", "AchievementsButton");
        // The button on the achievements screen signs out.
        Do("click", "AuthenticateButton");
        Assert.Equal("logInSpriteEng", Sprite("AuthenticateButton"));
        Assert.False(GooglePlayServicesManager.Authenticated);
    }

    [Fact]
    public void CloudSaveWrittenByOneRunLoadsIntoASignedInFreshOne()
    {
        Menu();
        // The 105 earned is written to the cloud on quit.
        SignInEarnAndQuit();
        // A fresh install starts at 100 with wiped prefs, so its daily message has to be closed.
        Restart(fresh: true);
        Do("click", "Ok");
        Assert.Equal("100", TextOf("CashText"));
        SignIn();
        Do("wait", "1");
        // Signing in loads the cloud save over the local one: 105 crystals and its items.
        Assert.Equal("105", TextOf("CashText"));
        Assert.Equal(105, PlayerPrefs.GetInt("CASH"));
        Assert.Equal(9, SLManager.items.Count);
    }

    [Fact]
    public void LeavingTheSceneWritesTheCloudSaveWhenSignedIn()
    {
        Menu();
        Click("OptionsButton", "LanguageButton", "Yes");
        Do("wait", "1");
        // Leaving the scene while signed out writes no cloud store file.
        Assert.False(File.Exists(SignInService.StorePath));
        SignIn();
        Click("LanguageButton", "Yes");
        Do("wait", "1");
        Assert.Equal("English", PlayerPrefs.GetString("LANG"));
        // Signed in, the reload writes the cloud save with the current 100.
        Assert.Equal(100, Cloud().cashCount);
    }

    [Theory]
    [InlineData(Status.Star5, true)]
    [InlineData(Status.Star4, false)]
    public void AZoneUnlocksItsAchievementAndWithFiveStarsItsGold(Status last, bool gold)
    {
        Menu();
        SignIn();
        // Statuses are set after sign-in and checked after a restart, so the unlocks come from the
        // start-up.
        for (int level = 0; level < 9; level++) SLManager.SetLevelStatus(0, level, level == 8 ? last : Status.Star5);
        SLManager.SetZoneStatus(0, Status.Completed);
        Restart();
        Assert.True(Unlocked(Ids.achievement_easy_as_pie));
        Assert.True(Unlocked(Ids.achievement_the_beginning_of_the_way));
        // Gold needs all nine levels at five stars, so Star4 on the last level withholds it; zone
        // 1's achievement stays locked.
        Assert.Equal(gold, Unlocked(Ids.achievement_the_beginning_of_the_way__gold));
        Assert.False(Unlocked(Ids.achievement_dirty_but_free));
    }

    [Fact]
    public void OpenedCasesAndSixteenDifferentItemsFoundUnlockTheirAchievements()
    {
        Menu();
        SignIn();
        // One opened chest unlocks the first chest achievement but not the next one.
        SLManager.ChestOpen();
        Assert.True(Unlocked(Ids.achievement_and_why_do_we_need_the_keys));
        Assert.False(Unlocked(Ids.achievement_there_is_no_such_thing_as_difficult_lock_for_me));
        var prefabs = Inventory.Instance.itemPrefabs;
        // Ids 0 to 14 plus a duplicate 0 make fifteen different wearables, one short; id 15 makes
        // sixteen.
        foreach (int id in Enumerable.Range(0, 15).Append(0)) SLManager.SetWearable(new Wearable(prefabs[id].wearable));
        Assert.False(Unlocked(Ids.achievement_gotta_find_em_all));
        SLManager.SetWearable(new Wearable(prefabs[15].wearable));
        Assert.True(Unlocked(Ids.achievement_gotta_find_em_all));
    }

    [Fact]
    public void RewardedVideoButtonAppearsAndWatchingGivesFiveCrystals()
    {
        Menu();
        Assert.True(On("RewardedVideoButton"));
        Do("click", "RewardedVideoButton");
        // The video reward shows as an item message of 5 crystals, and the button stays available
        // for another.
        Assert.Equal("Crystals: 5", TextOf("ItemText"));
        Do("click", "Ok");
        Assert.Equal("105", TextOf("CashText"));
        Assert.Equal(105, SLManager.GetCashCount());
        Assert.True(On("RewardedVideoButton"));
    }

    [Fact]
    public void QuitAsksThenSavesAndQuits()
    {
        StartMenu();
        // Escape while the daily message is up brings no quit prompt; after Ok, Back asks to quit.
        Do("key", "Escape");
        Assert.False(On("Message"));
        Click("Ok", "BackButton");
        Assert.Equal(LangManager.GetString("MB_QuitMessage"), TextOf("MessageBody"));
        Do("click", "No");
        // No keeps the app running.
        Assert.False(Application.isQuitting);
        SignInEarnAndQuit();
        // Quitting while signed in writes the 105 crystals to the cloud before the app quits.
        Assert.Equal(105, Cloud().cashCount);
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void LevelOptionsSetTheMixerLightRampAndShadowSaveAndComeBackAtTheNextRun()
    {
        PlayerPrefs.SetInt("LEVEL_ID_0_9_Normal", 1); // the zone's endless run is open
        Menu();
        Click("Map", "Zone0", "Level9", "FooterButton");
        Do("wait", "1");
        Do("click", "PauseButton");
        // Only the first three toggles are used in the level.
        foreach (var o in Options.Take(3)) Do("click", o);
        var first = LevelUIManager.Instance;
        for (int run = 0; run < 2; run++)
        {
            Assert.False(Shown("PauseButtonShadow"));
            Assert.All(Options.Take(3), o => Assert.False(Host.FindAny(o).GetComponent<Toggle>().isOn));
            var mixer = LevelUIManager.Instance.mixer;
            Assert.Equal((-80f, -80f), (Volume(mixer, "SoundVol"), Volume(mixer, "MusicVol")));
            // Quality off disables the directional light and the camera's color ramp, and hides
            // the pause button shadow.
            Assert.False(Host.FindAny("Directional light").GetComponent<Light>().enabled);
            Assert.False(Host.FindAny("Main Camera").GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionRamp>().enabled);
            Assert.Equal("False", PlayerPrefs.GetString("QUALITY"));
            // Restarting with Yes reloads the level, and the second pass checks the saved states
            // there.
            if (run == 0) { Click("RestartButton", "YesButton"); Do("wait", "1"); }
        }
        // The restart built a new LevelUIManager, so the second pass checked fresh UI.
        Assert.NotSame(first, LevelUIManager.Instance);
    }

    [Fact]
    public void FinishingTheLastOpenLevelOfAZoneUnlocksTheLevelAndZoneAchievements()
    {
        Menu();
        SignIn();
        // GuideToggle turns the guide off so the run is not stopped, and OptionsButton closes the
        // panel.
        Click("GuideToggle", "OptionsButton");
        // Levels 1 to 8 at five stars make level 0 the zone's last open level.
        for (int level = 1; level < 9; level++) SLManager.SetLevelStatus(0, level, Status.Star5);
        Click("Map", "Zone0", "Level0", "FooterButton");
        // Twenty seconds lets level 0 finish untouched.
        Do("wait", "20");
        Assert.True(On("FinalPanel"));
        Assert.True(Unlocked(Ids.achievement_easy_as_pie));
        Assert.True(Unlocked(Ids.achievement_the_beginning_of_the_way));
        Assert.Equal(Status.Star4, SLManager.GetZoneStatus(0)); // eight levels of five stars and level 0's untouched run of two
        Assert.False(Unlocked(Ids.achievement_the_beginning_of_the_way__gold));
    }
}
