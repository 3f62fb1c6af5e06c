/*
 * Drives Google Mobile Ads banners, interstitials and rewarded videos, each switched on by its Use
 * flag. Start copies the Android keys from MonetizationAsset, hooks the shared rewarded-video
 * instance and starts loading each enabled ad kind; EventSys show requests arrive through
 * SubscribeToEvents. A show call displays a loaded ad or, if none is loaded, only starts a new
 * load, so a request made before loading finishes shows nothing. Closing an interstitial or
 * rewarded video reloads it right away.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class TalvaZaMonetization : BroadcasterAndRecieverSingletonPersistent<TalvaZaMonetization>
{
    /// <summary>
    /// Read once in Start; only the Android key fields are used, on every platform.
    /// </summary>
    public MonetizationSettings         MonetizationAsset;

    private string                      _bannerKey;
    private string                      _interstitialKey;
    private string                      _rewardedVideoKey;

    public bool                         UseBannerAds;
    public bool                         UseInterstitialAds;
    public bool                         UseRewardAds;

    // Admob ads requirements
    public AdPosition                   BannerAdPosition;
    private InterstitialAd              _interstitial;
    /// <summary>
    /// RewardBasedVideoAd.Instance is one shared object, so its handlers are attached once in Start
    /// rather than per request.
    /// </summary>
    private RewardBasedVideoAd          _rewardBasedVideo;
    private BannerView                  _bannerView;

    protected override void Start()
    {
        base.Start();

        // Subscribing only once matters here: adding the handlers again on each load would make
        // every event call them several times.
        if(UseRewardAds)
        {
            _rewardBasedVideo = RewardBasedVideoAd.Instance;
            RewardBasedVideoAd.Instance.OnAdLoaded +=         HandleRewardBasedVideoLoaded;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad+=    HandleRewardBasedVideoFailedToLoad;
            RewardBasedVideoAd.Instance.OnAdOpening +=        HandleRewardBasedVideoOpened;
            RewardBasedVideoAd.Instance.OnAdStarted+=         HandleRewardBasedVideoStarted;
            RewardBasedVideoAd.Instance.OnAdRewarded+=        HandleRewardBasedVideoRewarded;
            RewardBasedVideoAd.Instance.OnAdClosed+=          HandleRewardBasedVideoClosed;
            RewardBasedVideoAd.Instance.OnAdLeavingApplication+= HandleRewardBasedVideoLeftApplication;
        }

        // syncing keys in case of changes in asset after build
        _interstitialKey    = MonetizationAsset.InterstitialKey;
        _rewardedVideoKey   = MonetizationAsset.RewardVideoKey;
        _bannerKey          = MonetizationAsset.BannerKey;

        // Loads start only after the keys are copied, because each request reads the private key
        // fields.
        if(UseInterstitialAds)
            RequestInterstitial();

        if(UseRewardAds)
            RequestRewardBasedVideo();
        
        if(UseBannerAds)
            RequestBanner(BannerAdPosition);
    }

    /// <summary>
    /// Each call destroys the previous BannerView, then creates and loads a new one and stores it in
    /// _bannerView, the one HideBannerAd acts on.
    /// </summary>
    private void RequestBanner(AdPosition position)
    {
        if (_bannerView != null)
            _bannerView.Destroy();
        _bannerView = new BannerView(_bannerKey, AdSize.SmartBanner, position);

        // Register for ad events.
        _bannerView.OnAdLoaded += HandleAdLoaded;
        _bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        _bannerView.OnAdOpening += HandleAdOpened;
        _bannerView.OnAdClosed += HandleAdClosed;
        _bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

        // Load a banner ad.
        _bannerView.LoadAd(CreateAdRequest());

    }

    /// <summary>
    /// Wires the three show requests from EventSys to this object; HideBannerAd is not subscribed
    /// here and must be called directly.
    /// </summary>
    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        EventSys.OnShowRewardAd.AddListener(ShowRewardBasedVideo);
        EventSys.OnShowInterstitialAd.AddListener(ShowInterstitial);
        EventSys.OnShowBannerAd.AddListener(ShowBannerAd);
    }

    private void RequestInterstitial()
    {        
        // The previous InterstitialAd is destroyed and a new one is made for every request, and its
        // handlers are attached before LoadAd.
        if (_interstitial != null)
            _interstitial.Destroy();
        _interstitial   = new InterstitialAd(_interstitialKey);

        // Called when an ad request has successfully loaded.
        _interstitial.OnAdLoaded            += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        _interstitial.OnAdFailedToLoad      += HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        _interstitial.OnAdOpening           += HandleInterstitialOpened;
        // Called when the ad is closed.
        _interstitial.OnAdClosed            += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        _interstitial.OnAdLeavingApplication+= HandleInterstitialLeftApplication;


        AdRequest request = CreateAdRequest();

        _interstitial.LoadAd(request);

    }

    private void RequestRewardBasedVideo()
    {        
        // Load the rewarded video ad with the request.
        this._rewardBasedVideo.LoadAd(CreateAdRequest(), this._rewardedVideoKey);
    }

    /// <summary>
    /// Every ad kind uses a request built with no extra options, a new one for each load.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .Build();
    }

    public void ShowInterstitial()
    {
        if (!UseInterstitialAds)
            return;

        // _interstitial is created only by RequestInterstitial, so this needs UseInterstitialAds
        // to have been true during Start.
        if (_interstitial.IsLoaded())
        {
            _interstitial.Show();
        }
        else
        {
            // With no ad ready nothing is shown this time; the load started here serves a later
            // call.
            RequestInterstitial();
        }
    }

    public void ShowBannerAd()
    {
        if (!UseBannerAds)
            return;

        // Showing means requesting a new banner, so a banner hidden by HideBannerAd is replaced,
        // not shown again.
        RequestBanner(BannerAdPosition);
    }

    public void HideBannerAd()
    {
        if (!UseBannerAds)
            return;

        // Needs a banner to have been requested first, by Start or ShowBannerAd.
        _bannerView.Hide();
    }

    public void ShowRewardBasedVideo()
    {
        // Any exception from the calls below is caught and dropped, so the caller gets no signal
        // either way.
        try
        {
            if (!UseRewardAds)
                return;

            if (_rewardBasedVideo.IsLoaded())
            {
                _rewardBasedVideo.Show();

            }
            else
            {
                // Same fallback as interstitials: no ad now, only a load for the next request.
                RequestRewardBasedVideo();

            }
        }
        catch (Exception)
        {
            // We Couldnt find an ad at this moment
        }
    }



    #region Banner callback handlers

    private void HandleAdLoaded(object sender, EventArgs args)
    {
    }

    private void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    private void HandleAdOpened(object sender, EventArgs args)
    {
    }

    private void HandleAdClosed(object sender, EventArgs args)
    {
    }

    private void HandleAdLeftApplication(object sender, EventArgs args)
    {
    } 
    #endregion Banner callback handlers


    #region Interstitial callback handlers

    private void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
    }

    private void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    private void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        // Raised when the ad is shown; OnInterstitialClosed follows when it closes or when the
        // user leaves the app through it.
        EventSys.OnInterstitialOpened.Invoke();
    }

    private void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        // The next interstitial is requested before listeners hear of the close, replacing the
        // InterstitialAd that just closed.
        RequestInterstitial();
        
        EventSys.OnInterstitialClosed.Invoke();
    }

    void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        // Leaving the app through the ad is reported to listeners like a close, but no new
        // interstitial is requested.
        EventSys.OnInterstitialClosed.Invoke();
    }

    #endregion Interstitial callback handlers


    #region RewardBasedVideo callback handlers

    private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Loads the next rewarded video as soon as this one closes, so a later
        // ShowRewardBasedVideo can find one ready.
        RequestRewardBasedVideo();
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The reward amount and type in args are ignored; listeners only learn that a reward was
        // earned.
        EventSys.OnRewardedAdSucessfull.Invoke();
    }

    private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }
    #endregion RewardBasedVideo callback handlers
}
