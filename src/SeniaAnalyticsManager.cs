using OnlineServices;

/// <summary>
/// Sends the game's events to the analytics service.
/// </summary>
public static class SeniaAnalyticsManager
{
    public static void LogAdsReward(string amount)
    {
        Analytics.LogEvent("ads_reward", "amount", amount);
    }
}
