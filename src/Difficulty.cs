/// <summary>
/// Three difficulty levels, Easy, Normal and Hard, with implicit values 0 to 2.
/// </summary>
public enum Difficulty
{
    Easy,
    Normal,
    Hard
}
