// Stand-in for the ad service (not a real ad network): no rewarded video is available unless a test says so, and an interstitial only prints a line.
using System;
using UnityEngine;

namespace Services
{
    public static class Ads
    {
        static bool s_VideoAvailable;

        static Ads()
        {
            Engine.OnReset += () => s_VideoAvailable = false;
        }

        /// <summary>For tests only: while set, a rewarded video is served and counts as watched.</summary>
        public static void SetVideoAvailable(bool available)
        {
            s_VideoAvailable = available;
        }

        public static bool IsVideoAvailable => s_VideoAvailable;

        public static void ShowRewardVideo(Action<bool> onResult)
        {
            if (s_VideoAvailable)
            {
                Engine.Print("ad", "video");
                onResult(true);
            }
            else
            {
                Engine.Print("ad", "video unavailable");
                onResult(false);
            }
        }

        public static void ShowInterstitial()
        {
            Engine.Print("ad", "interstitial");
        }
    }
}
