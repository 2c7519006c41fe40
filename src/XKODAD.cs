using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;

/// <summary>
/// The rewarded ad of the doubled gift: while it loads the loading screen is shown; the reward is
/// given when the ad is closed, and the watch is reported as WatchADS.
/// </summary>
public class XKODAD
{
    private const string adUnitId = "x2_gift_interstitial";

    private MonoBehaviour _owner;
    private GameObject _loadingScreen;

    public XKODAD(MonoBehaviour owner, GameObject loadingScreen)
    {
        _owner = owner;
        _loadingScreen = loadingScreen;
    }

    public void RequestX2Gift(Action onReward)
    {
        _loadingScreen.SetActive(true);

        IInterstitialClient ad = new InterstitialClient();
        ad.OnAdLoaded += (sender, args) =>
        {
            _loadingScreen.SetActive(false);
            ad.ShowInterstitial();
        };
        ad.OnAdFailedToLoad += (sender, args) =>
        {
            _loadingScreen.SetActive(false);
            Debug.LogWarning("X2 gift ad failed to load: " + args.Message);
            ad.DestroyInterstitial();
        };
        ad.OnAdClosed += (sender, args) =>
        {
            ad.DestroyInterstitial();
            onReward();
            new JALNEBEXProc(_owner, true).SendProc(EProcType.WatchADS, GameManager.getInstance().Level.ToString());
        };

        ad.CreateInterstitialAd(adUnitId);
        ad.LoadAd(new AdRequest());
    }
}
