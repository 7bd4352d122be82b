/*
 * Shows AdMob ads through static methods: a smart banner at the bottom of the screen and an
 * interstitial. ShowBanner builds a new BannerView, attaches handlers that only log, and requests
 * an ad; CloseBanner destroys the banner. ShowInterstitial builds and loads an InterstitialAd,
 * which its loaded handler shows as soon as the load finishes. The ad is destroyed when loading
 * fails or when the user leaves the app through it. Both ad objects live in static fields shared
 * by every caller.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdsManager
{
    /// <summary>
    /// Set by ShowBanner and cleared by CloseBanner; null means no banner is held.
    /// </summary>
    private static BannerView _bannerView;
    private static InterstitialAd _interstitial;

    public static void ShowBanner()
    {
        Debug.Log("ShowBanner");

        // A new BannerView replaces whatever the field held, and the handlers are attached before
        // LoadAd so that the load result is logged.
        _bannerView = new BannerView("BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);

       _bannerView.OnAdLoaded += HandleAdLoaded;
        _bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        _bannerView.OnAdOpening += HandleAdOpened;
        _bannerView.OnAdClosed += HandleAdClosed;
        _bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

        _bannerView.LoadAd(CreateAdRequest());
    }

    public static void CloseBanner()
    {
        // Returns early when no banner is held, so calling CloseBanner twice, or before
        // ShowBanner, does nothing.
        if(_bannerView == null) {return;}

        _bannerView.Destroy();
        _bannerView = null;
    }

    public static void AbortInterstitial()
    {
        if(_interstitial == null) {return;}

        _interstitial.Destroy();
        _interstitial = null;
    }

    public static void ShowInterstitial()
    {
        // The caller only starts the load here; HandleInterstitialLoaded shows the ad once it
        // arrives.
        _interstitial = new InterstitialAd("INTERSTITIAL_AD_UNIT_ID");
        _interstitial.OnAdLoaded += HandleInterstitialLoaded;
        _interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        _interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        _interstitial.LoadAd(CreateAdRequest());
    }

    private static AdRequest CreateAdRequest()
    {
        // Every request carries the keyword "game" and is not tagged for child-directed treatment.
        return new AdRequest.Builder()
            .AddKeyword("game")
            .TagForChildDirectedTreatment(false)
            .Build();
    }

    public static void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");

        // If AbortInterstitial cleared the field before the load finished, nothing is shown.
        if(_interstitial != null)
        {
            _interstitial.Show();
        }
    }

    public static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        
        if(_interstitial != null)
        {
            _interstitial.Destroy();
        }
    }

    public static void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    public static void HandleInterstitialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
    }

    public static void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
        
        if(_interstitial != null)
        {
            _interstitial.Destroy();
        }
    }

    private static void HandleAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received");
    }

    private static void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    private static void HandleAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received");
    }

    private static void HandleAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosed event received");
    }

    private static void HandleAdLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLeftApplication event received");
    }
}
