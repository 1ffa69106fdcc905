/// <summary>
/// Raises the player's resists while it lasts.
/// </summary>
public class Resistability : Ability
{
    public float physical, thermal, electrical, chemical;

    public override void Setup(Ability a)
    {
        base.Setup(a);
        var r = (Resistability)a;
        physical = r.physical;
        thermal = r.thermal;
        electrical = r.electrical;
        chemical = r.chemical;
        // Uses the copied values, so OnDestroy later takes back exactly these amounts.
        Player.Instance.Buff(physical, thermal, electrical, chemical);
    }

    public void OnDestroy()
    {
        // Only when applied is set and the player still exists are the same four amounts removed.
        if (applied && Player.Instance != null)
            Player.Instance.Debuff(physical, thermal, electrical, chemical);
    }
}
