/*
 * Prefab component that owns a Wearable and localizes its name and abilities on Start. It scales
 * resistances by level through multiplierCurve, either as random rolls within per-type bounds or
 * as a scaled copy of the item.
 */
using Traps;
using UnityEngine;
using Random = UnityEngine.Random;
using System;

public class WearablePrefab : ItemPrefab
{
   
    public Wearable wearable;

    public AnimationCurve multiplierCurve;
    public int physResistMin;
    public int physResistMax;
    public int fireResistMin;
    public int fireResistMax;
    public int elecResistMin;
    public int elecResistMax;
    public int chemResistMin;
    public int chemResistMax;

    public override Item item
    {
        get => wearable;
    }

    public override void Start()
    {
        base.Start();
        // Crafted items get the localized Improved text in front of their name.
        if(wearable.crafted) wearable.name = LangManager.GetString("Improved")+" "+wearable.name;
        for (int i = 0; i < wearable.ability.Length; i++)
        {
            // Keys are built from this component's name and the ability index, e.g. name Boots and
            // index 0 give Boots_Ability_0_Name.
            wearable.ability[i].name = LangManager.GetString(name + "_Ability_" + i + "_Name");
            wearable.ability[i].description = LangManager.GetString(name + "_Ability_" + i + "_Description");
        }
    }
    
    // This method is getting a random resist of a desired type of $level level of the wearable.
    public int GetResist(DamageType type, int level)
    {
        // A type not in the switch leaves both bounds at 0, so the result is 0.
        int min = 0;
        int max = 0;

        switch (type)
        {
            case DamageType.Physical:
                min = physResistMin;
                max = physResistMax;
                break;
            case DamageType.Thermal:
                min = fireResistMin;
                max = fireResistMax;
                break;
            case DamageType.Electrical:
                min = elecResistMin;
                max = elecResistMax;
                break;
            case DamageType.Chemical:
                min = chemResistMin;
                max = chemResistMax;
                break;
        }
        min = Mathf.RoundToInt(min * multiplierCurve.Evaluate(level));
        max = Mathf.RoundToInt(max * multiplierCurve.Evaluate(level));
        
        // Random.Range on ints excludes its upper bound, so the +1 makes max reachable. For
        // example, bounds 10 and 20 with curve value 1.5 give 15 to 30.
        return Random.Range(min, max + 1);
    }

    public Wearable Adapt(int level)
    {
        // Non-adaptive wearables yield null instead of a copy.
        if (!wearable.adaptive) return null;
        Wearable wear = new Wearable(wearable, true);
        
        // Only the copy is scaled and the prefab's wearable is left alone, e.g. thermal 4 with
        // curve value 2 becomes 8.
        wear.physicalResist *= multiplierCurve.Evaluate(level);
        wear.thermalResist *= multiplierCurve.Evaluate(level);
        wear.electricalResist *= multiplierCurve.Evaluate(level);
        wear.chemicalResist *= multiplierCurve.Evaluate(level);
        return wear;
    }
}
