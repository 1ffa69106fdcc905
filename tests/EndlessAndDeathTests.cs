/*
 * Plays whole levels through the menu, using the game's commands and the waits on Host's clock.
 * Play opens the map and starts a zone's level, and PlayEndless first unlocks zone 1, level 9 for
 * it. The tests check the endless run, its final panel and what it saves, death and revival, and
 * that level files parse the same under a decimal-comma locale. The last test runs Program.Main in
 * generator mode with scripted stdin inside a temporary copy of the resources. It saves a level,
 * loads it back, then plays it normally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;

// The endless run and its end, death and revival in a normal level, and the level Generator.
public class EndlessAndDeathTests : GameTest
{
    /// <summary>
    /// FindAny is used because the panel is inactive until the run ends.
    /// </summary>
    static GameObject Panel => Host.FindAny("FinalPanel");

    // The player picks the zone's level on the map and plays it.
    static void Play(int zone, int level)
    {
        StartMenu();
        // On a fresh save the menu opens paused with the daily potion popup, which must be closed
        // first.
        if (MenuUIManager.pause) Do("click", "Ok"); // the daily free revival potion
        Do("click", "Map");
        Host.Wait(1);
        Do("click", "Zone" + zone);
        Do("click", "Level" + level);
        Do("click", "FooterButton");
        Host.Wait(1.5f);
    }

    static void PlayEndless()
    {
        // These two keys unlock zone 1 and its level 9, the endless level.
        PlayerPrefs.SetInt("ZONE_ID_1_Normal", 1);
        PlayerPrefs.SetInt("LEVEL_ID_1_9_Normal", 1);
        Play(1, 9);
    }

    static void WaitForFinalScreen()
    {
        // Polls once a second for at most 60 seconds, then fails if the panel never appeared.
        for (int i = 0; i < 60 && !Panel.activeInHierarchy; i++) Host.Wait(1);
        Assert.True(Panel.activeInHierarchy);
    }

    // A wounded player dies at the level's first trap.
    static void DieInFirstLevel()
    {
        PlayerPrefs.SetString(SLManager.GUIDE, "False");
        Play(0, 0);
        // Ten health is low enough that the first trap kills.
        Player.Instance.health = 10;
        WaitForFinalScreen();
    }

    /// <summary>
    /// The animator's Blend value follows the run speed, so it serves as the speed reading.
    /// </summary>
    static float Speed => Player.Instance.animator.GetFloat("Blend");

    [Fact]
    public void EndlessRunDrawsTrapsFromItsFileSpeedsUpAndCollectsPicklocks()
    {
        PlayEndless();
        Assert.Equal(GameMode.Endless, LevelInfo.gameMode);
        // The sub-level picks one of several files, level_1_(subLevel + 8).
        var file = ((TextAsset)Resources.Load("Levels/Normal/level_1_" + (LevelInfo.subLevel + 8))).text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        var traps = GeneratorData.instance._trapPrefabs.Select(p => p.trap).ToArray();
        // The file's first line is skipped, and each further line must read "prefabId chance
        // hasCooldown" in the order of the loaded traps.
        Assert.Equal(file.Skip(1), traps.Select(t => t.prefabId + " " + t.chance + " " + t.hasCooldown));
        Assert.Contains(Host.SceneObjects, g => g.GetComponent<Traps.Trap>() != null && g.transform.parent.name.StartsWith("Room_"));

        Player.Instance.IsInvulnerable = true; // the player keeps the traps off: only the run matters here
        float speed = Speed;
        // At most 200 half-second steps, about 100 s. A flying picklock is touched only once it is
        // near (x < 30), and the loop stops after two.
        for (int touched = 0, i = 0; touched < 2 && i < 200; i++)
        {
            Host.Wait(0.5f);
            var picklock = Host.SceneObjects.FirstOrDefault(g => g.name == "FlyingPicklock(Clone)");
            if (picklock != null && picklock.transform.position.x < 30) { Do("touch", "FlyingPicklock(Clone)"); touched++; }
        }
        Assert.Equal("2", TextOf("PicklockText"));
        Assert.Equal(7, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        Assert.Equal(2, PlayerPrefs.GetInt(SLManager.COLLECTED_PICKLOCKS));
        Assert.Equal(EndlessGenerator.meterCount + " m", TextOf("DistanceText"));
        // The shown distance matches meterCount, and 86–400 m is the span expected for the time
        // run.
        Assert.InRange(EndlessGenerator.meterCount, 86, 400);

        float before = Speed;
        Host.Wait(5);
        Assert.True(before > speed);
        // Over 5 s the speed rises by 0.5.
        Assert.Equal(before + 0.5f, Speed, 2);
        Host.Wait(120);
        // After two more minutes the speed is held at its cap of 25.
        Assert.InRange(Speed, 25f, 25.01f);
        Assert.Empty(DeadHandlers); // the traps of the rooms passed no longer hear the speed-up
    }

    // Under a locale with a decimal comma the level files' dot decimals read the same: the endless file's speed and chances,
    // level_3_0's speed (11.5) and its lasers at x -11.5 and 11.5.
    [Fact]
    public void LevelFilesReadTheSameUnderADecimalCommaLocale()
    {
        PlayerPrefs.SetInt("ZONE_ID_3_Normal", 1);
        PlayerPrefs.SetInt("LEVEL_ID_3_0_Normal", 1);
        var culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so a parse that follows the current culture would
        // misread "11.5".
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            PlayEndless();
            var file = ((TextAsset)Resources.Load("Levels/Normal/level_1_" + (LevelInfo.subLevel + 8))).text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            // The first line's second field is the start speed and the rest are trap chances, so
            // the start speed is put first to line up with the file.
            var read = GeneratorData.instance._trapPrefabs.Select(p => p.trap.chance).Prepend(GeneratorData.instance.startSpeed);
            Assert.Equal(file.Select(l => l.Split(' ')[1]), read.Select(f => f.ToString(CultureInfo.InvariantCulture)));
            Play(3, 0);
            Assert.Equal(11.5f, GeneratorData.instance.startSpeed);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Traps.Laser>(), l => l.transform.localPosition.x == -11.5f);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    // A run of some 250 m (the distance is set, two picklocks are touched as they come), then a death by the traps.
    [Theory]
    [InlineData(0)]
    [InlineData(5000)]
    public void EndlessDeathGivesBonusAndCasesAndSavesDistanceAndRecord(int record)
    {
        PlayerPrefs.SetInt("RECORD_DISTANCE_LEVEL_1_Normal", record);
        PlayEndless();
        var gen = GeneratorData.instance.GetComponent<EndlessGenerator>();
        Player.Instance.IsInvulnerable = true;
        for (int i = 0; i < 2; i++)
        {
            // Jumps the generator forward by a fixed distance. One Host.Step lets it react and
            // spawn a picklock, which is touched at once.
            gen.distance += 125 * 4.1666665f;
            Host.Step();
            Do("touch", "FlyingPicklock(Clone)");
        }
        // Invulnerability is switched off after the distance is set, so the traps end the run.
        Player.Instance.IsInvulnerable = false;
        WaitForFinalScreen();

        int meters = EndlessGenerator.meterCount; // one case per 243 m in zone 1 (270 / 1.11)
        Assert.InRange(meters, 250, 485);
        Assert.Equal(meters + " m", TextOf("FinalDistance"));
        Assert.Equal(Math.Max(meters, record) + " m", TextOf("FinalRecord"));
        Assert.Equal("2", TextOf("FinalPicklocks"));
        Assert.Equal("+1", TextOf("FinalBonus")); // 2 x 0.4
        Assert.Equal("1", TextOf("FinalCases"));
        // During the final panel the bonus has not yet been added to the saved picklocks.
        Assert.Equal(7, PlayerPrefs.GetInt(SLManager.PICKLOCKS));

        Do("click", "FinalMenuButton");
        Host.Wait(2);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Leaving for the menu adds the +1 bonus: 7 becomes 8, and the collected count goes from 2
        // to 3.
        Assert.Equal(8, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        Assert.Equal(3, PlayerPrefs.GetInt(SLManager.COLLECTED_PICKLOCKS));
        Assert.Equal(meters, PlayerPrefs.GetInt(SLManager.OVERALL_DISTANCE));
        // With record 0 the run's distance is kept, and with 5000 the old record stays.
        Assert.Equal(Math.Max(meters, record), PlayerPrefs.GetInt("RECORD_DISTANCE_LEVEL_1_Normal"));
        // The case shown on the panel is saved as item "1_1_1".
        Assert.Contains("1_1_1", SavedItems);
        Assert.Equal(1, PlayerPrefs.GetInt(SLManager.DEATH_COUNT));
        Do("click", "Map");
        Host.Wait(1);
        Do("click", "Zone1");
        Assert.Equal("Record: " + Math.Max(meters, record), TextOf("Level9/Record"));
    }

    [Fact]
    public void DeathOffersRevivalWithThePotionThenTheGhostFormProtects()
    {
        // A fresh save, so Play's Ok click takes the daily potion, which the death panel then
        // offers.
        DieInFirstLevel();
        Assert.Equal(LangManager.GetString("FinalLose"), TextOf("FinalHeader"));
        Assert.Equal("1", TextOf("RevivalCount"));
        Find("FinalMenuButton"); Find("RetryButton");
        Assert.False(Host.FindAny("NextButton").activeInHierarchy);
        Assert.Equal(1, PlayerPrefs.GetInt(SLManager.DEATH_COUNT));
        string progress = TextOf("ProgressText");

        Do("click", "ReviveButton");
        Host.Wait(2.5f);
        Assert.False(Panel.activeInHierarchy);
        Assert.Equal(100, Find("HealthBar").GetComponent<Slider>().value);
        // Reviving uses up the potion item.
        Assert.DoesNotContain(SavedItems, s => s.StartsWith("2_23_"));
        // The ghost form shows as a disabled hit box and a status-bar item, and it ends within the
        // next 3 s.
        Assert.False(Player.Instance.HitBoxEnabled);
        Find("StatusBar/StatusBarItem(Clone)");
        Host.Wait(3);
        Assert.True(Player.Instance.HitBoxEnabled);
        Assert.NotEqual(progress, TextOf("ProgressText"));
        // A revival with the potion leaves the crystals untouched.
        Assert.Equal(100, PlayerPrefs.GetInt(SLManager.CASH));
    }

    // The revival starts the traps again: level_3_0's one-beam laser and level_5_0's flashing laser, switched off by
    // the death, hurt again with the beams they show.
    [Theory]
    [InlineData(3, "Laser1")]
    [InlineData(5, "FlashingLaser4")]
    public void RevivalTurnsTheLasersBackOn(int zone, string laser)
    {
        PlayerPrefs.SetString(SLManager.GUIDE, "False");
        PlayerPrefs.SetInt("ZONE_ID_" + zone + "_Normal", 1);
        PlayerPrefs.SetInt("LEVEL_ID_" + zone + "_0_Normal", 1);
        Play(zone, 0);
        Player.Instance.health = 10;
        WaitForFinalScreen();
        var beams = Find(laser + "(Clone)").GetComponentsInChildren<LineRenderer>();
        // The death switched every beam's collider off.
        Assert.All(beams, l => Assert.False(l.GetComponent<Collider>().enabled));
        Do("click", "ReviveButton");
        Host.Wait(2.5f);
        // After revival each beam's collider matches whether the beam is drawn, and at least one
        // is drawn.
        Assert.All(beams, l => Assert.Equal(l.enabled, l.GetComponent<Collider>().enabled));
        Assert.Contains(beams, l => l.enabled);
    }

    // Without a potion the revival costs the potion's price (60) in crystals; short of them the button is off.
    [Theory]
    [InlineData(100, true)]
    [InlineData(59, false)]
    public void RevivalWithoutPotionCostsCrystals(int cash, bool revives)
    {
        PlayerPrefs.SetInt(SLManager.FIRST_RUN, 1);
        PlayerPrefs.SetString(SLManager.LAST_REVIVIAL_TIME, Utils.MillisecondsFromNow.ToString());
        PlayerPrefs.SetInt(SLManager.CASH, cash);
        DieInFirstLevel();
        // Without a potion the count shows the price.
        Assert.Equal("60", TextOf("RevivalCount"));
        var button = Find("ReviveButton").GetComponent<Button>();
        Assert.Equal(revives, button.interactable);

        Do("click", "ReviveButton");
        Host.Wait(2.5f);
        // With 100 crystals the player revives and keeps 40. With 59 the button is off, the click
        // does nothing, and the player stays dead with the panel open.
        Assert.Equal(revives ? cash - 60 : cash, PlayerPrefs.GetInt(SLManager.CASH));
        Assert.Equal(revives ? 100 : 0, Player.Instance.health);
        Assert.Equal(!revives, Panel.activeInHierarchy);
    }

    // The generator runs in a temporary working folder whose Assets/Resources mirrors the repo's (level files copied).
    [Fact]
    public void GeneratorMakesSavesAndLoadsBackALevel()
    {
        // The generator saves under Assets/Resources of the working directory, so a copy is built
        // in the test folder.
        string res = Path.Combine(dir, "Assets", "Resources"), levels = Path.Combine(res, "Levels");
        Directory.CreateDirectory(Path.Combine(levels, "Normal"));
        // Top-level resources and Levels/Data are linked, while the Normal level files are copied
        // so a saved level can't overwrite the repo's.
        foreach (var f in Directory.GetFiles(Host.ResourcesRoot))
            File.CreateSymbolicLink(Path.Combine(res, Path.GetFileName(f)), f);
        Directory.CreateSymbolicLink(Path.Combine(levels, "Data"), Path.Combine(Host.ResourcesRoot, "Levels", "Data"));
        foreach (var f in Directory.GetFiles(Path.Combine(Host.ResourcesRoot, "Levels", "Normal")))
            File.Copy(f, Path.Combine(levels, "Normal", Path.GetFileName(f)));
        string cwd = Directory.GetCurrentDirectory(), saved = Path.Combine(levels, "Normal", "level_0_0.txt");
        // Both the resources root and the working directory point at the copy, so loads and saves
        // meet in one place.
        Host.ResourcesRoot = res;
        Directory.SetCurrentDirectory(dir);
        var stdin = Console.In;
        const string session = "click Map\nclick Zone0\nclick Level0\nclick FooterButton\nwait 2\n";
        try
        {
            // The first run also closes the daily potion popup. Space makes a level, Return saves
            // it to level_0_0.txt, and quit ends the loop.
            Start("click Ok\n" + session + "key Space\nkey Return\nquit\n", "generator");
            var lines = File.ReadAllLines(saved);
            // The header is followed by ten room lines, so the file has 11 lines.
            Assert.Equal("0 10", lines[0]);
            Assert.Equal(11, lines.Length);
            var rooms = lines.Skip(1).Select(l => l.Split('|')).ToArray();
            Assert.All(rooms, r => Assert.Matches(@"^[0-3]:$", r[0]));
            // The first room holds no traps, and every later room holds at least one.
            Assert.Single(rooms[0]);
            Assert.All(rooms.Skip(1), r => Assert.True(r.Length > 1));
            // Each trap is written as prefab_variant_(x.0, y.0, 0.0)_flag, with y one of 0, 5 or
            // 10.
            Assert.All(rooms.SelectMany(r => r.Skip(1)), t => Assert.Matches(@"^[0-5]_[0-2]_\(-?\d+\.0, (0|5|10)\.0, 0\.0\)_(True|False)$", t));

            // The "load" switch reads the saved level back, and saving it again with Return must
            // give the same lines.
            Start(session + "key Return\nquit\n", "generator", "load");
            Assert.Equal(lines, File.ReadAllLines(saved));

            // Without switches the saved level is played normally, so its second room and trap
            // count must match the file.
            Start(session + "quit\n");
            Assert.Equal(GameMode.Normal, LevelInfo.gameMode);
            var room1 = Host.SceneObjects.Where(g => g.name.StartsWith("Room_")).ElementAt(1);
            Assert.Equal("Room_" + rooms[1][0].TrimEnd(':') + "(Clone)", room1.name);
            Assert.Equal(rooms[1].Length - 1, room1.GetComponentsInChildren<Traps.Trap>().Length);
        }
        finally
        {
            // These static switches are set by the generator runs and outlive Relaunch's snapshot
            // restore, so they are cleared here.
            LevelScene.GeneratorMode = LevelScene.GeneratorLoad = false;
            Console.SetIn(stdin);
            Directory.SetCurrentDirectory(cwd);
        }
    }

    // The example's start with its switches, reading the commands given.
    static void Start(string commands, params string[] args)
    {
        // Program.Main reads its commands from stdin, so the given script is fed through
        // Console.In.
        Console.SetIn(new StringReader(commands));
        Program.Main(args);
    }
}
