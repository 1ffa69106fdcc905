/*
 * Runs the menu and level scenes end to end. Save writes the unlock and option prefs, StartMenu
 * loads them, and Play clicks through the map into a level, waiting out the load screen. Level
 * progress is stored per zone, level and difficulty suffix, and the tests read it back through
 * SLManager or the map's status marks. Gameplay is driven by named gestures and timed waits, and
 * traps are found by class or clone name. The helpers near the end turn a trap's colliders and
 * child poses into values that a gesture test compares before and after.
 */
using System;
using System.Linq;
using Traps;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities;
using Xunit;

// The map, the difficulty, a normal level from its file to the final screen, pause and the level's menu, guides, trap cooldowns.
public class MapAndLevelTests : GameTest
{
    // The input: today's potion given, the guide option, a zone and level open in the difficulty's progress.
    static void Save(int zone = 0, int level = 0, bool guide = false, string dif = "_Normal")
    {
        // Giving today's potion up front keeps its message from covering the menu.
        PlayerPrefs.SetString(SLManager.LAST_REVIVIAL_TIME, Utils.MillisecondsFromNow.ToString());
        PlayerPrefs.SetString(SLManager.GUIDE, guide.ToString());
        PlayerPrefs.SetInt("ZONE_ID_" + zone + dif, 1);
        // A stored 1 means unlocked; level values hold stars plus one, so 4 is three stars.
        PlayerPrefs.SetInt("LEVEL_ID_" + zone + "_" + level + dif, 1);
    }

    // An equipped suit with one resist to every damage type.
    static void Wear(int resist)
    {
        PlayerPrefs.SetInt(SLManager.ITEM_COUNT, 1);
        // The four middle fields are the resists; slot 0 is then marked as equipped.
        PlayerPrefs.SetString("ITEM_0", $"0_0_{resist}_{resist}_{resist}_{resist}_0");
        PlayerPrefs.SetInt(SLManager.EQUIPED_ITEM, 0);
    }

    static void Play(int zone = 0, int level = 0, bool start = true)
    {
        if (start) StartMenu();
        // The wait after the play click lets the load screen finish so that the level scene is
        // active.
        Click("Map", "Zone" + zone, "Level" + level, "FooterButton");
        Do("wait", "1");
    }

    static void Click(params string[] names) { foreach (var n in names) Do("click", n); }
    /// <summary>
    /// Confirms a dialog raised by the button, then waits 1.5 s for the scene change that follows.
    /// </summary>
    static void Yes(string button) { Click(button, "YesButton"); Do("wait", "1.5"); }
    /// <summary>
    /// FindAny also reaches inactive objects, so a hidden panel reads as false instead of failing
    /// the lookup.
    /// </summary>
    static bool Shown(string name) => Host.FindAny(name).activeInHierarchy;
    static bool PauseMenuShown => Shown("OptionsPanel") || Shown("Backpack");
    static string Mark(string name) => Find(name + "/StatusMark").GetComponent<Image>().sprite.name;
    static bool PlayEnabled => Find("FooterButton").GetComponent<Button>().interactable;
    static int Stars => Enumerable.Range(1, 5).Count(i => Shown("Star" + i));
    /// <summary>
    /// Returns the one enabled cooldown image, or null when no timer runs; SingleOrDefault throws
    /// if more than one is enabled.
    /// </summary>
    static Image Timer => Find("CooldownPanel").GetComponentsInChildren<Image>().SingleOrDefault(i => i.enabled);
    static T[] All<T>() where T : Trap => UnityEngine.Object.FindObjectsOfType<T>();

