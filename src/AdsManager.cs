using System;
using OnlineServices;

/// <summary>
/// Shows ads from the ad network.
/// </summary>
public class AdsManager : MonoSingleton<AdsManager>
{
    /// <summary>
    /// An ad that ends watched starts the six-hour ad cooldown, saved, before onFinish is called.
    /// </summary>
    public void ShowAd(Action<bool> onFinish, bool isRewarded)
    {
        AdNetwork.Show(isRewarded, (isWatched) =>
        {
            if (isWatched)
            {
                SeniaPlayerData.instance.LastAdsRewardTime = DateTime.UtcNow.Ticks;
                SeniaPlayerData.SaveToPlayerPrefs(false);
            }
            onFinish(isWatched);
        });
    }
}
