/*
 * Defines the contracts that platform-specific ad clients implement: ad loader, banner, custom
 * native template, interstitial, native express, and SDK initialization. The banner, interstitial
 * and native express interfaces share one event set (loaded, failed to load, opening, closed,
 * leaving application) and a create, load, show or hide, destroy lifecycle. The failure event
 * carries AdFailedToLoadEventArgs, and the other events carry plain EventArgs.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        /// <summary>
        /// Loaded custom template ads are delivered through this event as CustomNativeEventArgs.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }

    public interface IBannerClient
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<EventArgs> OnAdOpening;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// This overload places the banner at a preset AdPosition.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
        /// <summary>
        /// This overload places the banner at explicit x, y coordinates.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);
        void LoadAd(AdRequest request);
        void ShowBannerView();
        void HideBannerView();
        void DestroyBannerView();
    }

    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();
        /// <summary>
        /// Image assets come back as raw bytes looked up by asset key, and text assets come back as
        /// strings through GetText.
        /// </summary>
        byte[] GetImageByteArray(string key);
        List<string> GetAvailableAssetNames();
        string GetText(string key);
        /// <summary>
        /// Clicks and impressions are reported by explicit calls on the client.
        /// </summary>
        void PerformClick(string assetName);
        void RecordImpression();
    }

    public interface IInterstitialClient
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<EventArgs> OnAdOpening;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateInterstitialAd(string adUnitId);
        void LoadAd(AdRequest request);
        /// <summary>
        /// IsLoaded lets a caller check readiness before calling ShowInterstitial.
        /// </summary>
        bool IsLoaded();
        void ShowInterstitial();
        void DestroyInterstitial();
    }

    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }

    public interface INativeExpressAdClient
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<EventArgs> OnAdOpening;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Like the banner client, the view is placed either by AdPosition or by x, y.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);
        void LoadAd(AdRequest request);
        void ShowNativeExpressAdView();
        void HideNativeExpressAdView();
        void DestroyNativeExpressAdView();
    }
}
