using System.Linq;
using Traps;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;

// The backpack in a level, using its items (effects, cooldowns, the status bar), picklock packs from the shop.
public class BackpackTests : GameTest
{
    // The input: two small health potions (heal 25, cooldown 10 s), a small physical shield (+20, 10 s), the equipped
    // PrototypeSuit (First Aid: heal 30, cooldown 30 s; passive evasion), the revival potion, any extra; guides off.
    static void OpenBackpack(params string[] extra)
    {
        Save();
        PlayerPrefs.SetString(SLManager.GUIDE, "False");
        var items = new[] { "2_0_2", "2_3_1", "0_16_15_15_15_15_50", "2_23_1" }.Concat(extra).ToArray();
        PlayerPrefs.SetInt(SLManager.ITEM_COUNT, items.Length);
        for (int i = 0; i < items.Length; i++) PlayerPrefs.SetString("ITEM_" + i, items[i]);
        PlayerPrefs.SetInt(SLManager.EQUIPED_ITEM, 2);
        StartMenu();
        Do("click", "Map"); Do("click", "Zone0"); Do("click", "Level0"); Do("click", "FooterButton");
        Host.Wait(1);
        Do("click", "PauseButton");
    }

    // A returning player: today's revival potion already given.
    static void Save()
    {
        PlayerPrefs.SetInt(SLManager.FIRST_RUN, 1);
        PlayerPrefs.SetString(SLManager.LAST_REVIVIAL_TIME, Utils.MillisecondsFromNow.ToString());
    }

    static Player P => Player.Instance;
    static BackpackItem[] Items => Find("Backpack").GetComponentsInChildren<BackpackItem>();
    static string[] Counts => Items.Where(b => b.item is Consumable).Select(b => b.count.text).ToArray();
    static Ability[] Status => Find("StatusBar").GetComponentsInChildren<StatusBarItem>().Select(s => s.ability).ToArray();
    static bool CanUse => Find("UseButton").GetComponent<Button>().interactable;
    static void Use(string item) { Do("click", item); Do("click", "UseButton"); }
    static void Run(float seconds) { Do("click", "PauseButton"); Host.Wait(seconds); Do("click", "PauseButton"); }
    // Health a 10-point physical hit takes.
    static float Hit() { float h = P.health; P.TakeDamage(DamageType.Physical, 10); return h - P.health; }

    [Fact]
    public void BackpackListsTheBroughtItemsAndShowsTheSelectedOne()
    {
        OpenBackpack();
        Assert.Equal(new[] { "2", "1" }, Counts);
        Assert.Equal(23, Host.FindAny("metarig").GetComponent<RevivalAnimation>().potion.id);
        Assert.Single(Items, b => b.item is Wearable);
        Assert.IsType<Evasionability>(Assert.Single(Status));

        Do("click", "BackpackWearable(Clone)");
        Assert.Equal("First Aid", TextOf("TooltipName"));
        Assert.Equal("Heals 30 health.", TextOf("TooltipDescription"));
        Assert.True(CanUse);
        Do("click", "BackpackConsumable(Clone)#1");
        Assert.Equal("Small Physical Shield", TextOf("TooltipName"));
    }

    [Fact]
    public void UseHealsTakesOneFromTheSaveAndRefusesASecondUseOnCooldown()
    {
        OpenBackpack();
        P.Damage(50);
        Use("BackpackConsumable(Clone)#0");
        Assert.Equal(75, Find("HealthBar").GetComponent<Slider>().value);
        Assert.Equal("1", Counts[0]);
        Assert.Equal("2_0_1", SavedItems[0]);
        Assert.IsType<Healability>(Status[1]);
        Assert.False(CanUse);

        Do("click", "UseButton");
        Assert.Equal(75, P.health);
        Assert.Equal("1", Counts[0]);
    }

