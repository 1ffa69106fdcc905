/*
 * Tests the craft panel through the game's own commands. OpenCraft writes a seven-item save with
 * the scheme last and opens Wardrobe, then Craft. Each test places items in the craft slots by
 * double tap or drag, presses FooterButton, and reads the result from the save's item strings, the
 * equipped index and the Inventory and CraftManager singletons. All state goes through PlayerPrefs
 * in the temporary folder that GameTest sets up for each test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;

// The craft panel.
public class CraftTests : GameTest
{
    // The input: four plain wearables of zone 0's case (one equipped), a premium wearable, a health potion, a scheme.
    static void OpenCraft(string scheme = "3_2_2", int equipped = 0)
    {
        // A returning player whose revival potion time is now, so the menu opens with no daily
        // potion popup.
        PlayerPrefs.SetInt(SLManager.FIRST_RUN, 1);
        PlayerPrefs.SetString(SLManager.LAST_REVIVIAL_TIME, Utils.MillisecondsFromNow.ToString());
        string[] items = { "0_1_12_3_4_5_6", "0_2_20_2_3_4_10", "0_3_15_15_15_15_8", "0_0_14_1_2_3_6", "0_16_15_15_15_15_50", "2_0_3", scheme };
        PlayerPrefs.SetInt(SLManager.ITEM_COUNT, items.Length);
        for (int i = 0; i < items.Length; i++) PlayerPrefs.SetString("ITEM_" + i, items[i]);
        // The equipped index points into items, so 0 means the first wearable and 3 means
        // "0_0_14_1_2_3_6".
        PlayerPrefs.SetInt(SLManager.EQUIPED_ITEM, equipped);
        StartMenu();
        Do("click", "Wardrobe");
        Do("click", "CraftButton");
    }

    /// <summary>
    /// Two clicks on one slot move its item into the craft area, as the marks in the first test
    /// show.
    /// </summary>
    static void DoubleTap(string slot) { Do("click", slot); Do("click", slot); }
    static bool CreateEnabled => Find("FooterButton").GetComponent<Button>().interactable;
    /// <summary>
    /// Only active slots count, because the craft panel hides items it can't use.
    /// </summary>
    static Item[] Shown() => Inventory.Instance.slots.Where(s => s.gameObject.activeSelf).Select(s => s.item).ToArray();

    [Fact]
    public void CraftMakesOneImprovedWearableOfThreeAndTheScheme()
    {
        OpenCraft();
        // Indices 4 (premium wearable) and 5 (potion) are hidden, so slot #4 holds the scheme.
        Assert.Equal(new[] { 0, 1, 2, 3, 6 }.Select(i => SLManager.items[i]), Shown());
        Assert.Equal("Create", TextOf("FooterText"));
        DoubleTap("Slot(Clone)#0");
        DoubleTap("Slot(Clone)#1");
        Do("drag", "Slot(Clone)#2 CraftItem2");
        Do("drag", "Slot(Clone)#4 CraftScheme");
        // Slot 3 was never placed, so it alone stays unmarked.
        Assert.Equal(new[] { true, true, true, false, true }, Inventory.Instance.slots.Where(s => s.gameObject.activeSelf).Select(s => s.mark.enabled));
        Assert.True(CreateEnabled);

        Do("click", "FooterButton");
        // The three used wearables leave the save and the rest keep their order. The scheme's last
        // field drops from 2 to 1, and the new wearable is appended at index 4.
        Assert.Equal(new[] { "0_0_14_1_2_3_6", "0_16_15_15_15_15_50", "2_0_3", "3_2_1" }, SavedItems.Take(4));
        Assert.Matches(@"^0_[0-3]_(\d+_){5}1$", SavedItems[4]); // a Master Scheme (chance 1) makes the improved version
        Assert.Equal(5, SavedItems.Length);
        // The equipped wearable at index 0 was used up, so nothing stays equipped.
        Assert.Equal(-1, PlayerPrefs.GetInt(SLManager.EQUIPED_ITEM));
        Assert.Equal("1", TextOf("ItemsReceived"));
        Assert.All(CraftManager.Instance.craftSlots, s => Assert.Null(s.item));
        Assert.False(CreateEnabled);
        Assert.Equal(5, Inventory.Instance.slots.Count);
    }

    [Fact]
    public void CraftWithoutASchemeKeepsTheEquippedWearable()
    {
        // Equips index 3, the one wearable that is not used.
        OpenCraft(equipped: 3);
        foreach (var slot in new[] { "Slot(Clone)#0", "Slot(Clone)#1", "Slot(Clone)#2" }) DoubleTap(slot);
        Do("click", "FooterButton");
        Assert.Equal(new[] { "0_0_14_1_2_3_6", "0_16_15_15_15_15_50", "2_0_3", "3_2_2" }, SavedItems.Take(4));
        // With no scheme the last field is not forced to 1.
        Assert.Matches(@"^0_[0-3]_(\d+_){4}\d+$", SavedItems[4]);
        // After the used items are removed, the equipped wearable sits at index 0, and the saved
        // index follows it.
        Assert.Equal(0, PlayerPrefs.GetInt(SLManager.EQUIPED_ITEM));
    }

    [Fact]
    public void AFailedSchemeIsUsedUpAndGivesAPlainWearable()
    {
        OpenCraft("3_0_1"); // a Basic Scheme: 25 %
        // Slot #4 is the scheme "3_0_1" here, so it goes in with wearables 1–3.
        foreach (var slot in new[] { "Slot(Clone)#1", "Slot(Clone)#2", "Slot(Clone)#3", "Slot(Clone)#4" }) DoubleTap(slot);
        UnityEngine.Random.InitState(2); // draws 0.77
        Do("click", "FooterButton");
        // Item 0 was not used, so it stays at the front.
        Assert.Equal(new[] { "0_1_12_3_4_5_6", "0_16_15_15_15_15_50", "2_0_3" }, SavedItems.Take(3));
        Assert.Matches(@"^0_[0-3]_(\d+_){4}\d+$", SavedItems[3]);
        // Four items are left: the kept wearable, the premium wearable, the potion and the new
        // wearable. The single scheme is gone even though it failed.
        Assert.Equal(4, SavedItems.Length);
    }

    [Fact]
    public void CreateNeedsThreeDifferentWearables()
    {
        OpenCraft();
        DoubleTap("Slot(Clone)#0");
        // Tapping slot 0 a second time adds no second copy.
        DoubleTap("Slot(Clone)#0");
        DoubleTap("Slot(Clone)#1");
        DoubleTap("Slot(Clone)#4");
        // The scheme from slot #4 goes to the scheme slot and not to craftItems, so only two
        // wearables are counted.
        Assert.Equal(2, CraftManager.Instance.craftItems.Count);
        Assert.False(CreateEnabled);
    }

    [Fact]
    public void LeavingTheCraftPanelRestoresTheInventory()
    {
        OpenCraft();
        DoubleTap("Slot(Clone)#1");
        DoubleTap("Slot(Clone)#4");
        Do("click", "BackButton");
        // Gives the panel's closing transition time to finish before the inventory is read.
        Do("wait", "1");
        Assert.Equal(7, Shown().Length);
        Assert.True(Find("FilterAll").GetComponent<Toggle>().isOn);
        // Only slot 0 keeps its mark, and the marks set for the craft on slots 1 and 4 are
        // cleared.
        Assert.Equal(new[] { true, false, false, false, false, false, false }, Inventory.Instance.slots.Select(s => s.mark.enabled));
        Assert.True(Find("CraftButton").activeSelf);
        Assert.True(Find("CrystalButton").GetComponent<Button>().interactable);
        Assert.True(Find("PicklocksTradeButton").GetComponent<Button>().interactable);

        // The scheme placed before leaving is not used by the next craft.
        Do("click", "CraftButton");
        foreach (var slot in new[] { "Slot(Clone)#0", "Slot(Clone)#1", "Slot(Clone)#2" }) DoubleTap(slot);
        Do("click", "FooterButton");
        Assert.Contains("3_2_2", SavedItems);
    }
}
