using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Loads, shows and reloads interstitial, banner and rewarded video ads, and raises events when a
/// full-screen ad is done.
/// </summary>
public class AdvertManager : MonoBehaviour
{
    GameSceneManager scene;

    // Interstitial

    InterstitialAd interstitial;

    static string AndroidApp = "YOUR_ANDROID_APP_ID";
    static string AndroidInterstitial = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

    static string iOSApp = "YOUR_IOS_APP_ID";
    static string iOSInterstitial = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// Called when interstitail content is closed
    /// </summary>
    public delegate void OnInterstitalDone();

    // Banner

    BannerView bannerView;

    static string AndroidBanner = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    static string iOSBanner = "YOUR_IOS_BANNER_AD_UNIT_ID";

    // Rewarded

    RewardBasedVideoAd rewardBasedVideo;

    static string AndroidReward = "NA";
    static string iOSReward = "NA";

    private bool earnedReward;

    public void SetScene(GameSceneManager _scene)
    {
        scene = _scene;
    }

    private void Start()
    {
        string appId = AndroidApp;
        MobileAds.Initialize(appId);
        SetupRewardBasedVideo();
    }

    // Interstitial

    public void RequestInterstitial()
    {
        string adUnitId = AndroidInterstitial;

        // Each request builds a new ad, so the previous one is destroyed first rather than left
        // alive alongside the new one.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        this.interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += this.HandleOnAdClosed;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder()
                            .TagForChildDirectedTreatment(true)
                            .Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    /// <summary>
    /// Every load failure starts a new request straight away.
    /// </summary>
    private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        RequestInterstitial();
    }

    private void HandleOnAdClosed(object sender, System.EventArgs e)
    {
        // Listeners hear that the ad is done before the next one is requested.
        if (OnInterstitialDoneEvent != null)
        {
            OnInterstitialDoneEvent();
        }

        // Preload another
        RequestInterstitial();
    }

    // Banners

    public void RequestBanner()
    {
        string adUnitId = AndroidBanner;

        // A failed load requests again, so the previous banner is destroyed before it is replaced.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }

        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += this.HandleBannerFailedToLoad;
        // Called when an ad request has successfully loaded.
        this.bannerView.OnAdLoaded += this.BannerView_OnAdLoaded;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }

    private void BannerView_OnAdLoaded(object sender, System.EventArgs e)
    {
        Debug.Log("AD BANNER LOADED: " + e.ToString());
    }

    private void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("AD BANNER FAILED: " + e.Message);
        RequestBanner();
    }

    // Rewarded

    private void SetupRewardBasedVideo()
    {
        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad is shown.
        this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when an ad request failed to load.
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is rewarded to the user.
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;

        // Handlers are attached before the first load so that no event from it is missed.
        RequestRewardBasedVideo();
    }

    public void RequestRewardBasedVideo()
    {
        string adUnitId = AndroidReward;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// Called when a rewarded video is closed
    /// </summary>
    public delegate void OnRewardVideoDone(bool watchedAll);

    /// <summary>
    /// Reports the flag for the show that just ended. It stays false if no reward event came after
    /// ShowReward cleared it.
    /// </summary>
    private void HandleRewardBasedVideoClosed(object sender, System.EventArgs e)
    {
        // Preload another
        RequestRewardBasedVideo();

        // Called when ad is dismissed.
        if (OnRewardVideoDoneEvent != null)
            OnRewardVideoDoneEvent(earnedReward);
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward e)
    {
        // Preload another
        RequestRewardBasedVideo();

        // Flag to continue
        earnedReward = true;
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        // Preload another
        RequestRewardBasedVideo();
    }

    private void HandleRewardBasedVideoOpened(object sender, System.EventArgs e)
    {
    }

    public void ShowInterstitial()
    {
        Debug.Log("ADVERTS: ShowInterstitial");
        // If nothing is loaded, the done event still fires so the game is not left waiting for an
        // ad that will not appear.
        if (interstitial != null && interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
        else
        {
            // None loaded, return as Done()
            if (OnInterstitialDoneEvent != null)
                OnInterstitialDoneEvent();

            // Preload another
            RequestInterstitial();
        }
    }

    public bool IsRewardAvailable()
    {
        Debug.Log("ADVERTS: IsRewardAvailable");

        // This is false until the video has been set up.
        return (rewardBasedVideo != null && rewardBasedVideo.IsLoaded());
    }

    public void ShowReward()
    {
        Debug.Log("ADVERTS: ShowReward");
        if (IsRewardAvailable())
        {
            // The closed handler reports this flag, so it is cleared before each show. Otherwise
            // an earlier reward would carry over.
            earnedReward = false;
            rewardBasedVideo.Show();
        }
    }

    public void ShowBanner()
    {
        // With no banner yet, one is created and its load is started, and Show is called right
        // away.
        if (bannerView == null)
            RequestBanner();

        this.bannerView.Show();
    }

    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            // The banner is destroyed rather than only hidden. Clearing the field makes the next
            // ShowBanner build a new one.
            bannerView.Destroy();

            bannerView = null;
        }
    }

    // Events
    public event OnRewardVideoDone OnRewardVideoDoneEvent;
    public event OnInterstitalDone OnInterstitialDoneEvent;
}
