/*
 * Consumable case that yields one wearable at random, weighted by a chance count for each prefab.
 * Each opening returns a new Wearable built from the chosen prefab's item.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PremiumCase : Item, IConsumable
{
    #region Variables
    private int _count;
    public WearablePrefab[] itemPrefabs;
    public int[] itemsChances;
    
    // Volatile Variable
    private List<ItemPrefab> items;
    #endregion

    #region Properties
    
    public PremiumCase(PremiumCase item)
    {
        id = item.id;
        name = item.name;
        description = item.description;
        icon = item.icon;
        // New arrays are made so the copy's arrays can change without touching the original; the
        // elements themselves are shared references.
        itemPrefabs = new List<WearablePrefab>(item.itemPrefabs).ToArray();
        itemsChances = new List<int>(item.itemsChances).ToArray();
    }

    public int count { 
        get { return _count; }
        set { _count = value; }
    }
    #endregion

    #region Public Method
    /// <summary>
    /// Get random item based on its chance drop
    /// </summary>
    /// <returns></returns>
    public Item Open()
    {
        // The list is rebuilt on every call, so changes to the arrays between openings take
        // effect.
        items = new List<ItemPrefab>();

		for (int i = 0; i < itemPrefabs.Length; i++)
		{
            // Each prefab is added once per unit of its chance, so a uniform pick is weighted;
            // e.g. chances {3, 1} give a 4-entry list, and the first prefab wins 3 times in 4.
            for (int c = 0; c < itemsChances[i]; c++)
                items.Add(itemPrefabs[i]);
		}
        // Random.Range with int arguments excludes the upper bound, so the index stays inside the
        // list.
        return RandomizeResists(items[Random.Range(0, items.Count)]);
    }

    public Wearable RandomizeResists(ItemPrefab item)
    {
        var prefab = item as WearablePrefab;
        return new Wearable(prefab.item as Wearable, false);
    }
    #endregion
}
