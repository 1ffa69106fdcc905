/*
 * Drives the menu scene through inventory scenarios and checks both what is shown and what is
 * stored in PlayerPrefs. Every test writes a save first, through Save or OpenInventory, and only
 * then calls StartMenu, because the menu reads the prefs as it starts. Clicks go by object name,
 * and a "#n" suffix picks a clone, so Slot(Clone)#3 is the slot for the fourth save entry. Results
 * are read back through Inventory.Instance, SavedItems and the prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;

// The inventory, its filters, trading, cases with the picklock try, picklocks for crystals, the daily revival potion.
public class InventoryTests : GameTest
{
    // The input: two wearables, a premium wearable, two zone-9 cases and three health potions; today's potion already given.
    static void Save(int picklocks = 5)
    {
        PlayerPrefs.SetInt(SLManager.FIRST_RUN, 1);
        // Every picklock figure below is relative to this default of 5, e.g. 13 collected after a
        // reward means 13 - 5 = 8 won.
        PlayerPrefs.SetInt(SLManager.PICKLOCKS, picklocks);
        PlayerPrefs.SetInt(SLManager.CASH, 100);
        // A last revival time of now keeps the daily potion from being given, so the item count
        // stays at five; the last test moves it a day back to get the potion.
        PlayerPrefs.SetString(SLManager.LAST_REVIVIAL_TIME, Utils.MillisecondsFromNow.ToString());
        // Entries fill the slots in order, so index 3 is the stack of two zone-9 cases and index 4
        // the stack of three potions, which the count texts "2" and "3" show.
        string[] items = { "0_1_12_3_4_5_6", "0_6_20_2_3_4_10", "0_16_15_15_15_15_50", "1_9_2", "2_0_3" };
        // ITEM_COUNT has to match the ITEM_n keys written, since it tells the loader how many to
        // read.
        PlayerPrefs.SetInt(SLManager.ITEM_COUNT, items.Length);
        for (int i = 0; i < items.Length; i++) PlayerPrefs.SetString("ITEM_" + i, items[i]);
    }

    static Inventory Inv => Inventory.Instance;
    /// <summary>
    /// Filtered-out slots stay in Inv.slots with their object inactive, so a filter is checked
    /// through the active slots only, in slot order.
    /// </summary>
    static Item[] Shown() => Inv.slots.Where(s => s.gameObject.activeSelf).Select(s => s.item).ToArray();

    /// <summary>
    /// The save is written before the menu starts so that the menu loads it; only the picklock
    /// count varies.
    /// </summary>
    static void OpenInventory(int picklocks = 5)
    {
        Save(picklocks);
        StartMenu();
        Do("click", "Wardrobe");
    }

    [Fact]
    public void InventoryListsTheSaveComparesAndEquips()
    {
        OpenInventory();
        Assert.Equal(5, Inv.slots.Count);
        Assert.Equal(new[] { "2", "3" }, Inv.slots.Skip(3).Select(s => s.countText.text));

        Do("click", "Slot(Clone)#0");
        Do("click", "FooterButton");
        // Equipping swaps the body mesh at once and stores the slot index as EQUIPED_ITEM.
        Assert.Equal("FireApron", Find("Body").GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
        Assert.Equal(0, PlayerPrefs.GetInt(SLManager.EQUIPED_ITEM));
        Assert.True(Inv.slots[0].mark.enabled);

        Do("click", "Slot(Clone)#1");
        Assert.Equal("Insulated Suit", TextOf("ItemName"));
        // The selected suit's physical resist of 20 against the equipped suit's 12 gives +8 on the
        // selected panel and -8 on the equipped one.
        Assert.Equal("20", TextOf("SelectedItemPanelPhysical"));
        Assert.Equal("+8", TextOf("SelectedItemPanelDiffPhysical"));
        Assert.Equal("-8", TextOf("EquipedItemPanelDiffPhysical"));

        // A second footer click on the equipped slot takes it off: the mark goes, the pref returns
        // to -1 and the default outfit comes back.
        Do("click", "Slot(Clone)#0");
        Do("click", "FooterButton");
        Assert.False(Inv.slots[0].mark.enabled);
        Assert.Equal(-1, PlayerPrefs.GetInt(SLManager.EQUIPED_ITEM));
        Assert.Equal("OutfitDefault", Find("Body").GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
    }

    [Fact]
    public void FiltersShowOnlyTheirSlots()
    {
        OpenInventory();
        Do("click", "FilterWearables");
        Assert.Equal(Inv.slots.Take(2).Select(s => s.item), Shown()); // a wearable with abilities shows under All only
        Do("click", "FilterCases");
        Assert.Equal(new[] { Inv.slots[3].item }, Shown());
        // With one visible slot the empty text stays hidden; it shows only once a filter leaves
        // nothing.
        Assert.False(Inv.emptyText.enabled);
        Do("click", "FilterConsumables");
        Assert.Equal(new[] { Inv.slots[4].item }, Shown());
        Do("click", "Slot(Clone)#0");
        // Removing asks first, and Ok deletes the whole potion stack from both the slots and the
        // save.
        Do("click", "ConsumableItemPanelRemove");
        Do("click", "Ok");
        Assert.True(Inv.emptyText.enabled);
        Assert.DoesNotContain("2_0_3", SavedItems);
        Do("click", "FilterAll");
        Assert.Equal(4, Inv.slots.Count(s => s.gameObject.activeSelf));
    }

    [Fact]
    public void TradingGivesPicklocksOrCrystalsAndTheSaveFollows()
    {
        OpenInventory();
        Do("click", "Slot(Clone)#0");
        // The first wearable is equipped before it is traded, so the trade must also clear
        // EQUIPED_ITEM.
        Do("click", "FooterButton");
        Do("click", "Slot(Clone)#0");
        Do("click", "EquipedItemPanelTrade");
        Do("click", "Ok");
        // Trading the wearable adds six picklocks, taking 5 to 11, both on screen and in the
        // prefs.
        Assert.Equal("11", TextOf("PicklockText"));
        Assert.Equal(11, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        Assert.Equal(-1, PlayerPrefs.GetInt(SLManager.EQUIPED_ITEM));
        // The traded entry leaves the save and the others keep their order, so the premium
        // wearable is now slot 1.
        Assert.Equal(new[] { "0_6_20_2_3_4_10", "0_16_15_15_15_15_50", "1_9_2", "2_0_3" }, SavedItems);

        Do("click", "Slot(Clone)#1");
        Do("click", "SelectedPremiumItemPanelTrade");
        Do("click", "Ok");
        // The premium trade pays crystals instead of picklocks: cash goes from 100 to 150.
        Assert.Equal(150, PlayerPrefs.GetInt(SLManager.CASH));
        Assert.Equal(new[] { "0_6_20_2_3_4_10", "1_9_2", "2_0_3" }, SavedItems);
    }

    // The try at a zone-9 case (security 0.55): with seed 7 the first try breaks a picklock, the second opens the case (15 crystals).
    [Fact]
    public void CaseOpensOnASuccessfulTryAndABreakCostsAPicklock()
    {
        OpenInventory();
        Do("click", "Slot(Clone)#3");
        Do("click", "FooterButton");
        Do("wait", "1");
        // Once the case panel is open, the footer reads Open and starts a try.
        Assert.Equal("Open", TextOf("FooterText"));
        // Seeding just before the try fixes the outcomes of the two tries that follow.
        UnityEngine.Random.InitState(7);
        Do("click", "FooterButton");
        Do("wait", "3");
        // A broken picklock costs one (5 to 4), counts in BROKEN_PICKLOCKS and leaves the case
        // stack at two.
        Assert.Equal(4, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        Assert.Equal(1, PlayerPrefs.GetInt(SLManager.BROKEN_PICKLOCKS));
        Assert.Contains("1_9_2", SavedItems);

        Do("click", "FooterButton");
        Do("wait", "3");
        Assert.Equal("Crystals: 15", TextOf("ItemText"));
        // Opening adds 15 crystals (100 to 115), counts the chest and, unlike a break, costs no
        // picklock.
        Assert.Equal(115, PlayerPrefs.GetInt(SLManager.CASH));
        Assert.Equal(1, PlayerPrefs.GetInt(SLManager.OPENED_CHESTS));
        Assert.Equal(4, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        Assert.Contains("1_9_1", SavedItems);
        Do("click", "Ok");
        Do("wait", "1");
        // After Ok the inventory returns with the slot still there at a count of 1, and the footer
        // reads Show again.
        Assert.Equal("1", Inv.slots[3].countText.text);
        Assert.Equal("Show", TextOf("FooterText"));
    }

    // What a zone-9 case gives on a successful try, by seed: a wearable with level-9 resists (Heavy Armor: physical 34..50 times 3),
    // picklocks (counted as collected), a scheme; each slot and save entry added.
    [Theory]
    [InlineData(8, "0_12_115_31_38_30_27", 5, 6)]
    [InlineData(6, "2_0_3", 13, 5)]
    [InlineData(17, "3_2_1", 5, 6)]
    public void ASuccessfulTryAddsWhatTheCaseGives(int seed, string lastSaved, int picklocks, int slots)
    {
        OpenInventory();
        Do("click", "Slot(Clone)#3");
        Do("click", "FooterButton");
        Do("wait", "1");
        // The seed decides both that the try succeeds and what the case gives.
        UnityEngine.Random.InitState(seed);
        Do("click", "FooterButton");
        Do("wait", "3");
        // For seed 6 the picklock reward adds no item, so the last entry is still the potion and
        // there are still five slots; the other rewards add a sixth.
        Assert.Equal(lastSaved, SavedItems.Last());
        Assert.Equal(picklocks, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        Assert.Equal(picklocks - 5, PlayerPrefs.GetInt(SLManager.COLLECTED_PICKLOCKS));
        Assert.Equal(slots, Inv.slots.Count);
    }

    [Fact]
    public void WithoutPicklocksOnlyTheCrystalsOpenTheCase()
    {
        OpenInventory(picklocks: 0);
        Do("click", "Slot(Clone)#3");
        Do("click", "FooterButton");
        Do("wait", "1");
        // With no picklocks, the case panel shows the empty-picklocks message and the try button
        // is disabled.
        Assert.Equal(LangManager.GetString("MB_PicklocksEmptyMessage"), TextOf("MessageBody2"));
        Assert.False(Find("FooterButton").GetComponent<Button>().interactable);
        Do("click", "Ok");

        // The auto-open path costs 10 crystals instead of a picklock.
        Do("click", "CaseAutoOpen");
        Assert.Equal("10", TextOf("CaseAutoOpenPrice"));
        Do("click", "FooterButton");
        Do("wait", "1");
        Assert.Equal(90, PlayerPrefs.GetInt(SLManager.CASH)); // a wearable won, no crystals
        Assert.Equal(6, Inv.slots.Count);
        Assert.Contains("1_9_1", SavedItems);
        // Auto-open does not raise OPENED_CHESTS, unlike the successful try in the earlier test.
        Assert.Equal(0, PlayerPrefs.GetInt(SLManager.OPENED_CHESTS));
        Do("click", "Ok");
        Do("wait", "1");

        // Reopening the case panel and going back returns to the inventory with the auto-open
        // panel hidden.
        Do("click", "Slot(Clone)#3");
        Do("click", "FooterButton");
        Do("wait", "1");
        Do("click", "BackButton");
        Do("wait", "1");
        Assert.True(Find("InventoryPanel").activeSelf);
        Assert.False(Inv.caseAutoOpenPanel.gameObject.activeSelf);
        Assert.Equal("Show", TextOf("FooterText"));
    }

    [Fact]
    public void PicklocksTradeForCrystals()
    {
        Save(picklocks: 35);
        StartMenu();
        Do("click", "PicklocksTradeButton");
        // With 35 picklocks the trade allows a tenth, so the slider maximum is 3.
        Assert.Equal(3, Find("PicklocksTradeSlider").GetComponent<Slider>().maxValue);
        Do("set", "PicklocksTradeSlider 3");
        // Three crystals cost 30 picklocks: 35 - 30 leaves 5, and cash goes 100 + 3 = 103.
        Assert.Equal("30", TextOf("PicklocksTradePrice"));
        Do("click", "FooterButton");
        Do("click", "Yes");
        Assert.Equal("5", TextOf("PicklockText"));
        Assert.Equal("103", TextOf("CashText"));
        Assert.Equal(5, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        Assert.Equal(103, PlayerPrefs.GetInt(SLManager.CASH));
        Assert.Equal(3, PlayerPrefs.GetInt(SLManager.COLLECTED_CRYSTALS));
        Assert.Equal("3", TextOf("CrystalsCollected"));
    }

    [Theory]
    [InlineData(9, 0)]
    public void PicklocksTradeAllowsATenthOfThePicklocks(int picklocks, int most)
    {
        // With 9 picklocks a tenth rounds down to 0, so setting the slider to 5 still shows a
        // count of 0 and the footer stays disabled.
        Save(picklocks);
        StartMenu();
        Do("click", "PicklocksTradeButton");
        Do("set", "PicklocksTradeSlider 5");
        Assert.Equal(most.ToString(), TextOf("PicklocksTradeCount"));
        Assert.Equal(most > 0, Find("FooterButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ADailyRevivalPotionIsGivenOncePerDay()
    {
        Save();
        // A last revival time one day back makes the start give today's potion.
        long dayAgo = Utils.MillisecondsFromNow - Utils.MillisecondsInDay;
        PlayerPrefs.SetString(SLManager.LAST_REVIVIAL_TIME, dayAgo.ToString());
        StartMenu();
        Assert.Equal("Revival Potion", TextOf("ItemText"));
        Assert.Equal("2_23_1", SavedItems.Last());
        // The stored time moves on by at least a day, which keeps the potion from being given
        // twice.
        Assert.True(long.Parse(PlayerPrefs.GetString(SLManager.LAST_REVIVIAL_TIME)) >= dayAgo + Utils.MillisecondsInDay);
        Do("click", "Ok");

        // A second start on the same day shows no message and adds nothing more: six items, with
        // the new potion stack of one at the end.
        StartMenu();
        Assert.False(MessageBox.Instance.gameObject.activeSelf);
        Assert.Equal(6, PlayerPrefs.GetInt(SLManager.ITEM_COUNT));
        Do("click", "Wardrobe");
        Assert.Equal("1", Inv.slots.Last().countText.text);
    }
}
