/// <summary>
/// Multiplies the damage the player takes while it lasts (below 1 lessens it).
/// </summary>
public class Damageability : Ability
{
    public float multiplier;

    public override void Setup(Ability a)
    {
        base.Setup(a);
        multiplier = ((Damageability)a).multiplier;
        GameEvents.PlayerTakeDamage += OnTakeDamage;
    }

    private float OnTakeDamage(Traps.DamageType type, float damage)
    {
        return damage * multiplier;
    }

    public void OnDestroy()
    {
        GameEvents.PlayerTakeDamage -= OnTakeDamage;
    }
}