    [Fact]
    public void MapShowsTheMarksAndPlaysAnUnlockedLevelThroughTheLoadScreen()
    {
        // A record stored for zone 0 on Normal appears on level 9's record label.
        PlayerPrefs.SetInt(SLManager.RECORD_DISTANCE + "0_Normal", 120);
        StartMenu();
        Do("click", "Ok"); // the day's free potion
        Click("Map");
        Assert.Equal(("unlocked", "locked"), (Mark("Zone0"), Mark("Zone1")));
        Click("BackButton");
        Do("wait", "1");
        Assert.False(Shown("ZonePanel"));

        Click("Map", "Zone0");
        Assert.Equal(("unlocked", "locked", "Record: 120"), (Mark("Level0"), Mark("Level1"), TextOf("Level9/Record")));
        Click("Level1");
        // A locked level leaves the play button disabled.
        Assert.False(PlayEnabled);
        Click("Level0");
        Assert.True(PlayEnabled);
        Click("FooterButton");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name); // the load screen fades in first
        Do("wait", "1");
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.Equal((ZoneType.BlockA, 0, GameMode.Normal), (LevelInfo.zone, LevelInfo.level, LevelInfo.gameMode));
    }

    [Fact]
    public void DifficultyTogglesSwitchSaveAndRefreshTheMarks()
    {
        Save();
        // The stored 4 is three stars and shows as stars3, while 1 shows as unlocked.
        PlayerPrefs.SetInt("LEVEL_ID_0_0_Normal", 4);
        PlayerPrefs.SetInt("LEVEL_ID_0_1_Normal", 1);
        PlayerPrefs.SetInt("ZONE_ID_1", 1); // Hard
        StartMenu();
        Click("Map", "Zone0");
        Assert.Equal(("stars3", "unlocked", "locked"), (Mark("Level0"), Mark("Level1"), Mark("Zone1")));

        Click("EasyDifficultyToggle");
        // Switching difficulty saves its index (Easy 0, Hard 2) and redraws every mark from that
        // difficulty's keys; level 0 of zone 0 shows unlocked on Easy with no key set.
        Assert.Equal((Difficulty.Easy, 0), (SLManager.GetDifficulty(), PlayerPrefs.GetInt(SLManager.DIFFICULTY)));
        Assert.Equal(("unlocked", "locked", "locked"), (Mark("Level0"), Mark("Level1"), Mark("Zone1")));
        Click("HardDifficultyToggle");
        Assert.Equal(2, PlayerPrefs.GetInt(SLManager.DIFFICULTY));
        Assert.Equal(("unlocked", "locked", "unlocked"), (Mark("Level0"), Mark("Level1"), Mark("Zone1")));
    }

    [Fact]
    public void NormalLevelRunsItsFileToTheFinalScreen()
    {
        Save();
        Play(); // level_0_0: a saw, then a saw with a cooldown; the guide is off
        var saws = All<CircularSaw>();
        // Ordered by x, the first saw has no cooldown and the second has one.
        Assert.Equal(new[] { false, true }, saws.OrderBy(s => s.transform.position.x).Select(s => s.hasCooldown));
        Assert.All(saws, s => Assert.Null(s.GetComponent<Guide>()));
        // Sliding each saw down takes it out of the path, and the 8 s waits let the run pass it.
        Slide("CircularSaw(Clone)");
        Do("wait", "8");
        Assert.InRange(Find("ProgressBar").GetComponent<Slider>().value, 0.3f, 0.9f);
        Slide("CircularSaw(Clone)#1");
        Do("wait", "8");

        // With no damage taken, the run ends at full health and five stars, and the next level is
        // unlocked.
        Assert.Equal((100f, 5, "100 %"), (Player.Instance.health, Stars, TextOf("ProgressText")));
        Assert.Equal((Status.Star5, Status.Unlocked), (SLManager.GetLevelStatus(0, 0), SLManager.GetLevelStatus(0, 1)));
        Assert.Equal("1_0_1", PlayerPrefs.GetString("ITEM_" + (PlayerPrefs.GetInt(SLManager.ITEM_COUNT) - 1))); // the zone's case
        Assert.True(Shown("CaseReward") && Shown("FinalMenuButton") && Shown("RetryButton") && Shown("NextButton"));
        Click("NextButton");
        Do("wait", "1");
        Assert.Equal(1, LevelInfo.level);
        Assert.Single(All<MovingSaw>()); // level_0_1
    }

    /// <summary>
    /// Holds the trap, drags it 300 down and lets go, which is the gesture a saw answers.
    /// </summary>
    static void Slide(string name) { Do("hold", name); Do("move", "0 -300"); Do("release"); }

    [Theory]
    [InlineData(50, 93.25f, 3)]
    public void UntouchedRunLosesHealthAfterTheResists(int resist, float health, int stars)
    {
        Save();
        Wear(resist);
        Play();
        // Left untouched, the saws hit the player: a resist of 50 on each type leaves 93.25
        // health, worth three stars, which are saved as the level's status.
        Do("wait", "17");
        Assert.Equal(health, Player.Instance.health, 3);
        Assert.Equal(stars, Stars);
        Assert.Equal((Status)stars, SLManager.GetLevelStatus(0, 0));
        Click("RetryButton");
        Do("wait", "1");
        // Retry reloads the same level at full health.
        Assert.Equal((100f, 0), (Player.Instance.health, LevelInfo.level));
    }

    // saved stars (0: none), health, damage taken, stars won, stars kept
    [Theory]
    [InlineData(0, 100, 0, 5, 5)]
    [InlineData(0, 100, 10, 4, 4)]
    [InlineData(5, 80, 20, 3, 5)]
    [InlineData(2, 40, 60, 2, 2)]
    [InlineData(0, 39.9f, 60, 1, 1)]
    public void StarsFollowHealthAndAreSavedOnlyWhenBetter(int saved, float health, float damage, int stars, int kept)
    {
        Save();
        // The stored value is stars plus one, so a saved 0 means unlocked with no stars.
        PlayerPrefs.SetInt("LEVEL_ID_0_0_Normal", saved + 1);
        Play();
        // Setting health and damage directly and calling GetReward skips the run. The rows show
        // stars falling as damage rises: 100/0 gives five, 100/10 four, 80/20 three, 40/60 two,
        // 39.9/60 one.
        Player.Instance.health = health;
        Player.damageCounter = damage;
        UnityEngine.Object.FindObjectOfType<LevelGenerator>().GetReward();
        // The status always holds the stars won, but the saved value changes only when it is
        // better: saved 5 and won 3 keeps 5.
        Assert.Equal(((Status)stars, (Status)kept), (LevelGenerator.status, SLManager.GetLevelStatus(0, 0)));
    }

    [Fact]
    public void LastLevelOfAZoneUnlocksTheNextZoneAndTheMenuOpensIt()
    {
        Save(0, 8);
        // Levels 0 to 7 are set to three stars, and resist 1000 lets level 8 finish untouched with
        // three as well, so the zone becomes Star3.
        for (int l = 0; l < 8; l++) PlayerPrefs.SetInt("LEVEL_ID_0_" + l + "_Normal", 4);
        Wear(1000);
        Play(0, 8);
        Do("wait", "23");
        // The last level has no Next button; instead it unlocks zone 1 and that zone's first
        // level.
        Assert.Equal((3, false), (Stars, Shown("NextButton")));
        Assert.Equal((Status.Star3, Status.Unlocked, Status.Unlocked), (SLManager.GetZoneStatus(0), SLManager.GetZoneStatus(1), SLManager.GetLevelStatus(1, 0)));
        Click("FinalMenuButton");
        Do("wait", "1.5");
        // The final menu returns to the map with zone 1 selected and its first level playable.
        Assert.True(Find("Zone1").GetComponent<Toggle>().isOn);
        Assert.True(PlayEnabled);
    }

    [Fact]
    public void PauseStopsTheRunAndTheLevelMenuRestartsOrExits()
    {
        Save();
        Play();
        var saw = All<CircularSaw>().First();
        Assert.False(PauseMenuShown);
        // Pausing freezes the traps in place and disables them; x is read after the click so the
        // wait can be compared against it.
        Click("PauseButton");
        float x = saw.transform.position.x;
        Do("wait", "1");
        Assert.Equal((x, false), (saw.transform.position.x, saw.enabled));
        // The pause menu works while paused: sound off is saved as False, and a backpack
        // consumable can be clicked.
        Click("SoundToggle", "BackpackConsumable(Clone)");
        Assert.Equal("False", PlayerPrefs.GetString(SLManager.SOUND));
        Click("PauseButton");
        // Resuming moves the saw on toward lower x.
        Assert.True(saw.transform.position.x < x);
        Assert.False(PauseMenuShown);

        // Answering No to the restart prompt closes it and keeps the same run.
        Click("PauseButton", "RestartButton", "NoButton");
        Assert.False(Shown("MessageBox"));
        Assert.True(saw != null);
        Yes("RestartButton");
        // Yes reloads the level scene, which destroys the old saw (so Unity's == null holds) and
        // builds two new ones.
        Assert.True(saw == null);
        Assert.Equal(("Level", 2), (SceneManager.GetActiveScene().name, All<CircularSaw>().Length));
        Assert.Empty(DeadHandlers); // the menu's and the first run's handlers left with them
        Click("PauseButton");
        Yes("MenuButton");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Empty(DeadHandlers);
    }

    // The guide stops all but its trap until the trap is touched; the trap type is guided once, until a level is chosen.
    [Fact]
    public void GuideStopsTheRunAtItsTrapUntilItIsTouched()
    {
        Save(guide: true);
        Play();
        var saws = All<CircularSaw>().OrderBy(s => s.transform.position.x).ToArray();
        // With the guide on, the first saw carries a Guide component.
        Assert.NotNull(saws[0].GetComponent<Guide>());
        Do("wait", "5");
        float x = saws[1].transform.position.x;
        Do("wait", "1");
        // At the guide's trap the panel shows; the guided saw stays enabled while the other saw
        // stops.
        Assert.Equal((true, x, true, false), (Shown("GuidePanel"), saws[1].transform.position.x, saws[0].enabled, saws[1].enabled));
        Do("touch", "CircularSaw(Clone)");
        Assert.False(Shown("GuidePanel"));
        // Touching the guided trap closes the panel, and the other saw moves again.
        Assert.True(saws[1].transform.position.x < x);

        Click("PauseButton");
        Yes("RestartButton");
        Do("wait", "6");
        Assert.False(Shown("GuidePanel"));
        Click("PauseButton");
        Yes("MenuButton");
        // start: false reuses the menu that MenuButton has just loaded.
        Play(start: false);
        Do("wait", "5");
        Assert.True(Shown("GuidePanel"));
    }

    // level_3_0's laser has a cooldown; a second tap while it is stopped restarts the timer, but not on Hard.
    [Theory]
    [InlineData(1, true)]
    [InlineData(2, false)]
    public void TrapCooldownShowsATimerAndTheTrapComesBack(int difficulty, bool restarts)
    {
        // The difficulty pref picks the run's mode, and the save keys take that difficulty's
        // suffix from DifficultyName.
        PlayerPrefs.SetInt(SLManager.DIFFICULTY, difficulty);
        Save(3, 0, dif: LevelInfo.DifficultyName(difficulty));
        Play(3, 0);
        var beam = Find("Laser1(Clone)/Beam0").GetComponent<Collider>();
        // A touch switches the beam's collider off and starts a cooldown timer.
        Do("touch", "Laser1(Clone)");
        Assert.False(beam.enabled);
        Do("wait", "0.5");
        float fill = Timer.fillAmount;
        // A second touch while the laser is stopped refills the timer except on Hard; either way
        // the beam stays off.
        Do("touch", "Laser1(Clone)");
        Assert.Equal((restarts, false), (Timer.fillAmount > fill, beam.enabled));
        Do("wait", "1.5");
        // After 2 s in all, the beam is back and no timer image is enabled.
        Assert.True(beam.enabled);
        Assert.Null(Timer);
    }

    // What the player sees of a trap: its live hurting parts in the player's path (y 0..10), and whether its parts move.
    static int Harm(Trap t) => t.GetComponentsInChildren<Collider>().Count(c => c.enabled
        && (c.tag == "TrapHitBox" || c.GetComponent<ParticleCollision>() != null || c.gameObject == t.gameObject && t.transform.Find("Platform") != null)
        && (c.GetComponent<ParticleSystem>() is not ParticleSystem p || p.enableEmission && p.emissionRate > 0)
        && Math.Abs(c.transform.position.y + c.center.y - 5) < 5 + c.size.y / 2);
    /// <summary>
    /// Joins each child's local position with each collider's enabled flag, so the pose changes
    /// when a part moves or switches on or off.
    /// </summary>
    static string Pose(Trap t) => string.Join(";", Enumerable.Range(0, t.transform.childCount).Select(i => t.transform.GetChild(i).localPosition.ToString())
        .Concat(t.GetComponentsInChildren<Collider>().Select(c => c.enabled.ToString())));
    /// <summary>
    /// Compares poses taken 0.3 s apart, so each call also advances the run by that much time.
    /// </summary>
    static bool Moves(Trap t) { var p = Pose(t); Do("wait", "0.3"); return p != Pose(t); }

    // A trap set to be held (here level_0_1's moving saw) stops while the finger stays on it, and runs again on release.
    [Fact]
    public void HoldTrapStopsWhileHeld()
    {
        Save(0, 1);
        Play(0, 1);
        var saw = All<MovingSaw>().Single();
        // Forcing the push type to Hold is what makes a finger held on the saw stop it.
        saw.pushType = PushTrap.PushType.Hold;
        Do("hold", "MovingSaw(Clone)");
        Assert.False(Moves(saw));
        Do("release");
        Assert.True(Moves(saw));
    }

    // A touch on each trap class (TouchControl finds it): a tap that stops or switches off, a hold, a slide, a swipe, two fingers.
    [Theory]
    [InlineData(0, 1, "MovingSaw", "stop")]
    [InlineData(0, 2, "Spikes", "hold")]
    [InlineData(0, 3, "Laser1", "touch")]
    [InlineData(0, 3, "ElectricWire", "touch")]
    [InlineData(0, 3, "CircularSaw", "0 -300")]
    [InlineData(0, 4, "PendulumSaw", "stop")]
    [InlineData(1, 0, "AcidSpray", "touch")]
    [InlineData(1, 4, "AcidCloud", "swipe")]
    [InlineData(1, 4, "ChemicalCistern", "0 300")]
    [InlineData(2, 0, "FireSpray2", "touch")]
    [InlineData(2, 0, "BurningPipe", "hold")]
    [InlineData(2, 6, "RotatingSaw", "stop")]
    [InlineData(2, 6, "FireHatch", "hatch")]
    [InlineData(3, 1, "FlashingLaser3", "stop")]
    [InlineData(3, 3, "CircularReturningSaw", "0 -300")]
    [InlineData(3, 4, "TeslaCoils", "two")]
    [InlineData(3, 4, "LightningStrike", "hold")]
    [InlineData(4, 3, "ChemicalStrike", "hold")]
    [InlineData(5, 1, "MovingLightings", "stop")]
    [InlineData(6, 0, "WallOfFire", "0 -300")]
    [InlineData(6, 3, "MovingFire2", "stop")]
    [InlineData(7, 3, "FireStrike", "hold")]
    public void EachTrapClassAnswersItsGesture(int zone, int level, string trap, string gesture)
    {
        Save(zone, level);
        Play(zone, level);
        string name = trap + "(Clone)";
        var t = Find(name).GetComponent<Trap>();
        // Harm and motion are measured before the gesture to give the baseline.
        int harm = Harm(t);
        bool moved = Moves(t);
        // Taps and holds act on the trap itself; a hold is never released, so the trap is still
        // held when the result is checked.
        if (gesture == "touch" || gesture == "stop" || gesture == "hold") Do(gesture == "hold" ? "hold" : "touch", name);
        else if (gesture == "two")
        {
            // Tesla coils need one finger on each coil.
            Do("hold", name + "/Coil1");
            Assert.Equal(harm, Harm(t)); // one finger is not enough
            Do("hold", name + "/Coil2");
        }
        else
        {
            Do("hold", name);
            // A swipe is four drags alternating 300 right and 300 left. A hatch is dragged 400
            // against its sliding part's side, so local x 0.5 gives -400. Any other gesture string
            // is used as the drag offset as written.
            if (gesture == "swipe") for (int i = 0; i < 4; i++) Do("move", (i % 2 == 0 ? 300 : -300) + " 0");
            else Do("move", gesture == "hatch" ? -Math.Sign(((FireHatch)t).sliding.localPosition.x) * 400 + " 0" : gesture);
        }
        Do("wait", "1");
        // A stop gesture passes when the trap moved before and no longer does; every other gesture
        // passes when fewer hurting parts remain.
        if (gesture == "stop") Assert.True(moved && !Moves(t));
        else Assert.True(Harm(t) < harm, Harm(t) + " of " + harm);
    }
}
