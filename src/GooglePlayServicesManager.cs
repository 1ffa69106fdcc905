/*
 * Connects the game's saved progress to SignInService for sign-in, cloud save and achievements.
 * Authenticate marks loading as in progress and signs in. It then lets any cloud save replace
 * SLManager's data and runs Loaded before telling its caller, so anything waiting on
 * waitForLoadingCallback hears first. Achievement methods compare saved progress with fixed tables
 * and go through Unlock, which does nothing while signed out or for an id already unlocked.
 * SaveGame, also run by QuitRequest before quitting, writes SLManager's serialized data only while
 * signed in.
 */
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
    /// <summary>
    /// Indexed by ZoneType just like zones, so the two arrays must keep the same order and length.
    /// </summary>
    static readonly string[] goldZones = { Ids.achievement_the_beginning_of_the_way__gold, Ids.achievement_dirty_but_free__gold, Ids.achievement_engine_oil_for_burning_heart__gold,
        Ids.achievement_breakdown__gold, Ids.achievement_mend_wounds_not_my_call__gold, Ids.achievement_ruined__gold, Ids.achievement_hot_as_hell__gold,
        Ids.achievement_ill_never_be_a_miner__gold, Ids.achievement_finally_the_fresh_air__gold, Ids.achievement_freedom__gold };
    // Cases opened for each cases achievement.
    static readonly string[] caseAchievements = { Ids.achievement_and_why_do_we_need_the_keys,
        Ids.achievement_there_is_no_such_thing_as_difficult_lock_for_me, Ids.achievement_safecracker_master };
    /// <summary>
    /// Paired by index with caseAchievements: 1, 50 and 200 opened cases unlock the first, second
    /// and third.
    /// </summary>
    static readonly int[] caseCounts = { 1, 50, 200 };

    public static Action waitForLoadingCallback;
    /// <summary>
    /// Starts true, so nothing waits before the first Authenticate.
    /// </summary>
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
                // Loaded runs on a failed sign-in too, so a waiting callback is not left pending.
                Loaded();
                done(false);
                return;
            }
            SignInService.ReadCloudSave((found, bytes) =>
            {
                if (found)
                {
                    SLManager.LoadData(bytes, true);
                    // Emptied after LoadData, and dataLoaded is cleared, so these lists are not
                    // kept from the replaced progress.
                    SLManager.items.Clear();
                    SLManager.outfitItems.Clear();
                    SLManager.dataLoaded = false;
                }
                Loaded();
                done(true);
                // The menu reloads only when a cloud save replaced the progress, and only after
                // the caller has been told.
                if (found) LoadScreen.Show("Menu");
            });
        });
    }

    static void Loaded()
    {
        IsLoaded = true;
        // Taken and cleared before the call, so a callback that sets a new one keeps it for the
        // next load.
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
        SaveGame();
        Application.Quit();
    }

    public static void ShowAchievements()
    {
        SignInService.ShowAchievements();
    }

    // Unlocks again what the saved progress has earned.
    public static void CheckAchievements()
    {
        if (!Authenticated) return;
        if (SLManager.GetLevelStatus(0, 0) >= Status.Star1) LevelCompletedAchievement();
        for (int z = 0; z < zones.Length; z++)
            if (SLManager.GetZoneStatus(z) >= Status.Star1) ZoneCompletedAchievement((ZoneType)z, SLManager.GetZoneStatus(z));
        CasesOpenedAchievement();
        AllItemsFoundAchievement();
    }

    public static void LevelCompletedAchievement()
    {
        Unlock(Ids.achievement_easy_as_pie);
    }

    public static void ZoneCompletedAchievement(ZoneType zone, Status status)
    {
        Unlock(zones[(int)zone]);
        // Star5 unlocks both the zone achievement and its gold one; lower ratings unlock only the
        // first.
        if (status == Status.Star5) Unlock(goldZones[(int)zone]);
    }

    public static void CasesOpenedAchievement()
    {
        for (int i = 0; i < caseAchievements.Length; i++)
            if (SLManager.GetOpenedChestsCount() >= caseCounts[i]) Unlock(caseAchievements[i]);
    }

    public static void AllItemsFoundAchievement()
    {
        if (SLManager.GetOpenedItems() >= 16) Unlock(Ids.achievement_gotta_find_em_all);
    }

    static void Unlock(string id)
    {
        if (Authenticated && !SignInService.IsUnlocked(id))
            SignInService.UnlockAchievement(id);
    }
}
