using UnityEngine;

/// <summary>
/// An effect of a consumable or a wearable. The status bar adds a fresh copy of the same type and
/// calls Setup, which copies the fields and applies the effect; a timed effect ends in OnDestroy.
/// A duration of float.PositiveInfinity marks a passive wearable ability.
/// </summary>
public class Ability : MonoBehaviour
{
    public Sprite icon;
    public string description;
    public string type;
    public string[] sameTypes = new string[0];
    public string[] globalCooldown = new string[0];
    public float cooldown;
    public float duration;

    // True on the copy whose effect is applied (Setup ran), so OnDestroy only takes back that one.
    protected bool applied;

    public virtual void Setup(Ability a)
    {
        icon = a.icon;
        description = a.description;
        type = a.type;
        sameTypes = a.sameTypes;
        globalCooldown = a.globalCooldown;
        cooldown = a.cooldown;
        duration = a.duration;
        applied = true;
    }
}
