/*
 * Central ad controller kept as a singleton component. It creates provider objects from the
 * serialized name list and starts their coroutine init. Once every provider has reported in, it
 * builds ordered lists of interstitial and rewarded providers. Show requests store the caller's
 * callbacks in fields and try the first provider; each failure event moves an index to the next
 * provider. Timeout coroutines call the failure callback if no result arrives in time. Provider
 * events are also turned into analytics events, UserDataManager calls and UserPropertiesTracker
 * counts. Only one request per ad kind is tracked at a time, since callbacks and indexes are
 * single fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evvezo.Utils
{
	[RequireComponent(typeof(GlobalData))]
	public class AdHelper : MonoBehaviour
	{
		[SerializeField]
		List<string> adsProviders = new List<string>() { AdsIronSource.NAME };
		[SerializeField]
		List<float> interstitialIntervals = new List<float>() { 60, 75, 90 };
		[SerializeField]
		bool adsEnabled = false;

		public bool isAdsEnabled
		{
			get
			{
				return adsEnabled;
			}
			set
			{
				adsEnabled = value;
			}
		}

		public void SetNoAds(bool isNoAds)
		{
			isAdsEnabled = !isNoAds;
		}

		/// <summary>
		/// Filled by Initialize. The two lists below stay empty until OnAdsProviderInitialized has
		/// heard from every provider, so shows requested before then take their empty-list paths.
		/// </summary>
		Dictionary<string, AdsProvider> adsProvidersMap = new Dictionary<string, AdsProvider>();
		List<AdsProvider> interstitialProviders = new List<AdsProvider>();
		List<AdsProvider> rewardVideoProviders = new List<AdsProvider>();

		static AdHelper instance;
		public int RewardVideoProviderCount { get { return rewardVideoProviders.Count; } }

		int nInitializedAdsProviders = 0;
		int iInterstitalProvider = 0;
		float interstitialShownTime = 0;
		int iRewardVideoProvider = 0;
		RewardType typeReward = RewardType.Ruby;
		bool openingRewardVideo = false;

		bool initialized = false;
		private bool isShowBanner = false;

		public static AdHelper Instance
		{
			get
			{
				if (instance == null)
				{
					Debug.LogError("Adhelper instance is null, is this an error?");
				}

				return instance;
			}
		}

		/// <summary>
		/// The first instance becomes the singleton; later ones destroy only this component, not
		/// their GameObject.
		/// </summary>
		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			else if (this != instance)
			{
				Destroy(this);
			}
		}
		public bool LoadingRewardVideo
		{
			get
			{
				return openingRewardVideo;
			}
		}

		/// <summary>
		/// Token for TimeOutVideoReward: each ShowRewardVideo call raises it, so only the newest
		/// timeout coroutine can act.
		/// </summary>
		int indexTimeout = 0;
		/// <summary>
		/// Callbacks of the current request; a new request overwrites those of any earlier one.
		/// </summary>
		Action onRewardVideoFailed;
		Action onRewardVideoWatched;
		Action onIntertitialFailed;
		Action onIntertitialWatched;
		Action onBannerFailed;
		Action onBannerWatched;
		bool skipNextInterstitial = false;

		public AdsProvider GetAdsProvider(string name)
		{
			if (adsProvidersMap.ContainsKey(name))
			{
				return adsProvidersMap[name];
			}
			else
			{
				return null;
			}
		}

		public bool IsAdsProviderInitialized(string adsProviderName)
		{
			if (!adsProvidersMap.ContainsKey(adsProviderName))
			{
				return false;
			}

			// For IronSource this reports whether SDK setup succeeded, not whether an ad is
			// loaded.
			return adsProvidersMap[adsProviderName].IsInterstitialReady();
		}

		private void OnApplicationPause(bool isPaused)
		{
			foreach (AdsProvider adsProvider in adsProvidersMap.Values)
			{
				adsProvider.OnApplicationPaused(isPaused);
			}
		}


		public void Initialize(string keyIronsource = "", UserPropertiesTracker userPropertiesTracker = null)
		{
			if (initialized)	//-- if do not touch it, initilize twice, reset count event. Can check final game
				return;

			// The flag is set first, so a second call returns at once even if this one created no
			// providers.
			initialized = true;

			if (adsProvidersMap != null && adsProvidersMap.Count > 0)
				return ;

			if (adsProviders.Contains(AdsIronSource.NAME))
				adsProvidersMap.Add(AdsIronSource.NAME, new AdsIronSource());

			nInitializedAdsProviders = 0;
			foreach (AdsProvider provider in adsProvidersMap.Values)
			{
				provider.OnInitialized += OnAdsProviderInitialized;
				provider.OnInterstitialFailed += OnInterstitialFailed;
				provider.OnInterstitialSuccess += EventFullAds_Show;
				provider.OnRewardVideoFailed += OnRewardVideoFailed;
				provider.OnRewardVideoWatched += OnRewardVideoWatched;
				provider.OnInterstitialClosed += OnInterstitialClosed;


				provider.OnInterstitialClicked += OnInterstitialClicked;
				provider.OnRewardVideoClicked += OnRewardVideoClicked;
				provider.OnRewardVideoOpened += OnRewardVideoOpened;
                provider.OnRewardVideoClosed += OnRewardVideoClosed;

				provider.OnBannerWatched += OnBannerWatched;
				provider.OnBannerFailed += OnBannerFailed;
				provider.OnBannerOpen += EventBannerAds_Show;
				provider.OnBannerClick += EventBannerAds_Click;

				// Each provider gets the key and a null tracker. OnAdsProviderInitialized runs
				// once per provider when its init step finishes.
				StartCoroutine(provider.Initialize(keyIronsource, null));
			}
		}

		public void TestInterstitial()
		{
			if (interstitialProviders.Count <= 0)
			{
				Development.Log("Ads - There is no interstitial provider");
				return;
			}

			// Same provider step as ShowInterstitial, but with no callbacks stored and no timeout.
			iInterstitalProvider = 0;
			interstitialProviders[0].ShowInterstitial();
		}

		public void SkipNextInterstitialTrigger()
		{
			skipNextInterstitial = true;
		}

		bool IsInGamePlayScene()
		{
			return false;
		}

		bool IsAbleToShowInterstitial()
		{
			return true;
		}

		public void ShowInterstitial(System.Action successCallback = null, System.Action failCallback = null)
		{
			Development.Log("Ads - Trigger interstitial");
			if (!IsAbleToShowInterstitial())
			{
				Development.Log("Ads - Player has purchased No Ads, let them be in peace");
				onIntertitialFailed = failCallback;
				StopCoroutine("TimeOutIntertitialAds");
				// A short timeout makes sure the fail callback still runs; the success callback is
				// not stored on this path.
				StartCoroutine("TimeOutIntertitialAds", 3f);
				return;
			}

			onIntertitialFailed = failCallback;
			onIntertitialWatched = successCallback;
			StopCoroutine("TimeOutIntertitialAds");
			// The timeout fires the fail callback after 20 seconds unless OnInterstitialClosed or
			// a complete failure stops it first. It starts even when no provider exists, so the
			// caller still hears back.
			StartCoroutine("TimeOutIntertitialAds", 20f);

			if (interstitialProviders.Count <= 0)
			{
				Development.Log("Ads - There is no interstitial provider");
				return;
			}

			// Fallback always restarts at the first provider in the list.
			iInterstitalProvider = 0;
			interstitialProviders[0].ShowInterstitial();
		}

		/// <summary>
		/// Started and stopped by its string name, so StopCoroutine with the same string cancels a
		/// pending run.
		/// </summary>
		IEnumerator TimeOutIntertitialAds(float timeDelay)
		{
			yield return new WaitForSeconds(timeDelay);
			if (onIntertitialFailed != null)
			{
				onIntertitialFailed();
			}
		}

		/// <summary>
		/// Static gate that providers check before showing; because IsInGamePlayScene returns
		/// false, it yields true.
		/// </summary>
		public static bool CanShowInterstitial()
		{
			return !Instance.IsInGamePlayScene();
		}

		public bool RewardVideoAvailable
		{
			get
			{
				// True if any rewarded provider has a video loaded right now.
				foreach (AdsProvider item in rewardVideoProviders)
				{
					if (item.IsRewardVideoAvailable())
						return true;
				}

				return false;
			}
		}

		public void ShowRewardVideo(RewardType type = RewardType.Ruby,
			Action onWatched = null, Action onFailed = null)
		{
			// A second request while one is opening is dropped without calling its callbacks.
			if (openingRewardVideo) return;

			onRewardVideoFailed = onFailed;
			onRewardVideoWatched = onWatched;
			typeReward = type;

			if (rewardVideoProviders.Count <= 0)
			{
				Development.Log("Ads - There is no rewarded video provider");
				// With no providers, the request fails at once instead of waiting for the timeout.
				if (onRewardVideoFailed != null)
				{
					onRewardVideoFailed();
				}
				return;
			}

			if (openingRewardVideo)
			{
				Development.Log("Ads - Rewarded video is already being loaded");
				return ;
			}
            else
            {
				// await call back form provider
				openingRewardVideo = true;
				ShowVideoRewardAdsProgress();
				StopCoroutine("TimeOutVideoReward");
				indexTimeout++;
				// Example: a request raises the token to 1 and finishes early; a new request
				// raises it to 2. When the first coroutine wakes, its 1 no longer matches 2, so it
				// exits without failing the new request.
				StartCoroutine(TimeOutVideoReward(indexTimeout));

			}
		}

		void OnInterstitialClosed()
		{
			Development.Log("Ads - Interstitial closed");
			StopCoroutine("TimeOutIntertitialAds");
			interstitialShownTime = Time.realtimeSinceStartup;

			// Finish analytics are logged only while the index still points into the provider
			// list.
			if (iInterstitalProvider < interstitialProviders.Count)
			{
				EventFullAds_Finish();
			}

			if (onIntertitialWatched != null)
			{
				onIntertitialWatched();
			}
		}

		private void OnAdsProviderInitialized()
		{
			nInitializedAdsProviders++;
			Development.Log("Ads - " + nInitializedAdsProviders + "/" + adsProvidersMap.Keys.Count + " provider(s) Initialized");

			// The lists are built only after the last provider reports.
			if (nInitializedAdsProviders < adsProvidersMap.Keys.Count)
				return;

			Development.Log("Ads - Making lists of interstitial and rewarded video providers in preferred order");
			foreach (string providerName in adsProviders)
			{
				if (!adsProvidersMap.ContainsKey(providerName))
				{
					Development.Log("Ads - Ads provider " + providerName + " won't be used");
					continue;
				}
				AdsProvider provider = adsProvidersMap[providerName];
				// Readiness is decided once, here; a provider whose setup failed is not added to
				// either list.
				if (provider.IsInterstitialReady())
				{
					interstitialProviders.Add(provider);
				}
				if (provider.IsRewardVideoReady())
				{
					rewardVideoProviders.Add(provider);
				}
			}
		}

		private void OnInterstitialFailed()
		{
			// Precondition: the list is non-empty and the index is in range, as set by
			// ShowInterstitial, because the failing provider's name is read before the index
			// advances.
			Development.Log("Ads - Cannot open interstitial from " + interstitialProviders[iInterstitalProvider].Name());
			iInterstitalProvider++;

			if (iInterstitalProvider < interstitialProviders.Count)
			{
				Development.Log("Ads - Try to open interstitial from " + interstitialProviders[iInterstitalProvider].Name());
				interstitialProviders[iInterstitalProvider].ShowInterstitial();
			}
			else
			{
				Development.Log("Ads - Opening interstitial completely failed");
				StopCoroutine("TimeOutIntertitialAds");
			}

			// Runs after every provider failure, including ones followed by a retry on the next
			// provider, so the caller can be told more than once.
			if (onIntertitialFailed != null)
			{
				onIntertitialFailed();
			}
		}

		private void OnRewardVideoWatched()
		{
			// Ignores results that arrive after the request has already ended through close,
			// failure or timeout.
			if (!openingRewardVideo) return; 
			openingRewardVideo = false;

            skipNextInterstitial = true;

			if (onRewardVideoWatched != null)
			{
				onRewardVideoWatched();
			}
			EventVideoAds_Finish(typeReward);
		}

        private void OnRewardVideoClosed()
        {
            // Whichever of watched or closed arrives first clears the flag, and the other then
            // returns early. If the close comes first, the request ends without either callback.
            if (!openingRewardVideo) return;
            openingRewardVideo = false;
        }

        private void OnRewardVideoFailed()
		{
			Development.Log("Ads - Cannot open rewarded video from " + rewardVideoProviders[iRewardVideoProvider].Name());
			iRewardVideoProvider++;

			if (iRewardVideoProvider < rewardVideoProviders.Count)
			{
				Development.Log("Ads - Try to open rewarded video from " + rewardVideoProviders[iRewardVideoProvider].Name());
				rewardVideoProviders[iRewardVideoProvider].ShowRewardVideo();
			}
			else
			{
				// After the last provider fails, the callback fires only if the request is still
				// open, so a failure the timeout already reported is not reported again.
				if (!openingRewardVideo) return;
				if (onRewardVideoFailed != null)
				{
					onRewardVideoFailed();
				}
				openingRewardVideo = false;
				Development.Log("Ads - Opening rewarded video completely failed ");
			}
		}

		IEnumerator TimeOutVideoReward(int countIndex)
		{
			indexTimeout = countIndex;
			yield return new WaitForSeconds(15);
			// Timeouts left over from earlier requests exit here.
			if (indexTimeout != countIndex) yield break;
			Development.Log("Ads - Loading rewarded video time out " + openingRewardVideo);
			if (!openingRewardVideo) yield break;

			if (onRewardVideoFailed != null)
			{
				onRewardVideoFailed();
			}
			openingRewardVideo = false;
		}


		void ShowVideoRewardAdsProgress()
		{
			Development.Log("Ads - Opening rewarded video from " + rewardVideoProviders[0].Name());
			// Restarts the fallback index at the first rewarded provider; ShowRewardVideo has
			// already checked that the list is non-empty.
			iRewardVideoProvider = 0;
			rewardVideoProviders[0].ShowRewardVideo();
		}

		#region Banner

		public bool IsBannerReady()
        {
			return true; 
		}


		public void ShowBannerAds(
            RewardType type = RewardType.Ruby,
            IronSourceBannerPosition position = IronSourceBannerPosition.BOTTOM,
            Action onWatched = null, Action onFailed = null)
        {
			onBannerFailed = onFailed;
			onBannerWatched = onWatched;
			// Banners go through the first rewarded-video provider. When there is none, the banner
			// fail callback runs at once.
			if (rewardVideoProviders.Count <= 0)
			{
				OnBannerFailed();
				return;
			}
			iRewardVideoProvider = 0;
			// The banner size is fixed at 450 by 100 whatever the arguments.
			IronSourceBannerSize bannerSize = new IronSourceBannerSize(450, 100);
			rewardVideoProviders[0].ShowbannerAds(bannerSize, position);
		}


		public void ShowBannerAdsPlacement(
				RewardType type = RewardType.Ruby,
				IronSourceBannerPosition position = IronSourceBannerPosition.BOTTOM,
				string placement = "",
				Action onWatched = null, Action onFailed = null)
		{
			onBannerFailed = onFailed;
			onBannerWatched = onWatched;
			if (rewardVideoProviders.Count <= 0)
			{
				OnBannerFailed();
				return;
			}
			iRewardVideoProvider = 0;
			IronSourceBannerSize bannerSize = new IronSourceBannerSize(450, 100);
			rewardVideoProviders[0].ShowBannerAdsPlacement(bannerSize, position, placement);
		}

		public void OnBannerWatched()
		{
			if (onBannerWatched != null)
			{
				onBannerWatched();
			}
		}

		public void OnBannerFailed()
		{
			if (onBannerFailed != null)
			{
				onBannerFailed();
			}
		}

		public void HideBannerAds()
		{
			// Hides the banner through the same provider that shows banners.
			if (rewardVideoProviders.Count > 0)
			{
				rewardVideoProviders[0].HideBannerAds();
			}
		}

		public void DestroyBannerAds()
		{
		}

		#endregion

		#region Event

		public void OnInterstitialClicked()
		{
			EventFullAds_Click();
		}

		public void OnRewardVideoClicked()
		{
			EventVideoAds_Click(typeReward);
		}

		public void OnRewardVideoOpened()
		{
			EventVideoAds_Show(typeReward);
		}

		/// <summary>
		/// Each Event method logs one analytics event to the ALL_EXCLUDE_APPSFLYER module set, then
		/// updates UserDataManager and the matching UserPropertiesTracker counter.
		/// </summary>
		public void EventVideoAds_Show(RewardType rewardType)
		{
            AnalyticService.Instance.LogEvent("videoads_show", new Dictionary<string, object> { 
                { "reward", ConvertTypeReward(rewardType) },
				}, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);

            UserDataManager.Instance.VideoadsShow(ConvertTypeReward(rewardType));
			UserPropertiesTracker.Instance.AddRewardVideoShowCount();
		}

		public void EventVideoAds_Finish(RewardType rewardType)
		{
            AnalyticService.Instance.LogEvent("videoads_finish", new Dictionary<string, object> {
                { "reward", ConvertTypeReward(rewardType) },
            }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);

            UserDataManager.Instance.VideoadsFinish(ConvertTypeReward(rewardType));
			UserPropertiesTracker.Instance.AddRewardVideoFinishCount();
		}
		public void EventVideoAds_Click(RewardType rewardType )
        {
            AnalyticService.Instance.LogEvent("videoads_click", new Dictionary<string, object> {
                { "reward", ConvertTypeReward(rewardType) },
            }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);

            UserDataManager.Instance.VideoadsClick(ConvertTypeReward(rewardType));
			UserPropertiesTracker.Instance.AddRewardVideoClickCount();
		}

		/// <summary>
		/// Bound to OnInterstitialSuccess, so it runs when a provider reports the interstitial as
		/// shown.
		/// </summary>
		public void EventFullAds_Show()
		{
            AnalyticService.Instance.LogEvent("fullads_show", null, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);

            UserDataManager.Instance.FulladsShow();
			UserPropertiesTracker.Instance.AddInterstitialShowCount();
		}
		public void EventFullAds_Finish()
        {
            AnalyticService.Instance.LogEvent("fullads_finish", null, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);

            UserDataManager.Instance.FulladsFinish();
			UserPropertiesTracker.Instance.AddInterstitialFinishCount();
		}

		public void EventFullAds_Click()
		{
            AnalyticService.Instance.LogEvent("fullads_click", null, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);

            UserDataManager.Instance.FulladsClick();
			UserPropertiesTracker.Instance.AddInterstitialClickCount();
		}

		public void EventBannerAds_Show()
		{
            AnalyticService.Instance.LogEvent("bannerads_show", null, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);

            UserDataManager.Instance.BanneradsShow();
			UserPropertiesTracker.Instance.AddBannerAdsShowCount();
		}

		public void EventBannerAds_Click()
		{
            AnalyticService.Instance.LogEvent("bannerads_click", null, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);

            UserDataManager.Instance.BanneradsClick();
			UserPropertiesTracker.Instance.AddBannerAdsClickCount();

		}
        #endregion

        #region Convert to string
        public string ConvertTypeReward(RewardType rewardType)
		{
			// Reward types not listed below return String.Empty.
			string type = String.Empty;
			switch (rewardType)
			{
				case RewardType.Ruby:
					type = "Ruby";
					break;
				case RewardType.Energy:
					type = "Energy";
					break;
				case RewardType.Continue:
					type = "Continue";
					break;
				case RewardType.MultiplyRewards:
					type = "MultiplyRewards";
					break;
				case RewardType.Custom:
					type = "Custom";
					break;
			}
			return type;
		}
        #endregion
    }
}
