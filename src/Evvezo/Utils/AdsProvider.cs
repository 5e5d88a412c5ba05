using System;
using System.Collections;

namespace Evvezo.Utils
{
	/// <summary>
	/// An ad network behind AdHelper; it reports through the callbacks that AdHelper subscribes.
	/// </summary>
	public abstract class AdsProvider
	{
		public Action OnInitialized = delegate { };
		public Action OnInterstitialFailed = delegate { };
		public Action OnInterstitialSuccess = delegate { };
		public Action OnInterstitialClosed = delegate { };
		public Action OnInterstitialClicked = delegate { };
		public Action OnRewardVideoFailed = delegate { };
		public Action OnRewardVideoWatched = delegate { };
		public Action OnRewardVideoClicked = delegate { };
		public Action OnRewardVideoOpened = delegate { };
		public Action OnRewardVideoClosed = delegate { };
		public Action OnBannerWatched = delegate { };
		public Action OnBannerFailed = delegate { };
		public Action OnBannerOpen = delegate { };
		public Action OnBannerClick = delegate { };

		public abstract IEnumerator Initialize(string keyIronsource = "", UserPropertiesTracker userPropertiesTracker = null);
		public abstract void OnApplicationPaused(bool isPaused);
		public abstract void OnEnabled();
		public abstract bool IsInterstitialReady();
		public abstract bool IsRewardVideoReady();
		public abstract bool IsRewardVideoAvailable();
		public abstract string Name();
		public abstract void ShowInterstitial();
		public abstract void ShowRewardVideo();
		public abstract void ShowbannerAds(IronSourceBannerSize size, IronSourceBannerPosition position);
		public abstract void ShowBannerAdsPlacement(IronSourceBannerSize size, IronSourceBannerPosition position, string placementName);
		public abstract void HideBannerAds();
		public abstract void DestroyBannerAds();
	}
}
