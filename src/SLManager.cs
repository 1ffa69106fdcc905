/*
 * Holds the player's save state in one static Data object and writes each change to the matching
 * PlayerPrefs key, so the in-memory copy and the key-value store stay in step. Load fills Data
 * from PlayerPrefs the first time it runs. If Data already exists, Load instead rebuilds the item
 * and outfit lists from the strings Data holds. Most getters read Data without a null check, so
 * Load or LoadData has to run first. Inventory items live in three places that must share indices:
 * the static items list, data.stringItems, and the keys ITEM_0, ITEM_1 and so on. SerializeData
 * and LoadData move the whole Data object as BinaryFormatter bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Awake and Start run per instance, but all saved state sits in static fields and is reached
/// through static methods.
/// </summary>
public class SLManager : MonoBehaviour
{
    /// <summary>
    /// These strings are PlayerPrefs key names or key prefixes. Changing a value leaves any data
    /// saved under the old string unread.
    /// </summary>
    public const string DISTANCE_WITHOUT_DAMAGE = "DISTANCE_WITHOUT_DAMAGE";
    public const string EQUIPED_OUTFIT_ITEM = "EQUIPED_OUTFIT_ITEM";
    public const string LAST_REVIVIAL_TIME = "LAST_REVIVIAL_TIME";
    public const string COLLECTED_PICKLOCKS = "COLLECTED_ITEMS";
    public const string COLLECTED_CRYSTALS = "COLLECTED_CRYSTALS";
    public const string OVERALL_DISTANCE = "OVERALL_DISTANCE";
    public const string OVERALL_PROGRESS = "OVERALL_PROGRESS";
    public const string BROKEN_PICKLOCKS = "BROKEN_PICKLOCKS";
    public const string PICKLOCKS_OUT = "PICKLOCKS_OUT";
    /// <summary>
    /// This is a prefix. The full key is the prefix, then the zone index, then
    /// LevelInfo.DifficultyName for the difficulty index.
    /// </summary>
    public const string RECORD_DISTANCE = "RECORD_DISTANCE_LEVEL_";
    public const string DAMAGE_RECIVED = "DAMAGE_RECIVED";
    public const string SPENT_CRYSTALS = "SPENT_CRYSTALS";
    public const string OPENED_CHESTS = "OPENED_CHESTS";
    public const string ITEMS_RECIVED = "ITEMS_RECIVED";
    public const string DEFUSED_TRAPS = "DEFUSED_TRAPS";
    public const string EQUIPED_ITEM = "EQUIPED_ITEM";
    public const string ITEMS_BROKEN = "ITEMS_BROKEN";
    public const string ITEMS_OPENED = "ITEMS_OPENED";
    public const string BROKEN_LAMPS = "BROKEN_LAMPS";
    public const string OUTFIT_ITEMS = "OUTFIT_ITEMS";
    public const string DEATH_COUNT = "DEATH_COUNT";
    public const string DIFFICULTY = "DIFFICULTY";
    public const string ITEM_COUNT = "ITEM_COUNT";
    public const string APP_RATED = "APP_RATED";
    public const string LANG_SHOW = "LANG_SHOW";
    public const string LANG = "LANG";
    public const string PICKLOCKS = "PICKLOCKS";
    /// <summary>
    /// Per-level keys are this prefix, "_", the zone, "_", the level, and the difficulty name.
    /// ZONE_ID builds its keys the same way, without the level.
    /// </summary>
    public const string LEVEL_ID = "LEVEL_ID";
    public const string ZONE_ID = "ZONE_ID";
    public const string QUALITY = "QUALITY";
    public const string GUIDE = "GUIDE";
    public const string SOUND = "SOUND";
    public const string MUSIC = "MUSIC";
    public const string ITEM = "ITEM";
    public const string CASH = "CASH";
    public const string CASE = "CASE";
    public const string TIME = "TIME";
    public const string TITRES_STATUS = "TITRES_STATUS";
    public const string FIRST_RUN = "FIRST_RUN";
    /// <summary>
    /// Bounds the zone loops in Load and LoadData. SetLevelStatus and SetZoneStatus store nothing
    /// for a zone id at or above this value.
    /// </summary>
    public const int ZONE_COUNT = 10;

    /// <summary>
    /// Stays null until Load or LoadData assigns it. Only the getters with an explicit null check
    /// return a default before then.
    /// </summary>
    public static Data data;
    /// <summary>
    /// Position n in this list matches data.stringItems[n] and the key ITEM_n. data.equipedItem
    /// stores a position in this list, not an item id.
    /// </summary>
    public static List<Item> items = new List<Item>();
    /// <summary>
    /// SetOutfitItem keeps the ids in this list distinct, and the list is saved as the ids joined
    /// with underscores under OUTFIT_ITEMS.
    /// </summary>
    public static List<Outfit> outfitItems = new List<Outfit>();
    /// <summary>
    /// Load sets this at its end, so later calls to Load return at once.
    /// </summary>
    public static bool dataLoaded = false;

    public bool test;
    /// <summary>
    /// When true, Load treats every zone and level that has no saved key as unlocked (1) instead of
    /// locked (0).
    /// </summary>
    public bool unlockedLevels;
    /// <summary>
    /// When true, Start skips Load.
    /// </summary>
    public bool intro;

    #region Properties

    /// <summary>
    /// Assigned in Awake, so the instance that wakes last is the one returned.
    /// </summary>
    public static SLManager Instance { get; private set; } 
    #endregion

    /// <summary>
    /// -1 means nothing is equipped. Any other value is used directly as a position in items, and
    /// DeleteItem moves it down when an earlier entry is removed.
    /// </summary>
    public static Item GetEquipedItem()
    {
        if (data.equipedItem == -1) return null;

        else return items[data.equipedItem];
    }
    public static Item GetItem(int id)
    {
        return items[id];
    }
    public static Outfit GetOutfitItem(int id)
    {
        return outfitItems[id];
    }
    public static Outfit[] GetOutfitItems()
    {
        return outfitItems.ToArray();
    }
    /// <summary>
    /// Returns true before Data exists, the same as the "true" default Load uses for QUALITY. The
    /// music, sound and guide getters below follow the same pattern.
    /// </summary>
    public static bool GetQualityStatus()
    {
        if (data == null) return true;
        else return data.quality;
    }
    public static bool GetMusicStatus()
    {
        if (data == null) return true;
        else return data.music;
    }
    public static bool GetSoundStatus()
    {
        if (data == null) return true;
        else return data.sound;
    }
    public static bool GetGuideStatus()
    {
        if (data == null) return true;
        else return data.guide;
    }
    /// <summary>
    /// Returns false before Data exists, the same as the "false" default Load uses for APP_RATED.
    /// </summary>
    public static bool GetAppRatedStatus()
    {
        if (data == null) return false;
        else return data.appRated;
    }
    public static bool GetPicklocksOutStatus()
    {
        if (data == null) return true;
        else return data.picklocksOut;
    }
    public static bool GetTitresStatus()
    {
        if (data == null) return true;
        else return data.titresStatus;
    }
    public static long GetRevivialTime()
    {
        return data.lastRevivialTime;
    }
    /// <summary>
    /// A dif of -1 means the current difficulty. The first index is the difficulty and the second
    /// is the zone id.
    /// </summary>
    public static int GetRecordDistance(int id, int dif = -1)
    {
        return data.recordDistance[dif == -1 ? data.difficulty : dif][id];
    }
    public static int GetCollectedPicklocksCount()
    {
        return data.collectedPicklocks;
    }
    public static int GetDistanceWithoutDamage()
    {
        return data.distanceWithoutDamage;
    }
    public static int GetBrokenPicklocksCount()
    {
        return data.brokenPicklocksCount;
    }
    public static int GetEquipedOutfitItemId()
    {
        return data.equipedOutfitItem;
    }
    public static int GetOpenedChestsCount()
    {
        return data.openedChests;
    }
    public static int GetCollectedCrystals()
    {
        return data.crystalsCollected;
    }
    public static int GetBrokenLampCount()
    {
        return data.brokenLampCount;
    }
    public static int GetOverallDistance()
    {
        return data.distanceOverall;
    }
    public static int GetOverallProgress()
    {
        // Returns the percentage that SetLevelStatus last computed for the current difficulty.
        return data.overallProgress[data.difficulty];
    }
    public static int GetPicklocksCount()
    {
        return data.picklocksCount;
    }
    public static int GetSpentCrystals()
    {
        return data.crystalsSpent;
    }
    public static int GetEquipedItemId()
    {
        return data.equipedItem;
    }
    public static int GetRecivedDamage()
    {
        return data.damageRecived;
    }
    public static int GetDefusedTraps()
    {
        return data.trapsDefused;
    }
    public static int GetRecivedItems()
    {
        return data.itemsRecived;
    }
    public static int GetBrokenItems()
    {
        return data.itemsBroken;
    }
    public static int GetOpenedItems()
    {
        // Counts the distinct ids in itemsOpened, which SetWearable fills. No separate counter is
        // stored.
        return data.itemsOpened.Count;
    }
    public static int GetDeathCount()
    {
        return data.deathCount;
    }
    /// <summary>
    /// A stack of cases, consumables or schemes counts as one entry, however large its count field
    /// is.
    /// </summary>
    public static int GetItemCount()
    {
        return items.Count;
    }
    /// <summary>
    /// Returns 0 before Data exists.
    /// </summary>
    public static int GetCashCount()
    {
        if (data == null) return 0;
        else return data.cashCount;
    }
    public static int GetTime()
    {
        return data.time;
    }
  


    /// <summary>
    /// Sets Instance first so other objects can find this manager, then picks the language.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        // With no saved LANG the system language is used. Otherwise only the exact string
        // "Russian" maps to Russian and any other saved value maps to English. SetLanguage saves
        // lang.ToString(), so a saved Russian setting reads back correctly.
        if (!PlayerPrefs.HasKey(LANG)) LangManager.language = Application.systemLanguage;
        else LangManager.language = PlayerPrefs.GetString(LANG).Equals("Russian") ? SystemLanguage.Russian : SystemLanguage.English;
    }

    private void Start()
    {
        // Load and CreateItem read prefab arrays from Inventory.Instance, so loading only starts
        // once that instance exists.
        if (!intro && Inventory.Instance != null) Load();


    }
    
    private void Update()
    {
        if (data == null) return;
        // The cast applies before the division, so this is whole minutes since startup. For
        // example, Time.time 125.7 becomes 125, and 125 / 60 gives 2.
        data.currentTime = (int)Time.time / 60;
        // Minute 0 never counts. Each later minute number triggers once, because expiredTime then
        // equals it. For example, going from minute 1 to minute 2 adds exactly one to data.time.
        if (data.currentTime >= 1 && data.currentTime != data.expiredTime)
        {
            data.expiredTime = data.currentTime;
            IncreaseTime();
            // Passes the new total play time, which IncreaseTime has already saved, to the stats
            // display.
            StatsManager.RefreshTimer(data.time);
        }
    }

    #region Setters/Adders

    /// <summary>
    /// There is no bound check, so a negative count lowers the total. No PlayerPrefs.Save is called
    /// here, so the write is flushed by a later Save or by Unity's own save on quit. AddCash,
    /// SetPicklocks and SetCash behave the same way.
    /// </summary>
    public static void AddPicklocks(int count)
    {
        data.picklocksCount += count;
        PlayerPrefs.SetInt(PICKLOCKS, data.picklocksCount);
    }
    public static void AddCollectedPicklocks(int count)
    {
        data.collectedPicklocks += count;
        PlayerPrefs.SetInt(COLLECTED_PICKLOCKS, data.collectedPicklocks);
        PlayerPrefs.Save();
    }
    public static void AddCash(int count)
    {
        data.cashCount += count;
        PlayerPrefs.SetInt(CASH, data.cashCount);
    }
    public static void AddSpentCrystals(int count)
    {
        data.crystalsSpent += count;
        PlayerPrefs.SetInt(SPENT_CRYSTALS, data.crystalsSpent);
        PlayerPrefs.Save();
    }
    public static void AddCollectedCrystals(int count)
    {
        data.crystalsCollected += count;
        PlayerPrefs.SetInt(COLLECTED_CRYSTALS, data.crystalsCollected);
        PlayerPrefs.Save();
    }
    public static void AddOverallDistance(int count)
    {
        data.distanceOverall += count;
        PlayerPrefs.SetInt(OVERALL_DISTANCE, data.distanceOverall);
        PlayerPrefs.Save();
    }
    public static void AddRecivedDamage(int damage)
    {
        data.damageRecived += damage;
        PlayerPrefs.SetInt(DAMAGE_RECIVED, data.damageRecived);
        PlayerPrefs.Save();
    }
    public static void AddBrokenLampCount(int count)
    {
        data.brokenLampCount += count;
        PlayerPrefs.SetInt(BROKEN_LAMPS, data.brokenLampCount);
        PlayerPrefs.Save();
    }
    public static void BreakPicklock()
    {
        // The pre-increment means the stored value is the new count. BreakItem, ChestOpen and Die
        // use the same pattern.
        PlayerPrefs.SetInt(BROKEN_PICKLOCKS, ++data.brokenPicklocksCount);
        PlayerPrefs.Save();
    }
    public static void BreakItem()
    {
        PlayerPrefs.SetInt(ITEMS_BROKEN, ++data.itemsBroken);
        PlayerPrefs.Save();
    }
    public static void ChestOpen()
    {
        PlayerPrefs.SetInt(OPENED_CHESTS, ++data.openedChests);
        PlayerPrefs.Save();

        // Reports to the achievement service after the counter is saved.
        GooglePlayServicesManager.CasesOpenedAchievement();
    }
    public static void Die()
    {
        PlayerPrefs.SetInt(DEATH_COUNT, ++data.deathCount);
        PlayerPrefs.Save();
    }
    public static void AddDefusedTrapCount(int count)
    {
        data.trapsDefused += count;
        PlayerPrefs.SetInt(DEFUSED_TRAPS, data.trapsDefused);
        PlayerPrefs.Save();
    }
    public static void SetRevivialTime(long time)
    {
        data.lastRevivialTime = time;
        // PlayerPrefs has no long setter, so the value is stored as a string and Load reads it
        // back with long.Parse, defaulting to "0".
        PlayerPrefs.SetString(LAST_REVIVIAL_TIME, time.ToString());
        PlayerPrefs.Save();
    }
    public static void SetRecordDistance(int id, int distance)
    {
        // Always overwrites the entry for the current difficulty, so the caller decides whether
        // the distance is a record.
        data.recordDistance[data.difficulty][id] = distance;
        PlayerPrefs.SetInt(RECORD_DISTANCE + id + LevelInfo.DifficultyName(data.difficulty), data.recordDistance[data.difficulty][id]);
        PlayerPrefs.Save();
    }
    public static void SetDistanceWithoutDamage(int distance)
    {
        // Keeps the largest distance seen, but writes the key even when the value has not changed.
        if (distance > data.distanceWithoutDamage) data.distanceWithoutDamage = distance;
        PlayerPrefs.SetInt(DISTANCE_WITHOUT_DAMAGE, data.distanceWithoutDamage);
        PlayerPrefs.Save();
    }
    public static void SetDifficulty(Difficulty status)
    {
        // This int is the first index into levels, zones, recordDistance and overallProgress
        // everywhere else in this class.
        data.difficulty = (int)status;
        PlayerPrefs.SetInt(DIFFICULTY, data.difficulty);
        PlayerPrefs.Save();
    }
    public static void SetGuideStatus(bool status)
    {
        data.guide = status;
        // Booleans are saved as the strings "True" or "False". Load reads them with bool.Parse,
        // which ignores case.
        PlayerPrefs.SetString(GUIDE, data.guide.ToString());
        PlayerPrefs.Save();
    }
    public static void SetMusicStatus(bool status)
    {
        data.music = status;
        PlayerPrefs.SetString(MUSIC, data.music.ToString());
        PlayerPrefs.Save();
    }
    public static void SetSoundStatus(bool status)
    {
        data.sound = status;
        PlayerPrefs.SetString(SOUND, data.sound.ToString());
        PlayerPrefs.Save();
    }
    public static void SetQualityStatus(bool status)
    {
        data.quality = status;
        PlayerPrefs.SetString(QUALITY, data.quality.ToString());
        PlayerPrefs.Save();
    }
    public static void SetTitresStatus(bool status)
    {
        data.titresStatus = status;
        PlayerPrefs.SetString(TITRES_STATUS, data.titresStatus.ToString());
        PlayerPrefs.Save();
    }
    public static void SetAppRatedStatus(bool status)
    {
        data.appRated = status;
        PlayerPrefs.SetString(APP_RATED, data.appRated.ToString());
        PlayerPrefs.Save();
    }
    public static void SetLanguage(SystemLanguage lang)
    {
        // Does not touch data, so it works before Load. LoadData with rewrite removes this key
        // through DeleteAll.
        LangManager.language = lang;
        PlayerPrefs.SetString(LANG, lang.ToString());
        PlayerPrefs.Save();
    }
    public static void SetPicklocksOutStatus(bool status)
    {
        data.picklocksOut = status;
        PlayerPrefs.SetString(PICKLOCKS_OUT, data.picklocksOut.ToString());
        PlayerPrefs.Save();
    }
    public static void SetWearable(Wearable w)
    {
        // The new wearable is appended, so its index is items.Count - 1. That index gives both its
        // ITEM_n key and its place in stringItems.
        items.Add(w);

        PlayerPrefs.SetInt(ITEM_COUNT, items.Count);

        string keyName = string.Format("{0}_{1}", ITEM, items.Count - 1);
        string itemString = string.Empty;

        // The saved fields are: type tag 0, id, four resist values, value, and a trailing 1 only
        // for crafted items. CreateItem tells a crafted item by its length of 8 fields.
        if (w.crafted)
        {
            itemString = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}", 0, w.id, w.physicalResist, w.thermalResist, w.electricalResist, w.chemicalResist, w.value, 1);
        }

        else
        {
            itemString = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}", 0, w.id, w.physicalResist, w.thermalResist, w.electricalResist, w.chemicalResist, w.value);
        }

        // Counts every wearable received, including duplicates.
        PlayerPrefs.SetInt(ITEMS_RECIVED, ++data.itemsRecived);


        // Ids below 16 are recorded once in itemsOpened. Each new id is appended to the saved
        // ITEMS_OPENED string with a "_" separator and triggers the all-items achievement check.
        if (w.Id < 16 && !data.itemsOpened.Contains(w.Id))
        {
            data.itemsOpened.Add(w.Id);
            var openedIds = string.IsNullOrEmpty(PlayerPrefs.GetString(ITEMS_OPENED)) ? w.Id.ToString() : PlayerPrefs.GetString(ITEMS_OPENED) + "_" + w.Id;
            PlayerPrefs.SetString(ITEMS_OPENED, openedIds);

            GooglePlayServicesManager.AllItemsFoundAchievement();
        }

        // Appended in the same position as the new items entry, which keeps the two lists aligned.
        data.stringItems.Add(itemString);

        PlayerPrefs.SetString(keyName, itemString);
    }
    public static void SetOutfitItem(Outfit item)
    {
        // A duplicate id returns here without saving anything.
        if (!outfitItems.Any(i => i.id == item.id)) outfitItems.Add(item);
        else return;

        string keyName = OUTFIT_ITEMS;
        var s = string.Empty;

        // Rebuilds the whole id string from the list. For example, ids 2, 5 and 7 give "2_5_7",
        // the form Load splits on '_'.
        for (int i = 0; i < outfitItems.Count; i++)
        {
            if (i > 0) s += "_" + outfitItems[i].id;
            else s += outfitItems[i].id;
        }

        data.stringOutfitItems = s;

        PlayerPrefs.SetString(keyName, s);
        PlayerPrefs.Save();
    }
    public static void SetCase(int id, int count = 1)
    {
        string keyName = string.Empty;
        // The prefab case is used only when no stored case has this id. Otherwise c is replaced by
        // the stored entry below.
        Case c = Inventory.Instance.casePrefabs[id]._case;

        // Matching on both type and id keeps a case from merging with a consumable or scheme that
        // has the same id.
        var itemIndex = items.FindIndex(item => item is Case && item.id == id);

        if (itemIndex == -1)
        {
            // A new stack goes at the end, so its key suffix is the current count before the Add.
            keyName = string.Format("{0}_{1}", ITEM, items.Count);
            items.Add(c);
            c.count = count;
        }

        else
        {
            keyName = string.Format("{0}_{1}", ITEM, itemIndex);
            c = items[itemIndex] as Case;
            c.count += (count);
        }

        // Saved as "1_id_count". For example, case 2 holding 3 and receiving 1 more becomes
        // "1_2_4".
        string item = string.Format("{0}_{1}_{2}", 1, id, c.count);

        // A new stack appends its string. An existing stack replaces its string in place, so
        // indices stay aligned with items.
        if (itemIndex == -1)
        {
            data.stringItems.Add(item);
        }

        else data.stringItems[itemIndex] = item;


        PlayerPrefs.SetInt(ITEM_COUNT, items.Count);
        PlayerPrefs.SetString(keyName, item);
    }
    /// <summary>
    /// Works like the id-based overload, but the added count comes from the passed case. When the
    /// case is new, the object itself is stored.
    /// </summary>
    public static void SetCase(Case _case)
    {
        string keyName = string.Empty;

        // An existing stack absorbs the passed count. The passed object is then not stored.
        var itemIndex = items.FindIndex(item => item is Case && item.id == _case.id);
        var itemCount = 0;

        if (itemIndex == -1)
        {
            keyName = string.Format("{0}_{1}", ITEM, items.Count);
            items.Add(_case);
            itemCount = _case.count;
        }

        else
        {
            keyName = string.Format("{0}_{1}", ITEM, itemIndex);
            var storedCase = items[itemIndex] as Case;
            itemCount = (storedCase.count += _case.count);
        }

        string item = string.Format("{0}_{1}_{2}", 1, _case.id, itemCount);

        if (itemIndex == -1)
        {
            data.stringItems.Add(item);
        }

        else data.stringItems[itemIndex] = item;


        PlayerPrefs.SetInt(ITEM_COUNT, items.Count);
        PlayerPrefs.SetString(keyName, item);
    }
    /// <summary>
    /// Merges into an existing consumable stack with the same id or appends a new one, saving
    /// "2_id_count" under the matching ITEM_n key.
    /// </summary>
    public static void SetConsumable(Consumable consumable)
    {
        string keyName = string.Empty;

        var itemIndex = items.FindIndex(item => item is Consumable && item.id == consumable.id);
        var itemCount = 0;

        if (itemIndex == -1)
        {
            keyName = string.Format("{0}_{1}", ITEM, items.Count);
            items.Add(consumable);
            itemCount = consumable.count;
        }

        else
        {
            keyName = string.Format("{0}_{1}", ITEM, itemIndex);
            var storedConsumable = items[itemIndex] as Consumable;
            itemCount = (storedConsumable.count += consumable.count);
        }

        string item = string.Format("{0}_{1}_{2}", 2, consumable.id, itemCount);

        if (itemIndex == -1)
        {
            data.stringItems.Add(item);
        }

        else data.stringItems[itemIndex] = item;


        PlayerPrefs.SetInt(ITEM_COUNT, items.Count);
        PlayerPrefs.SetString(keyName, item);
    }
    /// <summary>
    /// Works like SetConsumable but for schemes, with type tag 3.
    /// </summary>
    public static void SetScheme(Scheme scheme)
    {
        string keyName = string.Empty;

        var itemIndex = items.FindIndex(item => item is Scheme && item.id == scheme.id);
        var itemCount = 0;

        if (itemIndex == -1)
        {
            keyName = string.Format("{0}_{1}", ITEM, items.Count);
            items.Add(scheme);
            itemCount = scheme.count;
        }

        else
        {
            keyName = string.Format("{0}_{1}", ITEM, itemIndex);
            var storedScheme = items[itemIndex] as Scheme;
            itemCount = (storedScheme.count += scheme.count);
        }

        string item = string.Format("{0}_{1}_{2}", 3, scheme.id, itemCount);

        if (itemIndex == -1)
        {
            data.stringItems.Add(item);
        }

        else data.stringItems[itemIndex] = item;


        PlayerPrefs.SetInt(ITEM_COUNT, items.Count);
        PlayerPrefs.SetString(keyName, item);
    }
    public static void DeleteItem(Item item)
    {
        // Stackable items that still have a count are kept in the list, and only their saved
        // string is refreshed from the count on the object. Any decrement must therefore happen
        // before this call. Every other item is removed from the list.
        if (item is IConsumable && (item as IConsumable).count > 0)
        {
            var id = item.id;
            var count = (item as IConsumable).count;

            string itemString = string.Empty;

            // The type tag comes from the runtime type name and matches the tags CreateItem reads.
            switch (item.GetType().Name)
            {
                case "Case": itemString = string.Format("{0}_{1}_{2}", 1, id, count); break;
                case "Consumable": itemString = string.Format("{0}_{1}_{2}", 2, id, count); break;
                case "Scheme": itemString = string.Format("{0}_{1}_{2}", 3, id, count); break;
            }

            var index = items.IndexOf(item);
            data.stringItems[index] = itemString;
            PlayerPrefs.SetString(string.Format("{0}_{1}", ITEM, index), itemString);
        }

        else
        {
            // Removal must shift every later ITEM_n key down by one so the keys stay contiguous
            // from ITEM_0 to ITEM_{count-1}.
            var itemIndex = items.IndexOf(item);
            PlayerPrefs.DeleteKey(string.Format("{0}_{1}", ITEM, itemIndex));

            // Example with four items and index 1 removed: ITEM_2 moves to ITEM_1, ITEM_3 moves to
            // ITEM_2, and ITEM_3 is deleted inside the loop.
            for (int i = itemIndex + 1; i < items.Count; i++)
            {
                var shiftedItemString = PlayerPrefs.GetString(string.Format("{0}_{1}", ITEM, i));

                PlayerPrefs.DeleteKey(string.Format("{0}_{1}", ITEM, i));

                PlayerPrefs.SetString(string.Format("{0}_{1}", ITEM, i - 1), shiftedItemString);
            }

            items.Remove(item);
            data.stringItems.RemoveAt(itemIndex);
            // Only an equipped index above the removed slot slides down by one, so it keeps
            // pointing at the same wearable.
            if (data.equipedItem > itemIndex)
                PlayerPrefs.SetInt(EQUIPED_ITEM, --data.equipedItem);

            // No PlayerPrefs.Save is called, so these writes wait for a later Save.
            PlayerPrefs.SetInt(ITEM_COUNT, items.Count);
        }

    }
    public static void SetEquipedItem(Item item)
    {
        // Null or any non-wearable clears the equipped slot to -1. Otherwise the list position is
        // stored, which is also -1 if the item is not in items.
        if (item == null || !(item is Wearable)) data.equipedItem = -1;
        else data.equipedItem = items.IndexOf(item);

        PlayerPrefs.SetInt(EQUIPED_ITEM, data.equipedItem);
    }
    public static void SetEquipedOutfitItem(int id)
    {
        data.equipedOutfitItem = id;
        PlayerPrefs.SetInt(EQUIPED_OUTFIT_ITEM, data.equipedOutfitItem);
        PlayerPrefs.Save();
    }
    public static void SetPicklocks(int count)
    {
        data.picklocksCount = count;
        PlayerPrefs.SetInt(PICKLOCKS, data.picklocksCount);
    }
    public static void SetCash(int count)
    {
        data.cashCount = count;
        PlayerPrefs.SetInt(CASH, data.cashCount);
    }
    public static void SetLevelStatus(int zoneId, int levelId, Status status)
    {
        // Status maps to 0 for locked, 1 for unlocked, and 2 to 6 for one to five stars.
        // GetLevelStatus reverses this mapping.
        int statusInInt = 0;
        var progress = 0f;

        switch (status)
        {
            case Status.Locked: statusInInt = 0; break;
            case Status.Unlocked: statusInInt = 1; break;
            case Status.Star1: statusInInt = 2; break;
            case Status.Star2: statusInInt = 3; break;
            case Status.Star3: statusInInt = 4; break;
            case Status.Star4: statusInInt = 5; break;
            case Status.Star5: statusInInt = 6; break;
        }

        // A zone id outside the range changes nothing, not even the progress value.
        if (zoneId < ZONE_COUNT)
        {
            data.levels[data.difficulty][zoneId][levelId] = statusInInt;

            // Scans 10 zones of 9 levels each for the current difficulty. One star adds 1/3, two
            // stars add 2/3, and three or more stars add a full level.
            for (int i = 0; i < ZONE_COUNT; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    switch (data.levels[data.difficulty][i][j])
                    {
                        case 2: progress += 1f / 3f; break;
                        case 3: progress += 2f / 3f; break;
                        case 4: progress += 1; break;
                        case 5: progress += 1; break;
                        case 6: progress += 1; break;
                    }
                }
            }

            // The 90 is the 10 × 9 levels scanned above. For example, 30 levels with three stars
            // plus 3 with one star sum to 31, and 31/90 × 100 rounds to 34.
            data.overallProgress[data.difficulty] = Mathf.RoundToInt((progress / 90) * 100);

            PlayerPrefs.SetInt(LEVEL_ID + "_" + zoneId + "_" + levelId + LevelInfo.DifficultyName(data.difficulty), statusInInt);
            PlayerPrefs.SetInt(OVERALL_PROGRESS + LevelInfo.DifficultyName(data.difficulty), data.overallProgress[data.difficulty]);
        }
    }
    public static void SetZoneStatus(int zoneId, Status status)
    {
        // Statuses other than Locked, Unlocked and Completed fall through with 0, so they are
        // stored as locked.
        int statusInInt = 0;
        int stars = 0;

        switch (status)
        {
            case Status.Locked: statusInInt = 0; break;
            case Status.Unlocked: statusInInt = 1; break;
            case Status.Completed:

                for (int level = 0; level < 9; level++)
                {
                    // Sums the Status enum's integer values for the zone's nine levels, so the
                    // thresholds below depend on those values.
                    var levelState = GetLevelStatus(zoneId, level);
                    stars += ((int)levelState);

                }

                if (stars == 45) statusInInt = 6;
                else if (stars >= 36) statusInInt = 5;
                else if (stars >= 27) statusInInt = 4;
                else if (stars >= 18) statusInInt = 3;
                else statusInInt = 2;

                break;
        }

        if (zoneId < ZONE_COUNT)
        {
            // The result goes to the current difficulty only. No PlayerPrefs.Save follows.
            data.zones[data.difficulty][zoneId] = statusInInt;
            PlayerPrefs.SetInt(ZONE_ID + "_" + zoneId + LevelInfo.DifficultyName(data.difficulty), data.zones[data.difficulty][zoneId]);
        }
    }

    #endregion

    #region Getters

    public static Difficulty GetDifficulty()
    {
        // Difficulty 2 is returned before Data exists.
        return (Difficulty)(data != null ? data.difficulty : 2);
    }
    public static Status GetLevelStatus(int zoneId, int levelId, int dif = -1)
    {
        Status status = Status.Locked;

        // A dif of -1 means the current difficulty. A stored 0, or any value outside 1 to 6, comes
        // back as Locked.
        switch (data.levels[dif == -1 ? data.difficulty : dif][zoneId][levelId])
        {
            case 1: status = Status.Unlocked; break;
            case 2: status = Status.Star1; break;
            case 3: status = Status.Star2; break;
            case 4: status = Status.Star3; break;
            case 5: status = Status.Star4; break;
            case 6: status = Status.Star5; break;
        }

        return status;
    }
    public static Status GetZoneStatus(int zoneId, int dif = -1)
    {
        Status status = Status.Locked;

        // Uses the same 0 to 6 mapping that SetZoneStatus stores.
        switch (data.zones[dif == -1 ? data.difficulty : dif][zoneId])
        {
            case 1: status = Status.Unlocked; break;
            case 2: status = Status.Star1; break;
            case 3: status = Status.Star2; break;
            case 4: status = Status.Star3; break;
            case 5: status = Status.Star4; break;
            case 6: status = Status.Star5; break;
        }

        return status;
    }
    #endregion

    public static void IncreaseTime()
    {
        // Increments the play-minute total and saves it at once.
        data.time++;
        PlayerPrefs.SetInt(TIME, data.time);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        // Guards against running twice, which would append every item and outfit again.
        if (dataLoaded) return;

        // With no Data, everything is read from PlayerPrefs. With Data already set, for example by
        // LoadData, only the item and outfit lists are rebuilt from its strings.
        if (data == null)
        {
            data = new Data();

            #region GameData

            // Difficulty 1 is the default when no difficulty has been saved.
            data.difficulty = PlayerPrefs.GetInt(DIFFICULTY, 1);

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < ZONE_COUNT; j++)
                {
                    data.recordDistance[i][j] = PlayerPrefs.GetInt(RECORD_DISTANCE + j + LevelInfo.DifficultyName(i), 0);

                    // Zone 0, and level 0 of zone 0, default to 1 on every difficulty. All other
                    // entries default according to unlockedLevels.
                    if (j == 0) data.zones[i][j] = PlayerPrefs.GetInt(ZONE_ID + "_" + j + LevelInfo.DifficultyName(i), 1);
                    else data.zones[i][j] = PlayerPrefs.GetInt(ZONE_ID + "_" + j + LevelInfo.DifficultyName(i), unlockedLevels ? 1 : 0);

                    for (int k = 0; k < Level.LEVEL_COUNT; k++)
                    {
                        if (j == 0 && k == 0)
                        {
                            data.levels[i][j][k] = PlayerPrefs.GetInt(LEVEL_ID + "_" + j + "_" + k + LevelInfo.DifficultyName(i), 1);
                        }

                        else
                        {
                            data.levels[i][j][k] = PlayerPrefs.GetInt(LEVEL_ID + "_" + j + "_" + k + LevelInfo.DifficultyName(i), unlockedLevels ? 1 : 0);
                        }
                    }
                }
            }

            // Writes a default of 5 picklocks before the value is read further down, so a first
            // run starts with 5.
            if (!PlayerPrefs.HasKey(PICKLOCKS)) PlayerPrefs.SetInt(PICKLOCKS, 5);

            data.distanceWithoutDamage = PlayerPrefs.GetInt(DISTANCE_WITHOUT_DAMAGE, 0);
            data.brokenPicklocksCount = PlayerPrefs.GetInt(BROKEN_PICKLOCKS);
            data.collectedPicklocks = PlayerPrefs.GetInt(COLLECTED_PICKLOCKS, 0);
            data.equipedOutfitItem = PlayerPrefs.GetInt(EQUIPED_OUTFIT_ITEM, -1);
            data.crystalsCollected = PlayerPrefs.GetInt(COLLECTED_CRYSTALS, 0);
            data.distanceOverall = PlayerPrefs.GetInt(OVERALL_DISTANCE, 0);
            // The index order is easy, normal, then the bare key for index 2. LoadData writes the
            // keys back in the same order.
            data.overallProgress = new int[3] { PlayerPrefs.GetInt(OVERALL_PROGRESS + "_Easy", 0), PlayerPrefs.GetInt(OVERALL_PROGRESS + "_Normal", 0), PlayerPrefs.GetInt(OVERALL_PROGRESS, 0) };
            data.brokenLampCount = PlayerPrefs.GetInt(BROKEN_LAMPS, 0);
            data.picklocksCount = PlayerPrefs.GetInt(PICKLOCKS);
            data.crystalsSpent = PlayerPrefs.GetInt(SPENT_CRYSTALS, 0);
            data.damageRecived = PlayerPrefs.GetInt(DAMAGE_RECIVED, 0);
            data.trapsDefused = PlayerPrefs.GetInt(DEFUSED_TRAPS, 0);
            data.openedChests = PlayerPrefs.GetInt(OPENED_CHESTS, 0);
            data.itemsRecived = PlayerPrefs.GetInt(ITEMS_RECIVED, 0);
            data.equipedItem = PlayerPrefs.GetInt(EQUIPED_ITEM, -1);
            data.itemsBroken = PlayerPrefs.GetInt(ITEMS_BROKEN, 0);
            data.deathCount = PlayerPrefs.GetInt(DEATH_COUNT, 0);
            data.cashCount = PlayerPrefs.GetInt(CASH, 0);
            data.time = PlayerPrefs.GetInt(TIME, 0);
            data.lastRevivialTime = long.Parse(PlayerPrefs.GetString(LAST_REVIVIAL_TIME, "0"));

            // Without a saved difficulty, any progress stored under the bare key switches the
            // player to difficulty 2.
            if (!PlayerPrefs.HasKey(DIFFICULTY) && data.overallProgress[2] > 0) data.difficulty = 2;

            data.quality = bool.Parse(PlayerPrefs.GetString(QUALITY, "true"));
            data.music = bool.Parse(PlayerPrefs.GetString(MUSIC, "true"));
            data.sound = bool.Parse(PlayerPrefs.GetString(SOUND, "true"));
            data.guide = bool.Parse(PlayerPrefs.GetString(GUIDE, "true"));
            data.appRated = bool.Parse(PlayerPrefs.GetString(APP_RATED, "false"));
            data.picklocksOut = bool.Parse(PlayerPrefs.GetString(PICKLOCKS_OUT, "true"));
            data.titresStatus = bool.Parse(PlayerPrefs.GetString(TITRES_STATUS, "false"));

            // RemoveEmptyEntries makes a missing key, read as an empty string, produce no ids
            // instead of failing int.Parse.
            var itemsOpened = PlayerPrefs.GetString(ITEMS_OPENED).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

            for(int i = 0; i < itemsOpened.Length; i++)
                data.itemsOpened.Add(int.Parse(itemsOpened[i]));

            #endregion

            // Clears the list so the loop below puts each entry at the position of its ITEM_i key.
            items.Clear();

            var itemCount = PlayerPrefs.GetInt(ITEM_COUNT);
            for (int i = 0; i < itemCount; i++)
            {
                var str = PlayerPrefs.GetString(string.Format("{0}_{1}", ITEM, i));
                // The split keeps the type tag at index 0, which CreateItem uses to choose how to
                // read the remaining fields.
                var itemValues = str.Split(new char[] { '_' });

                data.stringItems.Add(str);
                CreateItem(itemValues);

            }

            // An equipped index that points at a non-wearable is cleared through SetEquipedItem,
            // which also saves the -1.
            if (data.equipedItem != -1 && !(items[data.equipedItem] is Wearable))
            {
                SetEquipedItem(null);
            }

            var itemsString = PlayerPrefs.GetString(OUTFIT_ITEMS).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            data.stringOutfitItems = string.Empty;
            
            for (int i = 0; i < itemsString.Length; i++)
            {
                var itemId = int.Parse(itemsString[i]);
                // Each saved id is looked up in the outfit prefabs and a new Outfit is built from
                // the matching entry.
                Outfit outfit = new Outfit(OutfitControl.Instance.outfitPrefabs.Find(o => o.item.id == itemId).outfit);

                outfitItems.Add(outfit);

                // Rebuilds the joined id string in the same "a_b_c" form that SetOutfitItem
                // writes.
                if (i == 0) data.stringOutfitItems += itemId;
                else data.stringOutfitItems += "_" + itemId;
            }

            // Runs once per store, because FIRST_RUN is written first. LoadData also sets
            // FIRST_RUN, so restored saves skip this block.
            if (!PlayerPrefs.HasKey(FIRST_RUN))
            {
                PlayerPrefs.SetInt(FIRST_RUN, 1);

                // A first run grants 100 cash and 3 of each starter consumable. SetConsumable adds
                // each one to items, stringItems and its ITEM_n key.
                AddCash(100);

                Consumable[] starterConsumables = new Consumable[]
                {
                    new Consumable(Inventory.Instance.consumablePrefabs[0].consumable),
                    new Consumable(Inventory.Instance.consumablePrefabs[3].consumable),
                    new Consumable(Inventory.Instance.consumablePrefabs[6].consumable),
                    new Consumable(Inventory.Instance.consumablePrefabs[9].consumable),
                    new Consumable(Inventory.Instance.consumablePrefabs[15].consumable),
                    new Consumable(Inventory.Instance.consumablePrefabs[12].consumable),
                    new Consumable(Inventory.Instance.consumablePrefabs[18].consumable),
                    new Consumable(Inventory.Instance.consumablePrefabs[19].consumable)
                };

                for(int i = 0; i < starterConsumables.Length; i++)
                {
                    starterConsumables[i].count = 3;
                    SetConsumable(starterConsumables[i]);
                }
            }

        }

        else
        {
            // Rebuilds items from the strings in data without reading PlayerPrefs, so the list
            // order follows stringItems.
            for (int i = 0; i < data.stringItems.Count; i++)
            {
                var itemValues = data.stringItems[i].Split(new char[] { '_' });

                CreateItem(itemValues);
            }

            var itemsString = data.stringOutfitItems.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < itemsString.Length; i++)
            {
                var itemId = int.Parse(itemsString[i]);
                Outfit outfit = new Outfit(OutfitControl.Instance.outfitPrefabs.Find(o => o.item.id == itemId).outfit);

                outfitItems.Add(outfit);
            }

        }

        dataLoaded = true;

        Debug.Log("Data is loaded");
    }
    /// <summary>
    /// Returns bytes for an empty Data when nothing is loaded, so callers always get a valid
    /// payload.
    /// </summary>
    public static byte[] SerializeData()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        byte[] bytes = null;

        using (MemoryStream stream = new MemoryStream())
        {
            formatter.Serialize(stream, data != null ? data : new Data());
            bytes = stream.ToArray();
        }

        Debug.Log("Serialize");
        return bytes;
    }
    /// <summary>
    /// The local variable shadows the static field, so this only decodes and returns the bytes and
    /// leaves the current state unchanged.
    /// </summary>
    public static Data DeserializeData(byte[] bytes)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        Data data = null;


        using (MemoryStream stream = new MemoryStream(bytes))
        {
            data = (Data)formatter.Deserialize(stream);
        }

        return data;
    }
    /// <summary>
    /// Replaces the static data. The items and outfit lists are not rebuilt here. With rewrite
    /// false nothing is written, and a later Load with dataLoaded still false rebuilds the lists
    /// from the new strings.
    /// </summary>
    public static void LoadData(byte[] bytes, bool rewrite = false)
    {

        BinaryFormatter formatter = new BinaryFormatter();

        using (Stream stream = new MemoryStream(bytes))
        {
            data = (Data)formatter.Deserialize(stream);
        }

        if (!rewrite) return;

        // DeleteAll also removes keys that are not written back below, such as LANG.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt(DIFFICULTY, data.difficulty);

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < ZONE_COUNT; j++)
            {
                PlayerPrefs.SetInt(RECORD_DISTANCE + j + LevelInfo.DifficultyName(i), data.recordDistance[i][j]);
                PlayerPrefs.SetInt(ZONE_ID + "_" + j + LevelInfo.DifficultyName(i), data.zones[i][j]);

                for (int k = 0; k < Level.LEVEL_COUNT; k++)
                {
                    PlayerPrefs.SetInt(LEVEL_ID + "_" + j + "_" + k + LevelInfo.DifficultyName(i), data.levels[i][j][k]);
                }
            }
        }

        // Writes each item string to ITEM_i in order, so the keys match the positions in
        // stringItems.
        for (int i = 0; i < data.stringItems.Count; i++)
        {
            PlayerPrefs.SetString(string.Format("{0}_{1}", ITEM, i), data.stringItems[i]);
        }

        PlayerPrefs.SetInt(ITEM_COUNT, data.stringItems.Count);
        // Marks the store as past its first run so Load does not grant the starter pack on top of
        // restored items.
        PlayerPrefs.SetInt(FIRST_RUN, 1);
        PlayerPrefs.SetInt(DISTANCE_WITHOUT_DAMAGE, data.distanceWithoutDamage);
        PlayerPrefs.SetInt(BROKEN_PICKLOCKS, data.brokenPicklocksCount);
        PlayerPrefs.SetInt(COLLECTED_PICKLOCKS, data.collectedPicklocks);
        PlayerPrefs.SetInt(EQUIPED_OUTFIT_ITEM, data.equipedOutfitItem);
        PlayerPrefs.SetInt(COLLECTED_CRYSTALS, data.crystalsCollected);
        PlayerPrefs.SetInt(OVERALL_DISTANCE, data.distanceOverall);
        PlayerPrefs.SetInt(OVERALL_PROGRESS + "_Easy", data.overallProgress[0]);
        PlayerPrefs.SetInt(OVERALL_PROGRESS + "_Normal", data.overallProgress[1]);
        PlayerPrefs.SetInt(OVERALL_PROGRESS, data.overallProgress[2]);
        PlayerPrefs.SetInt(BROKEN_LAMPS, data.brokenLampCount);
        PlayerPrefs.SetInt(PICKLOCKS, data.picklocksCount);
        PlayerPrefs.SetInt(SPENT_CRYSTALS, data.crystalsSpent);
        PlayerPrefs.SetInt(DAMAGE_RECIVED, data.damageRecived);
        PlayerPrefs.SetInt(DEFUSED_TRAPS, data.trapsDefused);
        PlayerPrefs.SetInt(OPENED_CHESTS, data.openedChests);
        PlayerPrefs.SetInt(ITEMS_RECIVED, data.itemsRecived);
        PlayerPrefs.SetInt(EQUIPED_ITEM, data.equipedItem);
        PlayerPrefs.SetInt(ITEMS_BROKEN, data.itemsBroken);
        PlayerPrefs.SetInt(DEATH_COUNT, data.deathCount);
        PlayerPrefs.SetInt(CASH, data.cashCount);
        PlayerPrefs.SetInt(TIME, data.time);
        PlayerPrefs.SetString(LAST_REVIVIAL_TIME, data.lastRevivialTime.ToString());
        PlayerPrefs.SetString(QUALITY, data.quality.ToString());
        PlayerPrefs.SetString(MUSIC, data.music.ToString());
        PlayerPrefs.SetString(SOUND, data.sound.ToString());
        PlayerPrefs.SetString(GUIDE, data.guide.ToString());
        PlayerPrefs.SetString(APP_RATED, data.appRated.ToString());
        PlayerPrefs.SetString(PICKLOCKS_OUT, data.picklocksOut.ToString());
        PlayerPrefs.SetString(TITRES_STATUS, data.titresStatus.ToString());

        var openedIds = string.Empty;
        // Joins the opened ids as "a_b_c", the form Load splits on '_'.
        for (int i = 0; i < data.itemsOpened.Count; i++)
        {
            if (i == 0) openedIds += data.itemsOpened[i];
            else openedIds += "_" + data.itemsOpened[i];
        }

        PlayerPrefs.SetString(ITEMS_OPENED, openedIds);
        PlayerPrefs.SetString(OUTFIT_ITEMS, data.stringOutfitItems);

        PlayerPrefs.Save();

    }
    private static void CreateItem(string[] itemValues)
    {
        // Index 1 holds the id for every type tag.
        int id = int.Parse(itemValues[1]);

        switch (itemValues[0])
        {
            case "0":

                Wearable wState;

                // Ids below 16 come from the regular prefabs, or the craft prefabs when the string
                // has 8 fields. Higher ids index premiumItemPrefabs at id - 16, so id 18 reads
                // premium entry 2.
                if (id < 16)
                {
                    if (itemValues.Length == 8)
                    {
                        wState = new Wearable(Inventory.Instance.craftItemPrefabs[id].wearable, false);
                        wState.crafted = true;
                    }

                    else
                    {
                        wState = new Wearable(Inventory.Instance.itemPrefabs[id].wearable, false);
                    }
                }

                else
                {
                    wState = new Wearable(Inventory.Instance.premiumItemPrefabs[id - 16].wearable, false);
                }

                // The saved stats overwrite the prefab's values, so each stored wearable keeps its
                // own resists and value.
                wState.physicalResist = float.Parse(itemValues[2]);
                wState.thermalResist = float.Parse(itemValues[3]);
                wState.electricalResist = float.Parse(itemValues[4]);
                wState.chemicalResist = float.Parse(itemValues[5]);
                wState.value = int.Parse(itemValues[6]);

                items.Add(wState);

                break;
            case "1":

                // Cases are taken from casePrefabs[id]._case, and their count is then set from the
                // saved string.
                Case cState = Inventory.Instance.casePrefabs[id]._case;
                cState.count = int.Parse(itemValues[2]);
                items.Add(cState);

                break;
            case "2":

                // Consumables and schemes are built from their prefab and given the saved count.
                // An unrecognised tag adds nothing to items.
                Consumable consumableState = new Consumable(Inventory.Instance.consumablePrefabs[id].consumable);
                consumableState.count = int.Parse(itemValues[2]);
                items.Add(consumableState);

                break;
            case "3":

                Scheme schemeState = new Scheme(Inventory.Instance.schemePrefabs[id].scheme);
                schemeState.count = int.Parse(itemValues[2]);
                items.Add(schemeState);

                break;
        }
    }
}
