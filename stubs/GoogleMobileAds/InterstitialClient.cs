// Stand-in for the mobile ad service's interstitial client: no ad network here, an ad "loads" at once and
// is "shown" by raising its opening and closed events.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	public class InterstitialClient : IInterstitialClient
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable 67 // the stand-in never leaves the application
		public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 67

		private string _adUnitId;
		private bool _loaded;

		public void CreateInterstitialAd(string adUnitId)
		{
			_adUnitId = adUnitId;
			_loaded = false;
		}

		/// <summary>
		/// The real client loads over the network and raises these events later; here they are
		/// raised before LoadAd returns.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			if (string.IsNullOrEmpty(_adUnitId))
			{
				if (OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad unit id." });
				return;
			}
			_loaded = true;
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return _loaded;
		}

		public void ShowInterstitial()
		{
			if (!_loaded) return;
			_loaded = false;
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void DestroyInterstitial()
		{
			_adUnitId = null;
			_loaded = false;
		}
	}
}
