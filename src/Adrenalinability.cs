/// <summary>
/// Adrenalin: damage drains the damage bar above health instead of health while it lasts.
/// </summary>
public class Adrenalinability : Ability
{
    public override void Setup(Ability a)
    {
        base.Setup(a);
        Player.Instance.Adrenalin(true);
    }

    public void OnDestroy()
    {
        var p = Player.Instance;
        if (applied && p != null && p.IsAdrenalin)
        {
            p.Adrenalin(false);
            p.damageBar.value = p.health;
        }
    }
}
