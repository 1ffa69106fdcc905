/*
 * Scene component for a premium wearable. On Start it localizes each ability's name and
 * description, and Adapt returns a copy of the wearable scaled to a level.
 */
using UnityEngine;

public class PremiumWearablePrefab : ItemPrefab
{
    public Wearable wearable;

    public AnimationCurve multiplierCurve;

    public override Item item
    {
        get { return wearable; }
    }

    public override void Start()
    {
        base.Start();
        // Keys are built from the GameObject name and the ability index, e.g.
        // "<name>_Ability_0_Name" and "<name>_Ability_0_Description".
        for (int i = 0; i < wearable.ability.Length; i++)
        {
            wearable.ability[i].name = LangManager.GetString(this.name + "_Ability_" + i + "_Name");
            wearable.ability[i].description = LangManager.GetString(this.name + "_Ability_" + i + "_Description");
        }
    }

    public Wearable Adapt(int level)
    {
        // Non-adaptive wearables give null, so callers must check the result.
        if (!wearable.adaptive)
            return null;

        Wearable wear = new Wearable(wearable, true);
        // Each of the four resists is multiplied by the curve's value at level; e.g. a curve value
        // of 1.5 turns a resist of 10 into 15.
        wear.physicalResist *= multiplierCurve.Evaluate(level);
        wear.thermalResist *= multiplierCurve.Evaluate(level);
        wear.electricalResist *= multiplierCurve.Evaluate(level);
        wear.chemicalResist *= multiplierCurve.Evaluate(level);
        return wear;
    }
}
