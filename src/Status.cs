/// <summary>
/// Progress states: Locked is -1, Unlocked 0, Star1 to Star5 equal their number, and Completed is
/// 10.
/// </summary>
public enum Status
{
    Locked = -1,
    Unlocked = 0,
    Star1 = 1,
    Star2 = 2,
    Star3 = 3,
    Star4 = 4,
    Star5 = 5,
    Completed = 10
}
