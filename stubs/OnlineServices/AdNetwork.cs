// Stand-in for the online ad network: the ad plays at once and ends watched.
using System;

namespace OnlineServices
{
    public static class AdNetwork
    {
        public static void Show(bool isRewarded, Action<bool> onEnd)
        {
            UnityEngine.Debug.Log("AdNetwork: an ad played, rewarded=" + isRewarded);
            onEnd(true);
        }
    }
}
