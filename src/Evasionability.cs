using UnityEngine;

/// <summary>
/// Each trap hit is evaded with the given chance (0..1) while it lasts.
/// </summary>
public class Evasionability : Ability
{
    public float chance;

    public override void Setup(Ability a)
    {
        base.Setup(a);
        chance = ((Evasionability)a).chance;
        GameEvents.PlayerEvasion += Evade;
    }

    private bool Evade()
    {
        return Random.Range(0f, 1f) < chance;
    }

    public void OnDestroy()
    {
        GameEvents.PlayerEvasion -= Evade;
    }
}
