using Services;

// The rewarded video: loads one for the menu's button and pays the reward once it has been watched.
public static class AdManager
{
    public static void LoadRewardedAd()
    {
        RewardedVideoService.Load(MenuUIManager.OnRewardedVideoLoaded);
    }

    public static void ShowRewardedAd()
    {
        RewardedVideoService.Show(MenuUIManager.OnRewardedVideoCompleted);
    }
}
