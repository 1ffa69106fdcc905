/*
 * Starts the Menu scene from a seeded or an empty save. It checks that the start loads the save,
 * gives the first-run grant only once and translates the labels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start: the Menu scene comes up through example/'s builders.
public class StartTests : GameTest
{
    [Fact]
    public void MenuStartLoadsTheSaveGrantsTheFirstRunAndTranslates()
    {
        PlayerPrefs.SetInt("LEVEL_ID_0_1_Normal", 3);
        PlayerPrefs.SetInt("PICKLOCKS", 7);

        // No FIRST_RUN flag is set, so this start counts as a first run and grants the crystals
        // and consumables checked below.
        StartMenu();

        Assert.Equal(Status.Star2, SLManager.GetLevelStatus(0, 1));
        Assert.Equal(7, SLManager.GetPicklocksCount());
        Assert.Equal(100, SLManager.GetCashCount());
        Assert.Equal("100", TextOf("Header/CashText"));
        // The consumable with id 23 is left out of the grant check.
        var granted = SLManager.items.OfType<Consumable>().Where(c => c.id != 23).ToList();
        Assert.Equal(new[] { 0, 3, 6, 9, 12, 15, 18, 19 }, granted.Select(c => c.id).OrderBy(i => i));
        Assert.All(granted, c => Assert.Equal(3, c.count));
        Assert.Equal("Progress", TextOf("StatsBoard/ProgressLabel"));
    }

    [Fact]
    public void SecondStartKeepsTheGrantOnce()
    {
        StartMenu();
        SLManager.AddCash(-40);
        // After spending 40, the second start must read the saved 60 rather than grant again. A
        // consumable count still at 3 shows that the items are not granted again either.
        Relaunch();
        StartMenu();

        Assert.Equal(60, SLManager.GetCashCount());
        Assert.Equal(3, SLManager.items.OfType<Consumable>().First(c => c.id == 0).count);
    }
}
