/// <summary>
/// A pack of picklocks: the shop turns count times the bought amount into picklocks.
/// </summary>
public class Picklockability : Ability
{
    public int count;

    public override void Setup(Ability a)
    {
        base.Setup(a);
        count = ((Picklockability)a).count;
    }
}
