// Stand-in for Google Mobile Ads' rewarded video (GoogleMobileAds.Api.RewardBasedVideoAd): a plain
// stand-in written for this project. One shared Instance. LoadAd loads it at once (OnAdLoaded),
// unless AdsHost.FailLoads is set (OnAdFailedToLoad). Show, when loaded, counts it in AdsHost and
// raises OnAdOpening, OnAdStarted, OnAdRewarded (AdsHost.RewardType / RewardAmount; left out when
// AdsHost.CloseNextVideoEarly was called) and OnAdClosed before returning.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance = new RewardBasedVideoAd();
        bool loaded;

        RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>The ad unit of the last LoadAd.</summary>
        public string AdUnitId { get; private set; }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdUnitId = adUnitId;
            if (AdsHost.FailLoads)
            {
                loaded = false;
                if (OnAdFailedToLoad != null)
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = AdsHost.FailMessage });
                return;
            }
            loaded = true;
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            bool rewarded = !AdsHost.TakeCloseEarly();
            AdsHost.RewardedVideosShown++;
            AdsHost.Shown.Add(("rewarded", AdUnitId));
            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
            if (OnAdStarted != null)
                OnAdStarted(this, EventArgs.Empty);
            if (rewarded)
            {
                AdsHost.RewardsGiven++;
                if (OnAdRewarded != null)
                    OnAdRewarded(this, new Reward { Type = AdsHost.RewardType, Amount = AdsHost.RewardAmount });
            }
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        internal static void ResetInstance()
        {
            instance = new RewardBasedVideoAd();
        }
    }
}
