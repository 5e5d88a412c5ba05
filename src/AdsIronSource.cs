/*
 * Adapts the IronSource SDK to the AdsProvider contract. Initialize sets up and starts the SDK and
 * subscribes the SDK callbacks. It raises OnInitialized whether or not setup threw, then preloads
 * an interstitial a second later. Interstitials go through a small state machine held in
 * showingInterstitial, requestingInterstitial and nInterstitialAttempts: a show request made while
 * a load is in flight waits for the ready event, and a failed load is retried. Rewarded videos and
 * banners are passed straight to the SDK. SDK events are forwarded as the base-class events that
 * AdHelper subscribes to.
 */
using Evvezo.Utils;
using System.Collections;
using UnityEngine;

public class AdsIronSource : AdsProvider
{
	/// <summary>
	/// Key used by AdHelper both in its serialized provider name list and as the provider map key,
	/// so the two must match.
	/// </summary>
	public const string NAME = "IronSource";

	/// <summary>
	/// Loads allowed per request: the first load plus two retries made from
	/// InterstitialAdLoadFailedEvent.
	/// </summary>
	private const int MAX_INTERSTITIAL_ATTEMPTS = 3;

	private string APP_KEY = "";

	/// <summary>
	/// Set only when SDK setup finished without throwing. IsInterstitialReady and
	/// IsRewardVideoReady both report this flag, so AdHelper lists this provider only after a clean
	/// init.
	/// </summary>
	bool initialized = false;
	int nInterstitialAttempts = 0;
	bool showingInterstitial = false;
	bool requestingInterstitial = false;

	public AdsIronSource()
	{
		try
		{

		}
		catch (System.Exception)
		{
		}
	}

	public override IEnumerator Initialize(string keyIronsource = "", UserPropertiesTracker userPropertiesTracker = null)
	{
		APP_KEY = keyIronsource;
		Debug.LogWarning("Ads - Initializing IronSource:" + APP_KEY);

		// Cleared before setup, so a run that throws leaves the provider reported as not ready.
		initialized = false;
		try
		{
			IronSourceConfig.Instance.setClientSideCallbacks(true);
			string id = IronSource.Agent.getAdvertiserId();
			Debug.Log("Ads - IronSource Advertiser Id : " + id);

			Debug.Log("Ads - IronSource validateIntegration");
			IronSource.Agent.validateIntegration();

			Debug.Log("Ads - IronSource: Unity version " + IronSource.unityVersion());
			Debug.Log("Ads - IronSource Init");
			// The advertiser id also serves as the SDK user id and, when a tracker is passed, as
			// the tracker UID.
			IronSource.Agent.setUserId(id);
			IronSource.Agent.init(APP_KEY);

            // Handlers are subscribed after init and before the flag is set; an exception anywhere
            // above skips both.
            OnEnabled();
            initialized = true;

            // Only the presence of the argument is checked; the UID is written to the shared
            // UserPropertiesTracker.Instance. AdHelper passes null here, so this branch is skipped
            // on that path.
            if (userPropertiesTracker != null)
            {
                UserPropertiesTracker.Instance.SetUID(id);
            }
        }

		catch (System.Exception)
		{
		}
		finally
		{
			// Raised in finally so AdHelper's count of initialized providers still advances when
			// setup throws; otherwise AdHelper would never build its provider lists.
			OnInitialized();
		}

		// Waits one second after init, then preloads an interstitial with no show pending.
		yield return new WaitForSeconds(1);

		try
		{
			RequestInterstial(false); 
		}
		catch
		{

		}
	}

