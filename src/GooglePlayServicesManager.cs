using System;
using UnityEngine;
using Services;
using Ids = GooglePlayServicesIds;

// Sign-in, achievements and the cloud save, through the sign-in service.
public static class GooglePlayServicesManager
{
    // Zone achievements in ZoneType order, and their five-star versions.
    static readonly string[] zones = { Ids.achievement_the_beginning_of_the_way, Ids.achievement_dirty_but_free, Ids.achievement_engine_oil_for_burning_heart,
        Ids.achievement_breakdown, Ids.achievement_mend_wounds_not_my_call, Ids.achievement_ruined, Ids.achievement_hot_as_hell,
        Ids.achievement_ill_never_be_a_miner, Ids.achievement_finally_the_fresh_air, Ids.achievement_freedom };
    static readonly string[] goldZones = { Ids.achievement_the_beginning_of_the_way__gold, Ids.achievement_dirty_but_free__gold, Ids.achievement_engine_oil_for_burning_heart__gold,
        Ids.achievement_breakdown__gold, Ids.achievement_mend_wounds_not_my_call__gold, Ids.achievement_ruined__gold, Ids.achievement_hot_as_hell__gold,
        Ids.achievement_ill_never_be_a_miner__gold, Ids.achievement_finally_the_fresh_air__gold, Ids.achievement_freedom__gold };
    // Achievements for a saved statistic reaching a value.
    static readonly (string id, Func<int> stat, int min)[] counters =
    {
        (Ids.achievement_a_bunch_of_picklocks, SLManager.GetCollectedPicklocksCount, 50),
        (Ids.achievement_you_can_never_have_too_many_picklocks, SLManager.GetCollectedPicklocksCount, 250),
        (Ids.achievement_picklocks_is_the_staff_of_life, SLManager.GetCollectedPicklocksCount, 1000),
        (Ids.achievement_and_why_do_we_need_the_keys, SLManager.GetOpenedChestsCount, 1),
        (Ids.achievement_there_is_no_such_thing_as_difficult_lock_for_me, SLManager.GetOpenedChestsCount, 50),
        (Ids.achievement_safecracker_master, SLManager.GetOpenedChestsCount, 200),
        (Ids.achievement_gotta_find_em_all, SLManager.GetOpenedItems, 16),
        (Ids.achievement_going_for_a_walk, SLManager.GetOverallDistance, 1000),
        (Ids.achievement_scramble, SLManager.GetOverallDistance, 5000),
        (Ids.achievement_sweat_on_my_shirt, SLManager.GetOverallDistance, 10000),
        (Ids.achievement_cardio, SLManager.GetOverallDistance, 25000),
        (Ids.achievement_run_baby_run, SLManager.GetOverallDistance, 50000),
        (Ids.achievement_nothing_can_stop_me, SLManager.GetDistanceWithoutDamage, 1000),
        (Ids.achievement_nice_buisiness, SLManager.GetSpentCrystals, 100),
        (Ids.achievement_somebody_call_a_taxi, SLManager.GetDeathCount, 50),
        (Ids.achievement_easy_as_pie, SLManager.GetOverallProgress, 1),
    };

    public static Action waitForLoadingCallback;
    public static bool IsLoaded { get; private set; } = true;
    public static bool Authenticated { get { return SignInService.IsSignedIn; } }

    // Signs in; a cloud save, when there is one, replaces the local progress and the menu reloads with it.
    public static void Authenticate(Action<bool> done)
    {
        IsLoaded = false;
        SignInService.SignIn(success =>
        {
            if (!success)
            {
                Loaded();
                if (done != null) done(false);
                return;
            }
            SignInService.ReadCloudSave((found, bytes) =>
            {
                bool reload = found && waitForLoadingCallback == null;
                if (found)
                {
                    SLManager.LoadData(bytes, true);
                    SLManager.items.Clear();
                    SLManager.outfitItems.Clear();
                    SLManager.dataLoaded = false;
                    SLManager.Instance.Load();
                }
                else
                    SaveGame();
                Loaded();
                if (done != null) done(true);
                CheckAchievements();
                if (reload) LoadScreen.Show("Menu");
            });
        });
    }

    static void Loaded()
    {
        IsLoaded = true;
        Action callback = waitForLoadingCallback;
        waitForLoadingCallback = null;
        if (callback != null) callback();
    }

    public static void SignOut()
    {
        SignInService.SignOut();
    }

    public static void SaveGame()
    {
        if (Authenticated)
            SignInService.WriteCloudSave(SLManager.SerializeData());
    }

    public static void QuitRequest()
    {
        PlayerPrefs.Save();
        if (Authenticated)
            SignInService.WriteCloudSave(SLManager.SerializeData(), ok => Application.Quit());
        else
            Application.Quit();
    }

    public static void ShowAchievements()
    {
        SignInService.ShowAchievements();
    }

    public static void CheckAchievements()
    {
        if (!Authenticated || SLManager.data == null) return;
        bool allGold = true;
        for (int z = 0; z < zones.Length; z++)
        {
            Status status = SLManager.GetZoneStatus(z);
            if (status >= Status.Star1) ZoneCompletedAchievement((ZoneType)z, status);
            allGold &= status == Status.Star5;
        }
        if (allGold) Unlock(Ids.achievement_masterpiece);
        foreach (var c in counters)
            if (c.stat() >= c.min) Unlock(c.id);
    }

    public static void LevelCompletedAchievement()
    {
        Unlock(Ids.achievement_easy_as_pie);
        if (SLManager.GetDifficulty() == Difficulty.Hard) Unlock(Ids.achievement_challenge_accepted);
        if (Inventory.equipedItem == null) Unlock(Ids.achievement_travel_light);
    }

    public static void ZoneCompletedAchievement(ZoneType zone, Status status)
    {
        Unlock(zones[(int)zone]);
        if (status == Status.Star5) Unlock(goldZones[(int)zone]);
        if (SLManager.GetDifficulty() == Difficulty.Hard) Unlock(Ids.achievement_hard_run);
    }

    public static void CasesOpenedAchievement()
    {
        CheckCounters(SLManager.GetOpenedChestsCount);
    }

    public static void AllItemsFoundAchievement()
    {
        CheckCounters(SLManager.GetOpenedItems);
    }

    static void CheckCounters(Func<int> stat)
    {
        foreach (var c in counters)
            if (c.stat == stat && c.stat() >= c.min) Unlock(c.id);
    }

    static void Unlock(string id)
    {
        if (Authenticated && !SignInService.IsUnlocked(id))
            SignInService.UnlockAchievement(id);
    }
}
