/*
 * Serializable record of progress, statistics and settings. The constructor sizes every nested
 * array from SLManager.ZONE_COUNT and Level.LEVEL_COUNT, then marks the first zone and the first
 * level of each of the three outer sets with 1.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class Data
{
    public bool picklocksOut;
    public bool titresStatus;
    public bool appRated;
    public string stringOutfitItems;
    public long lastRevivialTime;

    public int picklocksCount;
    public int cashCount;
    public int crystalsSpent;
    public int damageRecived;
    public int trapsDefused;
    public int itemsRecived;
    public int currentTime;
    public int expiredTime;
    public int deathCount;
    public int difficulty;
    public int distanceWithoutDamage;
    public int equipedItem;
    public int time;
    public int openedChests;
    public int itemsBroken;
    public int brokenPicklocksCount;
    public int collectedPicklocks;
    public int crystalsCollected;
    public int equipedOutfitItem;
    public int brokenLampCount;
    public int distanceOverall;
    public int[] overallProgress;

    public List<int> itemsOpened;
    public List<string> stringItems;

    /// <summary>
    /// Field initializers run before the constructor body, so these four settings start true.
    /// </summary>
    public bool music = true;
    public bool sound = true;
    public bool quality = true;
    public bool guide = true;

    public int[][][] levels;
    public int[][] recordDistance;
    public int[][] zones;

    public Data()
    {
        itemsOpened = new List<int>();
        stringItems = new List<string>();
        int zoneCount = SLManager.ZONE_COUNT;
        // Index order is [set][zone], with three sets to match overallProgress; levels adds a
        // [level] index, so levels[1][0][0] is set 1, zone 0, level 0.
        zones = new int[][] { new int[zoneCount], new int[zoneCount], new int[zoneCount] };
        levels = new int[][][] { new int[zoneCount][], new int[zoneCount][], new int[zoneCount][] };
        recordDistance = new int[][] { new int[zoneCount], new int[zoneCount], new int[zoneCount] };
        overallProgress = new int[3];
        // Each levels[j][i] stays null until this loop runs, so the loop must come before the
        // writes to levels[x][0][0] below.
        for (int j = 0; j < 3; ++j)
            for (int i = 0; i < zoneCount; ++i)
                levels[j][i] = new int[Level.LEVEL_COUNT];

        zones[0][0] = 1;
        zones[1][0] = 1;
        zones[2][0] = 1;

        levels[0][0][0] = 1;
        levels[1][0][0] = 1;
        levels[2][0][0] = 1;
    }
}
