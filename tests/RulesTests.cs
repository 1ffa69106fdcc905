/*
 * Checks the save rules with no scene loaded, using SLManager's static calls and the case and PRD
 * maths directly. Each test sets SLManager.data or builds a Case from ItemPrefabs. It then reads
 * the results back through the getters and through the raw PlayerPrefs keys, so both the in-memory
 * state and the stored form are pinned.
 */
using System.Linq;
using UnityEngine;
using Utilities;
using Xunit;

// The rules that need no scene: level and zone statuses, case chances, the save.
public class RulesTests : GameTest
{
    [Fact]
    public void LevelStatusIsSavedPerDifficultyAndCountsTowardProgress()
    {
        SLManager.data = new Data { difficulty = 1 };
        // Nine Star3 levels and one Star2 make 9.67 of 90 levels, which is 10.74 percent. The
        // expected 11 shows that the result is not truncated to 10.
        for (int level = 0; level < 9; level++) SLManager.SetLevelStatus(0, level, Status.Star3);
        SLManager.SetLevelStatus(1, 0, Status.Star2);

        Assert.Equal(Status.Star3, SLManager.GetLevelStatus(0, 4));
        // Passing difficulty 0 reads another difficulty's slot, which nothing wrote, so it stays
        // Locked.
        Assert.Equal(Status.Locked, SLManager.GetLevelStatus(0, 4, 0));
        Assert.Equal(4, PlayerPrefs.GetInt("LEVEL_ID_0_4_Normal"));
        Assert.Equal(11, SLManager.GetOverallProgress()); // (9 + 2/3) of 90 levels
        Assert.Equal(11, PlayerPrefs.GetInt("OVERALL_PROGRESS_Normal"));
    }

    [Theory]
    [InlineData(Status.Star5, Status.Star5, Status.Star5)]
    [InlineData(Status.Star4, Status.Star4, Status.Star4)]
    [InlineData(Status.Star4, Status.Star3, Status.Star3)]
    [InlineData(Status.Star2, Status.Star2, Status.Star2)]
    [InlineData(Status.Star2, Status.Star1, Status.Star1)]
    public void ZoneStarsFollowTheSumOfItsLevels(Status eight, Status last, Status zone)
    {
        SLManager.data = new Data { difficulty = 2 };
        for (int level = 0; level < 8; level++) SLManager.SetLevelStatus(3, level, eight);
        SLManager.SetLevelStatus(3, 8, last);
        // The Completed passed here is not what comes back: the stored zone status follows the
        // nine level statuses, and in these cases one weaker level pulls the zone down to it.
        SLManager.SetZoneStatus(3, Status.Completed);

        Assert.Equal(zone, SLManager.GetZoneStatus(3));
        Assert.Equal((int)zone + 1, PlayerPrefs.GetInt("ZONE_ID_3"));
    }

    [Fact]
    public void PrdConstantInterpolatesAndClamps()
    {
        Assert.Equal(0f, Utils.GetPRDConst(-1));
        // Inputs below and above the table clamp to 0 and 1. The input 52.5 expects the mean of
        // two neighbouring table values, so the constant is interpolated linearly.
        Assert.Equal(1f, Utils.GetPRDConst(150));
        Assert.Equal(0.25701f, Utils.GetPRDConst(50), 5);
        Assert.Equal((0.25701f + 0.29509f) / 2, Utils.GetPRDConst(52.5f), 5);
    }

    [Fact]
    public void CaseGivesAnItemAtTheLatestOnItsFourthTry()
    {
        var prefabs = ItemPrefabs.Build();
        var c = new Case(prefabs.cases[0]._case) { itemsChances = new[] { 20, 15, 10, 5 } };
        c.SetPRD();
        int misses = 0, longest = 0;
        // misses counts opens in a row that gave no Wearable. A longest run of at most 3 means the
        // fourth open always gives one, and at least 1 means not every open did.
        for (int i = 0; i < 300; i++)
        {
            var item = c.Open(0);
            if (item is Wearable) misses = 0;
            else longest = System.Math.Max(longest, ++misses);
        }
        Assert.InRange(longest, 1, 3);
    }

    [Fact]
    public void CaseWithoutItemChancesGivesCrystalsSchemeOrPicklocks()
    {
        var prefabs = ItemPrefabs.Build();
        var c = new Case(prefabs.cases[2]._case) { itemsChances = new[] { 0, 0, 0, 0 }, cashChance = 100, cashMinValue = 5, cashMaxValue = 9 };
        c.SetPRD();
        var cash = Assert.IsType<Cash>(c.Open(2));
        // cashMaxValue is 9 but counts only reach 8, so the upper bound is exclusive; the picklock
        // range 2 to 4 below gives 2 or 3 the same way.
        Assert.InRange(cash.count, 5, 8);

        c.cashChance = 0; c.schemeChance = 100;
        Assert.IsType<Scheme>(c.Open(2));

        c.schemeChance = 0; c.picklockMinValue = 2; c.picklockMaxValue = 4;
        Assert.InRange(Assert.IsType<Picklock>(c.Open(2)).count, 2, 3);
    }
}
