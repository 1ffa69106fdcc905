/*
 * Drives the shop, the outfit mirror and the crystal packs through the Menu scene and, in two
 * tests, through a running level. Each test first seeds PlayerPrefs with Save, then starts the
 * scene and clicks objects by name, setting sliders through the base class's Do. It then checks
 * the on-screen texts, the stored keys and singletons such as Inventory and ShopController. Paid
 * purchases bypass the store flow by handing Purchaser.ProcessPurchase a built PurchaseEventArgs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Utilities;
using Xunit;

// The shop (menu and level), fitting, crystal packs and outfits.
public class ShopTests : GameTest
{
    // A save past its first run with a known balance and the given items (SLManager's item strings); no daily potion due.
    static void Save(int cash, params string[] items)
    {
        PlayerPrefs.SetInt(SLManager.FIRST_RUN, 1);
        PlayerPrefs.SetInt(SLManager.CASH, cash);
        PlayerPrefs.SetString(SLManager.LAST_REVIVIAL_TIME, Utils.MillisecondsFromNow.ToString());
        // Items are stored as a count plus keys ITEM_0 upward, and SavedItems assertions compare
        // against them in that order.
        PlayerPrefs.SetInt(SLManager.ITEM_COUNT, items.Length);
        for (int i = 0; i < items.Length; i++) PlayerPrefs.SetString("ITEM_" + i, items[i]);
    }

    const string Coat = "0_5_10_10_10_10_5"; // wearable 5 (AsbestosCoat)

    static void OpenShop()
    {
        // The Terminal object opens the shop panel, and the one-second wait lets the panel finish
        // appearing before rows are looked up.
        StartMenu();
        Do("click", "Terminal");
        Host.Wait(1);
    }

    static void PlayAndOpenShop()
    {
        // Turning the guide off keeps its prompts from standing between the clicks below. Map,
        // zone, level and footer then start level 0, and the 1.5-second wait gives the level time
        // to load before pausing.
        PlayerPrefs.SetString(SLManager.GUIDE, "False");
        StartMenu();
        Do("click", "Map");
        Host.Wait(1);
        Do("click", "Zone0");
        Do("click", "Level0");
        Do("click", "FooterButton");
        Host.Wait(1.5f);
        Do("click", "PauseButton");
        Do("click", "ShopButton");
        Host.Wait(1);
    }

    static ShopButton Row(string name) => Find(name).GetComponent<ShopButton>();
    /// <summary>
    /// A consumable row's slider maximum is the number the player can reach with the current
    /// basket, so tests read it as the row's limit.
    /// </summary>
    static int Max(string name) => (int)Row(name).GetComponent<ShopButtonConsumable>().slider.maxValue;
    static bool On(string name) => Row(name).GetComponent<ShopButtonWearable>().toggle.isOn;
    static OutfitButton[] OpenOutfits()
    {
        Do("click", "Mirror");
        Host.Wait(1);
        // The buttons come back in hierarchy order, which matches the Clone#n names the tests
        // click.
        return OutfitControl.Instance.GetComponentsInChildren<OutfitButton>();
    }

    /// <summary>
    /// The ?. gives null when no mesh is set instead of throwing.
    /// </summary>
    static string Skin => Inventory.Instance.characterSkin.sharedMesh?.name;

    // The store's word that a pack was paid for (the stand-in never gives it: only a test does).
    static PurchaseEventArgs Paid(string id)
    {
        // Product and PurchaseEventArgs are built through their non-public constructors, hence the
        // NonPublic | Instance binding flags.
        var hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        var product = Activator.CreateInstance(typeof(Product), hidden, null, new object[] { new ProductDefinition(id, id, ProductType.Consumable) }, null);
        return (PurchaseEventArgs)Activator.CreateInstance(typeof(PurchaseEventArgs), hidden, null, new[] { product }, null);
    }

    [Fact]
    public void ShopSellsABasketAfterItsMessageBox()
    {
        Save(100, "2_0_3");
        OpenShop();
        // On opening, no filter is applied, so every shop item has an active row.
        Assert.Equal(ShopController.Instance.items.Length, ShopController.Instance.shopItems.Count(b => b.gameObject.activeInHierarchy));
        Do("set", "Small Health Potion/CountSlider 2");
        Do("set", "Case: Block A/CountSlider 1");
        // Two potions and one case cost 20.
        Assert.Equal("20", TextOf("ShopPayment"));

        Do("click", "Buy");
        Assert.Equal("Buy the selected items?", TextOf("MessageBody"));
        Do("click", "Yes");

        // 100 - 20 leaves 80, and the 20 also adds up in SPENT_CRYSTALS.
        Assert.Equal("80", TextOf("CashText"));
        Assert.Equal(80, PlayerPrefs.GetInt(SLManager.CASH));
        Assert.Equal(20, PlayerPrefs.GetInt(SLManager.SPENT_CRYSTALS));
        // The bought potions join the saved stack "2_0_3", which becomes "2_0_5", while the case
        // is a new entry.
        Assert.Equal(new[] { "2_0_5", "1_0_1" }, SavedItems);
        Assert.Equal(2, Inventory.Instance.GetComponentsInChildren<Slot>(true).Length);
        // After buying, the basket resets. With 80 crystals the potion's limit is 16, which
        // matches 5 crystals each (80 / 5).
        Assert.Equal("0", TextOf("ShopPayment"));
        Assert.Equal(0, Row("Small Health Potion").count);
        Assert.Equal(16, Max("Small Health Potion"));
    }

    [Fact]
    public void FittingShowsTheOutfitOnTheCharacterAndBackRestoresTheWearable()
    {
        Save(100, Coat);
        // Index 0 is the coat saved above, so it is the worn wearable at start.
        PlayerPrefs.SetInt(SLManager.EQUIPED_ITEM, 0);
        OpenShop();
        Assert.Equal("AsbestosCoat", Skin);

        Do("click", "Worker Outfit");
        // Zooming shows the fitted outfit on the character and hides the shop panel.
        Do("click", "ZoomButton");
        Host.Wait(1);
        Assert.Equal("OutfitWorker", Skin);
        Assert.False(MenuUIManager.Instance.shopPanel.gameObject.activeSelf);

        Do("click", "BackButton");
        Host.Wait(1);
        Assert.Equal("AsbestosCoat", Skin);
        Assert.True(MenuUIManager.Instance.shopPanel.gameObject.activeSelf);
        // Fitting only previews: no outfit is stored as equipped.
        Assert.Equal(-1, PlayerPrefs.GetInt(SLManager.EQUIPED_OUTFIT_ITEM, -1));
    }

    [Fact]
    public void CrystalPackIsDeclinedUnpaidAndAddsNothing()
    {
        Save(100);
        var log = new StringWriter();
        // The log is captured so the purchase failure message can be checked.
        Host.Log = log;
        StartMenu();
        Do("click", "CrystalButton");
        Host.Wait(1);
        // The footer button stays disabled until a pack is chosen.
        Assert.False(Find("FooterButton").GetComponent<Button>().interactable);
        Do("click", "TinyPack");
        Assert.True(Find("FooterButton").GetComponent<Button>().interactable);
        Do("click", "Buy");

        Assert.Contains("OnPurchaseFailed: FAIL. Product: '150_crystals'", log.ToString());
        Assert.Equal("100", TextOf("CashText"));
        // A declined purchase leaves both the shown and the saved balance at 100.
        Assert.Equal(100, PlayerPrefs.GetInt(SLManager.CASH));
    }

    [Fact]
    public void OutfitsAreEquippedSavedAndTakenOffToTheWornWearable()
    {
        Save(100, Coat);
        PlayerPrefs.SetInt(SLManager.EQUIPED_ITEM, 0);
        PlayerPrefs.SetString(SLManager.OUTFIT_ITEMS, "102");
        StartMenu();
        var buttons = OpenOutfits();
        // The list holds id 0, the owned outfit 102 and the worn wearable 5, in that order.
        Assert.Equal(new[] { 0, 102, 5 }, buttons.Select(b => b.Outfit.Id));

        Do("click", "OutfitButton(Clone)#1");
        Do("click", "Equip");
        Assert.Equal("OutfitWorker", Skin);
        // The Mark image on the second button shows which outfit is equipped.
        Assert.True(buttons[1].transform.Find("Mark").GetComponent<Image>().enabled);
        Assert.Equal(102, PlayerPrefs.GetInt(SLManager.EQUIPED_OUTFIT_ITEM));

        Do("click", "Unequip");
        // Unequipping falls back to the wearable still worn, not to a default skin.
        Assert.Equal("AsbestosCoat", Skin);
        Assert.False(buttons[1].transform.Find("Mark").GetComponent<Image>().enabled);
        Assert.Equal(-1, PlayerPrefs.GetInt(SLManager.EQUIPED_OUTFIT_ITEM));
    }

    // Outfits and premium wearables have ids of their own: both are listed, and a premium wearable worn as the outfit comes back at the next start.
    [Fact]
    public void PremiumWearableWornAsTheOutfitIsListedBesideTheOutfitsAndComesBackAfterARestart()
    {
        Save(100, "0_16_15_15_15_15_50"); // the Prototype Suit
        PlayerPrefs.SetString(SLManager.OUTFIT_ITEMS, "101");
        StartMenu();
        var buttons = OpenOutfits();
        Assert.Equal(new[] { 0, 101, 16 }, buttons.Select(b => b.Outfit.Id));
        // Clone #2 is id 16, the premium wearable.
        Do("click", "OutfitButton(Clone)#2");
        Do("click", "Equip");
        // Relaunch and a second StartMenu prove that the choice is read back from the save.
        Relaunch();
        StartMenu();
        Assert.Equal("PrototypeSuit", Skin);
    }

    [Fact]
    public void ShopInALevelPutsTheBasketInTheBackpackAndTheSave()
    {
        Save(100, "2_0_3");
        PlayAndOpenShop();
        Do("set", "Small Health Potion/CountSlider 2");
        Do("set", "Evasion Potion/CountSlider 3");
        Do("click", "BuyButton");
        Do("click", "YesButton");

        // Two potions at 5 and three evasion potions make 70, which leaves 30.
        Assert.Equal("30", TextOf("ShopPanel/CashText"));
        Assert.Equal(30, PlayerPrefs.GetInt(SLManager.CASH));
        Assert.Equal(70, PlayerPrefs.GetInt(SLManager.SPENT_CRYSTALS));
        // The evasion potions have no saved stack, so they become a new entry "2_19_3".
        Assert.Equal(new[] { "2_0_5", "2_19_3" }, SavedItems);
        var backpack = BackpackControl.Instance.GetComponentsInChildren<BackpackItem>();
        // The backpack in the level shows the merged 5 and the new 3.
        Assert.Equal(new[] { "5", "3" }, backpack.Select(b => b.count.text));
    }

    // ---- the shop's rules ----

    [Theory]
    [InlineData(149, false)]
    [InlineData(150, true)]
    public void WearableToggleTurnsOnOnlyWithinTheBalance(int cash, bool on)
    {
        Save(cash);
        OpenShop();
        Do("click", "Prototype Suit/BuyToggle");
        // The suit costs 150, so 149 crystals refuse the toggle and the payment stays 0.
        Assert.Equal(on, On("Prototype Suit"));
        Assert.Equal(on ? "150" : "0", TextOf("ShopPayment"));
    }

    [Fact]
    public void EachItemsLimitFollowsWhatTheRestOfTheBasketLeaves()
    {
        Save(100);
        OpenShop();
        Do("set", "Revival Potion/CountSlider 1");
        // Revival Potion costs 60, so 40 is left, which buys 8 potions at 5.
        Assert.Equal(8, Max("Small Health Potion"));
        Do("click", "Orange Overalls/BuyToggle");
        Assert.False(On("Orange Overalls"));
        // Asking for 30 is clamped to 8, which brings the payment to exactly 100.
        Do("set", "Small Health Potion/CountSlider 30");
        Assert.Equal("100", TextOf("ShopPayment"));
        // Nothing is left, so the case row allows 0.
        Assert.Equal(0, Max("Case: Block A"));

        Do("set", "Revival Potion/CountSlider 0");
        // Without the revival potion, the potion limit is its 8 plus 60 / 5, which is 20. The
        // revival limit is 1 because the 40 spent leaves 60.
        Assert.Equal(20, Max("Small Health Potion"));
        Assert.Equal(1, Max("Revival Potion"));
        Do("click", "Orange Overalls/BuyToggle");
        // The 60 left now covers the overalls.
        Assert.True(On("Orange Overalls"));

        Do("click", "Buy");
        Do("click", "No");
        Assert.Equal(100, PlayerPrefs.GetInt(SLManager.CASH));
        // Declining keeps the cash and the basket of 8 potions plus overalls at 50, which makes
        // 90.
        Assert.Equal("90", TextOf("ShopPayment"));
    }

    [Fact]
    public void PicklockPackWearableOutfitAndSchemeGoWhereTheyBelong()
    {
        Save(420);
        // Outfit 101 counts as owned, so its row is already marked purchased.
        PlayerPrefs.SetString(SLManager.OUTFIT_ITEMS, "101");
        OpenShop();
        Assert.NotNull(Row("(Purchased) Orange Overalls"));
        Do("set", "Picklock Pack/CountSlider 1");
        Do("click", "Berserker Suit/BuyToggle");
        Do("click", "Worker Outfit/BuyToggle");
        Do("set", "Basic Scheme/CountSlider 1");
        Do("click", "Buy");
        Do("click", "Yes");

        // The picklock pack goes to PICKLOCKS rather than to the item list.
        Assert.Equal("15", TextOf("PicklockText"));
        Assert.Equal(15, PlayerPrefs.GetInt(SLManager.PICKLOCKS));
        // Only the wearable and the scheme enter the item list; the outfit is appended to
        // OUTFIT_ITEMS with an underscore.
        Assert.Equal(new[] { "0_19_50_40_40_40_100", "3_0_1" }, SavedItems);
        Assert.Equal("101_102", PlayerPrefs.GetString(SLManager.OUTFIT_ITEMS));
        Assert.NotNull(Row("(Purchased) Worker Outfit"));
        Assert.Equal(15, PlayerPrefs.GetInt(SLManager.CASH));
        // 420 - 405 leaves 15, and CrystalsWasted shows the same total spent.
        Assert.Equal(405, PlayerPrefs.GetInt(SLManager.SPENT_CRYSTALS));
        Assert.Equal("405", TextOf("CrystalsWasted"));
        // The toggle of a bought wearable is reset.
        Assert.False(On("Berserker Suit"));
    }

    [Theory]
    [InlineData("ShopFilterCases", typeof(Case))]
    [InlineData("ShopFilterWearables", typeof(Wearable), typeof(Outfit))]
    [InlineData("ShopFilterConsumables", typeof(Consumable), typeof(Scheme))]
    public void FiltersShowOnlyTheirKinds(string filter, params Type[] kinds)
    {
        Save(100);
        OpenShop();
        Do("click", filter);
        var shown = ShopController.Instance.shopItems.Where(b => b.gameObject.activeSelf).Select(b => b.item).ToList();
        // Outfits count as wearables and schemes as consumables. The number shown must equal the
        // matching prefabs, so nothing is missing or extra.
        Assert.Equal(ShopController.Instance.items.Count(p => kinds.Contains(p.item.GetType())), shown.Count);
        Assert.All(shown, i => Assert.Contains(i.GetType(), kinds));
        Do("click", "ShopFilterAll");
        // ShopFilterAll makes every row active again.
        Assert.All(ShopController.Instance.shopItems, b => Assert.True(b.gameObject.activeSelf));
    }

    [Fact]
    public void SavedOutfitIsWornAtLaunchAndTakingItOffWithoutAWearableGivesTheDefault()
    {
        Save(100);
        PlayerPrefs.SetString(SLManager.OUTFIT_ITEMS, "103");
        PlayerPrefs.SetInt(SLManager.EQUIPED_OUTFIT_ITEM, 103);
        StartMenu();
        Assert.Equal("OutfitScientist", Skin);
        OpenOutfits();
        Do("click", "OutfitButton(Clone)#1");
        Do("click", "Unequip");
        // With no wearable worn, unequipping gives the default skin and clears the saved outfit.
        Assert.Equal("OutfitDefault", Skin);
        Assert.Equal(-1, PlayerPrefs.GetInt(SLManager.EQUIPED_OUTFIT_ITEM));
    }

    [Fact]
    public void PaidPackAddsItsCrystalsAndRaisesTheShopsLimits()
    {
        Save(10);
        OpenShop();
        // With 10 crystals, a 60-crystal potion has limit 0.
        Assert.Equal(0, Max("Revival Potion"));
        Assert.Equal(PurchaseProcessingResult.Complete, Purchaser.Instance.ProcessPurchase(Paid("500_crystals")));
        Assert.Equal("510", TextOf("CashText"));
        Assert.Equal(510, PlayerPrefs.GetInt(SLManager.CASH));
        // The limits are recomputed after the purchase: 510 / 60 is 8.5, which gives 8.
        Assert.Equal(8, Max("Revival Potion"));
    }

    [Fact]
    public void CrystalPackInALevelIsDeclinedUnpaidAndAddsWhenPaid()
    {
        Save(100);
        PlayAndOpenShop();
        Do("click", "CashButton");
        Host.Wait(1);
        Do("click", "TinyCrystalPack");
        Assert.True(Find("BuyButton").GetComponent<Button>().interactable);
        Do("click", "BuyButton");
        // An unpaid click changes nothing.
        Assert.Equal("100", TextOf("ShopPanel/CashText"));

        Purchaser.Instance.ProcessPurchase(Paid("2000_crystals"));
        Assert.Equal("2100", TextOf("ShopPanel/CashText"));
        Assert.Equal(2100, PlayerPrefs.GetInt(SLManager.CASH));
    }
}
