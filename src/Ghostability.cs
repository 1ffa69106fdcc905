/// <summary>
/// Ghost form: the player's hit box is off while it lasts, so no trap touches the player.
/// </summary>
public class Ghostability : Ability
{
    public override void Setup(Ability a)
    {
        base.Setup(a);
        Player.Instance.HitBoxEnabled = false;
    }

    public void OnDestroy()
    {
        if (applied && Player.Instance != null && Player.Instance.health > 0)
            Player.Instance.HitBoxEnabled = true;
    }
}
