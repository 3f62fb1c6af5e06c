// Stand-in for Google Mobile Ads' interstitial (GoogleMobileAds.Api.InterstitialAd): a plain stand-in
// written for this project. LoadAd loads it at once (OnAdLoaded), unless AdsHost.FailLoads is set
// (OnAdFailedToLoad). Show, when loaded, counts the ad in AdsHost and raises OnAdOpening then
// OnAdClosed before returning; an interstitial shows once.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public string AdUnitId { get; private set; }

        public void LoadAd(AdRequest request)
        {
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
            AdsHost.InterstitialsShown++;
            AdsHost.Shown.Add(("interstitial", AdUnitId));
            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
