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
        for (int i = 0; i < wearable.ability.Length; i++)
        {
            wearable.ability[i].name = LangManager.GetString(this.name + "_Ability_" + i + "_Name");
            wearable.ability[i].description = LangManager.GetString(this.name + "_Ability_" + i + "_Description");
        }
    }

    public Wearable Adapt(int level)
    {
        if (!wearable.adaptive)
            return null;

        Wearable _m = new Wearable(wearable, true);
        _m.physicalResist *= multiplierCurve.Evaluate(level);
        _m.thermalResist *= multiplierCurve.Evaluate(level);
        _m.electricalResist *= multiplierCurve.Evaluate(level);
        _m.chemicalResist *= multiplierCurve.Evaluate(level);
        return _m;
    }
}
