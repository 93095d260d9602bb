using System;

/// <summary>
/// Decides where the red tip marks show.
/// </summary>
public class TipManager : MonoSingleton<TipManager>
{
    public enum TipLocation
    {
        BTN_SETTING
    }

    public enum TipType
    {
        red
    }

    /// <summary>
    /// True once the six-hour ad cooldown has passed.
    /// </summary>
    public bool CheckAdsRewardTime()
    {
        return DateTime.UtcNow.Ticks - SeniaPlayerData.instance.LastAdsRewardTime >= new TimeSpan(6, 0, 0).Ticks;
    }
}
