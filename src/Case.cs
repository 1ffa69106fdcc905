/*
 * Case draws one reward from Open: a pseudo-random-distribution roll picks either a weighted
 * wearable or a fallback of cash, scheme or picklock. SetPRD must run first to set prdConst and
 * currentPrd from the summed weights. The chosen prefab is then turned into an item, with its
 * resists or count randomized.
 */
using System;
using System.Linq;
using UnityEngine;
using Utilities;

[System.Serializable]
public class Case : Item, IConsumable
{
    public int _count;
    public WearablePrefab[] itemPrefabs;
    public int[] itemsChances;
    public ItemPrefab picklock;
    public ItemPrefab cash;
    public ItemPrefab scheme;
    public int cashChance;
    public int schemeChance;
    public int picklockMinValue = 1;
    public int picklockMaxValue = 1;
    public int cashMinValue;
    public int cashMaxValue;
    private float prdConst;
    private float currentPrd;

    /// <summary>
    /// Arrays are cloned so the copy's weights can change without touching the source; currentPrd
    /// restarts at prdConst, so a copy begins with no miss streak.
    /// </summary>
    public Case(Case c)
    {
        id = c.id;
        name = c.name;
        description = c.description;
        icon = c.icon;
        price = c.price;
        itemPrefabs = (WearablePrefab[])c.itemPrefabs.Clone();
        itemsChances = (int[])c.itemsChances.Clone();
        picklock = c.picklock;
        cash = c.cash;
        scheme = c.scheme;
        cashChance = c.cashChance;
        schemeChance = c.schemeChance;
        picklockMinValue = c.picklockMinValue;
        picklockMaxValue = c.picklockMaxValue;
        cashMinValue = c.cashMinValue;
        cashMaxValue = c.cashMaxValue;
        currentPrd = prdConst = c.prdConst;
    }

    public int count
    {
        get { return _count; }
        set { _count = value; } }

    public void SetPRD()
    {
        int sum = 0;
        for (int i = 0; i < itemsChances.Length; i++)
        {
            sum += itemsChances[i];
        }

        currentPrd = prdConst = Utils.GetPRDConst(sum);
    }

    public Item Open(int caseId)
    {
        var list = new System.Collections.Generic.List<ItemPrefab>();
        ItemPrefab selectedItem;

        // PRD checking
        if (UnityEngine.Random.Range(0f, 1f) < currentPrd)
        {
            // Check if user should get item
            for (int i = 0; i < itemPrefabs.Length; i++)
            {
                // Each prefab is added once per weight point, so weights {3,1} give four entries
                // and draw the first prefab 3 times in 4. itemsChances must be at least as long as
                // itemPrefabs, and all-zero weights leave the list empty, so the index lookup
                // below fails.
                for (int j = 0; j < itemsChances[i]; j++)
                {
                    list.Add(itemPrefabs[i]);
                }
            }

            selectedItem = list[UnityEngine.Random.Range(0, list.Count)];

            currentPrd = prdConst;

        }
        else
        {
            // After n misses in a row, the next roll succeeds with chance (n+1)·prdConst, for
            // example 0.2, then 0.4, then 0.6.
            currentPrd += prdConst;
            // Cash and scheme use separate rolls: with cashChance 30 and schemeChance 50, scheme
            // lands 70%×50% = 35% of fallbacks.
            if (UnityEngine.Random.Range(0, 100) < cashChance)
            {
                selectedItem = cash;
            }
            else if (UnityEngine.Random.Range(0, 100) < schemeChance)
            {
                selectedItem = scheme;
            }
            else
            {
                selectedItem = picklock;
            }
        }

        // Matching is on the runtime type name, so any other prefab type falls to the default
        // branch and returns its item as is.
        switch (selectedItem.GetType().ToString())
        {
            case "WearablePrefab":
                // The level wraps by zone count; for example, caseId 7 with 5 zones gives level 2.
                return RandomizeResists(selectedItem, caseId % SLManager.ZONE_COUNT);

            case "PicklockPrefab":
                return RandomizePicklockCount(selectedItem);

            case "CashPrefab":
                return RandomizeCashCount(selectedItem);

            case "SchemePrefab":
                return new Scheme(scheme.item as Scheme) { count = 1 };

            default:
                return selectedItem.item;
        }
    }

    public Wearable RandomizeResists(ItemPrefab item, int level)
    {
        var w = item as WearablePrefab;
        var newItem = new Wearable(w.item as Wearable, false);
        newItem.physicalResist = w.GetResist(Traps.DamageType.Physical, level);
        newItem.electricalResist = w.GetResist(Traps.DamageType.Electrical, level);
        newItem.thermalResist = w.GetResist(Traps.DamageType.Thermal, level);
        newItem.chemicalResist = w.GetResist(Traps.DamageType.Chemical, level);
        // Value scales by the curve at that level and is halved: 100 at curve 1.5 becomes 75.
        newItem.value = Mathf.RoundToInt(newItem.value*w.multiplierCurve.Evaluate(level)/2);
        return newItem;
    }

    public Picklock RandomizePicklockCount(ItemPrefab item)
    {
        var p = item.item as Picklock;
        // The +1 makes the max inclusive, since the int Random.Range excludes its upper bound; min
        // 1 and max 3 give 1 to 3.
        p.count = UnityEngine.Random.Range(picklockMinValue, picklockMaxValue + 1);
        return p;
    }

    public Cash RandomizeCashCount(ItemPrefab item)
    {
        var c = item.item as Cash;
        c.count = UnityEngine.Random.Range(cashMinValue, cashMaxValue + 1);
        return c;
    }
}