    [Fact]
    public void PicklockPacksBoughtInTheShopBecomePicklocks()
    {
        Save();
        PlayerPrefs.SetInt(SLManager.CASH, 100);
        PlayerPrefs.SetInt(SLManager.PICKLOCKS, 5);
        StartMenu();
        Do("click", "Terminal");
        Do("set", "ShopButtonConsumable(Clone)/CountSlider#22 2");
        Do("set", "ShopButtonConsumable(Clone)/CountSlider#0 1");
        Do("click", "FooterButton");
        Do("click", "Yes");

        Assert.Equal(25, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        Assert.Equal("25", TextOf("Header/PicklockText"));
        Assert.Equal(65, PlayerPrefs.GetInt(SLManager.CASH));
        Assert.Contains("2_0_1", SavedItems);
        Assert.DoesNotContain(SavedItems, s => s.StartsWith("2_22_"));
    }

    // The effect lasts its duration of running time (a pause stops the clock), then is taken back; the last of a
    // consumable leaves the save and the equipped wearable stays equipped.
    [Fact]
    public void ResistLastsItsDurationWhileNotPausedThenIsTakenBack()
    {
        OpenBackpack();
        float before = Hit();
        Use("BackpackConsumable(Clone)#1");
        float during = Hit();
        Assert.True(during < before);
        Assert.DoesNotContain("2_3_1", SavedItems);
        Assert.Equal("0_16_15_15_15_15_50", SavedItems[PlayerPrefs.GetInt(SLManager.EQUIPED_ITEM)]);

        Host.Wait(11);
        Assert.IsType<Resistability>(Status.Last());
        Assert.Equal(during, Hit(), 3);
        Run(11);
        Assert.IsType<Evasionability>(Assert.Single(Status));
        Assert.Equal(before, Hit(), 3);
    }

    // Using an item starts the cooldown of every item of its group; a cooldown runs only while the game runs.
    [Fact]
    public void CooldownCoversTheGroupAndRunsOnlyWhileNotPaused()
    {
        OpenBackpack();
        Use("BackpackWearable(Clone)");
        Do("click", "BackpackConsumable(Clone)#0");
        Assert.False(CanUse);
        Do("click", "BackpackConsumable(Clone)#1");
        Assert.True(CanUse);

        Host.Wait(11);
        Do("click", "BackpackConsumable(Clone)#0");
        Assert.False(CanUse);
        Run(11);
        Do("click", "BackpackConsumable(Clone)#1");
        Do("click", "BackpackConsumable(Clone)#0");
        Assert.True(CanUse);
        Do("click", "BackpackWearable(Clone)");
        Assert.False(CanUse);
    }

    // A second effect of a type replaces the older one on the status bar; healing stops at full health.
    [Fact]
    public void SameTypeReplacesTheOlderEffect()
    {
        OpenBackpack();
        P.Damage(50);
        Use("BackpackConsumable(Clone)#0");
        Use("BackpackWearable(Clone)");
        Assert.Equal(100, P.health);
        var status = Status;
        Assert.Equal(2, status.Length);
        Assert.Equal(30, Assert.IsType<Healability>(status[1]).health);

        Run(2);
        Assert.IsType<Evasionability>(Assert.Single(Status));
    }

    // Two effects that end in one frame, one between them, leave the bar closed up.
    [Fact]
    public void StatusBarClosesUpWhenEffectsEnd()
    {
        OpenBackpack("2_8_1", "2_9_1", "2_14_1");
        foreach (int i in new[] { 1, 2, 3, 4 }) Use("BackpackConsumable(Clone)#" + i);
        Run(11);
        var bar = Find("StatusBar").GetComponentsInChildren<StatusBarItem>();
        Assert.Equal(new[] { typeof(Evasionability), typeof(Resistability), typeof(Resistability) }, bar.Select(s => s.ability.GetType()));
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => i * (Screen.height * 0.07f + 5) + 5), bar.Select(s => s.rect.localPosition.x));
    }

    // Each effect holds while it lasts and is taken back after: health a hit takes (as a share of a plain hit), the hit box.
    [Theory]
    [InlineData(15, 0, true)]   // adrenalin: the damage bar takes it
    [InlineData(18, 0, true)]   // invulnerability
    [InlineData(20, 0.5, true)] // armor: damage x 0.5
    [InlineData(21, 1, false)]  // ghost: no hit box, no trap touches the player
    public void EffectHoldsWhileItLastsThenIsTakenBack(int id, float share, bool hitBox)
    {
        OpenBackpack("2_" + id + "_1");
        P.Damage(50);
        float plain = Hit();
        Use("BackpackConsumable(Clone)#2");
        Assert.Equal(plain * share, Hit(), 3);
        Assert.Equal(hitBox, P.HitBoxEnabled);

        Run(11);
        Assert.Equal(plain, Hit(), 3);
        Assert.True(P.HitBoxEnabled);
    }
}
