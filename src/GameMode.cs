/// <summary>
/// Game modes Normal, Endless and Generator, with implicit values 0, 1 and 2.
/// </summary>
public enum GameMode
{
    Normal,
    Endless,
    Generator
}