	public override void OnApplicationPaused(bool isPaused)
	{
		try
		{
			IronSource.Agent.onApplicationPause(isPaused);
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Subscribes with +=, so each call adds another copy of every handler; Initialize calls it
	/// once per successful setup.
	/// </summary>
	public override void OnEnabled()
	{
		try
		{
			//// Add Interstitial Events
			IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
			IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
			IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
			IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailEvent;
			IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
			IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
			IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
			IronSourceEvents.onInterstitialAdRewardedEvent += InterstitialAdRewardedEvent;

			//// Add Rewarded Video Events
			IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;
			IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
			IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
			IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
			IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;

			IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;


			//// Add Banner Events
			IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadEvent;
			IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;

			IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Reports successful initialization, not whether an interstitial is loaded; the SDK's own
	/// isInterstitialReady is checked in ShowInterstitial.
	/// </summary>
	public override bool IsInterstitialReady()
	{
		return initialized;
	}

    public override bool IsRewardVideoReady()
	{
		return initialized;
	}

    /// <summary>
    /// Unlike IsRewardVideoReady, this asks the SDK whether a rewarded video is loaded right now.
    /// </summary>
    public override bool IsRewardVideoAvailable()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }


    public override string Name()
	{
		return NAME;
	}

	public override void ShowInterstitial()
	{
		Debug.LogFormat("IronSource - ShowInterstitial(), isInterstitialReady: {0} showingInterstitial: {1} requestingInterstitial: {2}", IronSource.Agent.isInterstitialReady(), showingInterstitial, requestingInterstitial);
		// While a load is in flight, or a show is already pending, this only marks that the ad
		// should be shown; InterstitialAdReadyEvent shows it when the load completes.
		if (showingInterstitial || requestingInterstitial)
		{
			showingInterstitial = true;
			return;
		}

		if (IronSource.Agent.isInterstitialReady())
		{
			showingInterstitial = false;
			ShowReadyInterstitial();
		}
		else
		{
			// Nothing is loaded, so a load starts with thenShow true and the ready event shows the
			// ad.
			RequestInterstial(true);
		}
	}

	public override void ShowRewardVideo()
	{
        // Every failure path raises OnRewardVideoFailed, so AdHelper can move on to its next
        // rewarded provider.
        if (IronSource.Agent.isRewardedVideoAvailable())
		{
			try
			{
				IronSource.Agent.showRewardedVideo();
			}
			catch (System.Exception)
			{
				OnRewardVideoFailed();
			}
		}
		else
		{
            OnRewardVideoFailed();
        }
	}

	public override void ShowbannerAds(IronSourceBannerSize size, IronSourceBannerPosition position)
	{
		// Banner readiness is asked of AdHelper rather than the SDK. The load result arrives later
		// as BannerAdLoadEvent or BannerAdLoadFailedEvent.
		if (AdHelper.Instance.IsBannerReady())
        {
			try
			{
                Debug.Log("[AdsIronSource] show banner");
				IronSource.Agent.loadBanner(size, position);
			}
			catch
			{
                OnBannerFailed();
			}
		}
		else
		{
            OnBannerFailed();
		}
	}

    public override void ShowBannerAdsPlacement(IronSourceBannerSize size, IronSourceBannerPosition position, string placementName)
    {
        if (AdHelper.Instance.IsBannerReady())
        {
            try
            {
                Debug.Log("[AdsIronSource] show banner");
                IronSource.Agent.loadBanner(size, position, placementName);
            }
            catch
            {
                OnBannerFailed();
            }
        }
        else
        {
            OnBannerFailed();
        }
    }



    public override void HideBannerAds()
	{
        IronSource.Agent.hideBanner();
    }

    public override void DestroyBannerAds()
	{
		IronSource.Agent.destroyBanner();
	}

	private void ShowReadyInterstitial()
	{
		// A failed scene gate counts as a show failure, so AdHelper moves on to its next
		// interstitial provider.
		if (!AdHelper.CanShowInterstitial())
		{
			OnInterstitialFailed();
			return;
		}
		// Clears the pending-show flag before the SDK call, so a later ready event does not show
		// the ad again.
		showingInterstitial = false;
		try
		{
			IronSource.Agent.showInterstitial();
		}
		catch (System.Exception)
		{
			OnInterstitialFailed();
		}
	}

	/// <summary>
	/// Starts a fresh load cycle: it resets the retry counter and records whether the ad must be
	/// shown once ready.
	/// </summary>
	private void RequestInterstial(bool thenShow = false)
	{
		showingInterstitial = thenShow;
		nInterstitialAttempts = 0;
		requestingInterstitial = true;
		IronSource.Agent.loadInterstitial();
	}

	private void InterstitialAdReadyEvent()
	{
		Debug.Log("Ads - IronSource interstitial ready");
		// Ends the load cycle. The ad is shown only if a show was requested while it was loading.
		requestingInterstitial = false;
		if (showingInterstitial)
		{
			ShowReadyInterstitial();
		}
	}

	private void InterstitialAdLoadFailedEvent(IronSourceError error)
	{
		Debug.Log("Ads - IronSource interstitial not loaded, code: " + error.getCode() + ", description : " + error.getDescription());
		// Example: failures 1 and 2 leave the count below 3 and reload. Failure 3 ends the cycle,
		// and it is reported to AdHelper as failed only if a show was pending.
		nInterstitialAttempts++;
		if (nInterstitialAttempts < MAX_INTERSTITIAL_ATTEMPTS)
		{
			IronSource.Agent.loadInterstitial();
		}
		else
		{
			requestingInterstitial = false;
			if (showingInterstitial)
			{
				showingInterstitial = false;
				OnInterstitialFailed();
			}
		}
	}

	private void InterstitialAdShowSucceededEvent()
	{
		Debug.Log("Ads - IronSource interstitial shown");
		OnInterstitialSuccess();
	}

	private void InterstitialAdShowFailEvent(IronSourceError error)
	{
		Debug.Log("Ads - IronSource interstitial not shown, code :  " + error.getCode() + ", description : " + error.getDescription());
		OnInterstitialFailed();
	}

	private void InterstitialAdClickedEvent()
	{
		Debug.Log("Ads - IronSource interstitial clicked");
		OnInterstitialClicked();
	}

	private void InterstitialAdOpenedEvent()
	{
		Debug.Log("Ads - IronSource interstitial opened");
	}

	private void InterstitialAdClosedEvent()
	{
		Debug.Log("Ads - IronSource interstitial closed");
		OnInterstitialClosed();
		// Preloads the next interstitial without showing it, so the following ShowInterstitial can
		// show at once.
		RequestInterstial();
	}

	private void InterstitialAdRewardedEvent()
	{
		Debug.Log("Ads - IronSource interstitial rewarded");
	}

	private void RewardedVideoAvailabilityChangedEvent(bool canShowAd)
	{
		Debug.Log("Ads - IronSource rewarded video ready = " + canShowAd);
	}

	private void RewardedVideoAdClickedEvent(IronSourcePlacement ssp)
	{
		Debug.Log("Ads - IronSource rewarded video clicked");
		OnRewardVideoClicked();
	}

	private void RewardedVideoAdOpenedEvent()
	{
		Debug.Log("Ads - IronSource rewarded video opened");
		OnRewardVideoOpened();
	}

	private void RewardedVideoAdRewardedEvent(IronSourcePlacement ssp)
	{
		Debug.Log("Ads - IronSource rewarded video rewarded: amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());
		OnRewardVideoWatched();
	}

	private void RewardedVideoAdClosedEvent()
	{
		Debug.Log("Ads - IronSource rewarded video closed");
		OnRewardVideoClosed();
	}

	private void RewardedVideoAdStartedEvent()
	{
		Debug.Log("Ads - IronSource rewarded video started");
	}

	private void RewardedVideoAdEndedEvent()
	{
		Debug.Log("Ads - IronSource rewarded video ended");
	}

	private void RewardedVideoAdShowFailedEvent(IronSourceError error)
	{
		Debug.Log("Ads - IronSource rewarded video failed, code :  " + error.getCode() + ", description : " + error.getDescription());
		OnRewardVideoFailed();
	}


	private void BannerAdLoadEvent()
	{
		// A loaded banner is reported as opened, which AdHelper logs as a banner show.
		OnBannerOpen();
	}

	private void BannerAdLoadFailedEvent(IronSourceError error)
	{
		OnBannerFailed();
	}

	private void BannerAdClickedEvent()
	{
		OnBannerClick();
	}
}
