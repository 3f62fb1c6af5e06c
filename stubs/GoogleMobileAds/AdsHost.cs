// Host side of the Google Mobile Ads stand-in (no counterpart in the real SDK): a plain stand-in
// written for this project. It counts what was shown and lets the example and the tests make loads
// fail, set the reward, or have the player close a rewarded video early.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class AdsHost
    {
        /// <summary>While true every LoadAd fails (OnAdFailedToLoad with FailMessage) and nothing is loaded.</summary>
        public static bool FailLoads { get; set; }

        public static string FailMessage { get; set; } = "No fill";

        /// <summary>The reward a finished rewarded video grants.</summary>
        public static string RewardType { get; set; } = "coins";

        public static double RewardAmount { get; set; } = 1;

        /// <summary>Interstitials shown.</summary>
        public static int InterstitialsShown { get; internal set; }

        /// <summary>Rewarded videos shown (rewarded or closed early).</summary>
        public static int RewardedVideosShown { get; internal set; }

        /// <summary>Rewards granted (OnAdRewarded raised).</summary>
        public static int RewardsGiven { get; internal set; }

        /// <summary>Banners loaded.</summary>
        public static int BannerLoads { get; internal set; }

        /// <summary>Every full-screen ad shown, in order: ("interstitial" or "rewarded", ad unit id).</summary>
        public static List<(string Kind, string AdUnitId)> Shown { get; } = new List<(string Kind, string AdUnitId)>();

        /// <summary>Banner views made and not destroyed.</summary>
        public static List<BannerView> Banners { get; } = new List<BannerView>();

        /// <summary>How many banners are on screen now.</summary>
        public static int BannersVisible
        {
            get
            {
                int count = 0;
                foreach (BannerView banner in Banners)
                    if (banner.IsVisible)
                        count++;
                return count;
            }
        }

        static bool closeNextVideoEarly;

        /// <summary>The player closes the next rewarded video before its end: no OnAdRewarded.</summary>
        public static void CloseNextVideoEarly()
        {
            closeNextVideoEarly = true;
        }

        /// <summary>
        /// Back to the start: counters and lists cleared, loads succeed, reward "coins" x1, and a fresh
        /// RewardBasedVideoAd.Instance (no handlers, nothing loaded).
        /// </summary>
        public static void Reset()
        {
            FailLoads = false;
            FailMessage = "No fill";
            RewardType = "coins";
            RewardAmount = 1;
            InterstitialsShown = 0;
            RewardedVideosShown = 0;
            RewardsGiven = 0;
            BannerLoads = 0;
            Shown.Clear();
            Banners.Clear();
            closeNextVideoEarly = false;
            RewardBasedVideoAd.ResetInstance();
        }

        internal static bool TakeCloseEarly()
        {
            bool value = closeNextVideoEarly;
            closeNextVideoEarly = false;
            return value;
        }
    }
}
