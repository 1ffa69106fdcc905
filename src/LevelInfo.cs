/*
 * Static fields carry the chosen mode, zone, level and tuning across scene loads.
 */
using UnityEngine;

public static class LevelInfo
{
    public static GameMode gameMode;
    public static ZoneType zone;
    public static int level;
    public static int subLevel;
    public static float speed;
    public static float damageMultiplier;

    public static string DifficultyName(int dif)
    {
        // Index 2 gets no suffix; any other index gets '_' plus its Difficulty name.
        return dif == 2 ? string.Empty : '_' + ((Difficulty)dif).ToString();
    }
}
