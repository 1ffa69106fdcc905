/// <summary>
/// Anything with a readable and writable integer count.
/// </summary>
public interface IConsumable
{
    int count
    {
        get;
        set;
    }
}
