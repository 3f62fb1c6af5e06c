// Stand-in for Google Mobile Ads' banner (GoogleMobileAds.Api.BannerView): a plain stand-in written
// for this project. LoadAd loads and shows it at once (OnAdLoaded), unless AdsHost.FailLoads is set
// (OnAdFailedToLoad); Hide and Show only change whether it is visible.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            AdSize = adSize;
            Position = position;
            AdsHost.Banners.Add(this);
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public string AdUnitId { get; private set; }

        public AdSize AdSize { get; private set; }

        public AdPosition Position { get; private set; }

        public bool IsLoaded { get; private set; }

        /// <summary>Loaded, not hidden and not destroyed.</summary>
        public bool IsVisible { get; private set; }

        public bool IsDestroyed { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (IsDestroyed)
                return;
            if (AdsHost.FailLoads)
            {
                if (OnAdFailedToLoad != null)
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = AdsHost.FailMessage });
                return;
            }
            IsLoaded = true;
            IsVisible = true;
            AdsHost.BannerLoads++;
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!IsDestroyed && IsLoaded)
                IsVisible = true;
        }

        public void Hide()
        {
            IsVisible = false;
        }

        public void Destroy()
        {
            IsVisible = false;
            IsDestroyed = true;
            AdsHost.Banners.Remove(this);
        }
    }
}
