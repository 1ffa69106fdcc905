/// <summary>
/// Exposes its serialized Cash as the item that Case.Open randomizes.
/// </summary>
public class CashPrefab : ItemPrefab
{
    public Cash cash;

    public override Item item
    {
        get { return cash; }
    }
}
