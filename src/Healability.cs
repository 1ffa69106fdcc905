/// <summary>
/// Heals the player by health at once.
/// </summary>
public class Healability : Ability
{
    public float health;

    public override void Setup(Ability a)
    {
        base.Setup(a);
        health = ((Healability)a).health;
        Player.Instance.Heal(health);
    }
}
