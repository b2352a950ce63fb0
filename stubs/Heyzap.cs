// Stand-in for the Heyzap ad SDK (an ad service): one rewarded ad at a time, shown as a log line.
using UnityEngine;

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        static bool loaded;

        public static void Fetch()
        {
            loaded = true;
            Debug.Log("Heyzap: incentivized ad fetched");
        }

        /// <summary>True while a fetched ad has not been shown.</summary>
        public static bool IsAvailable() => loaded;

        public static void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Heyzap: incentivized ad shown");
        }
    }
}
