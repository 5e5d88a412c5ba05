// Stand-in for the IronSource ads SDK (IronSource.Agent, IronSourceEvents and their types): a
// plain ad network in place of the real one, not IronSource's code. It shows no ads: an init with
// an empty app key fails and every load then fails with an IronSourceError; after a good init
// loads succeed and shows raise the SDK's events in their order, at once.
using System;

public class IronSourceError
{
    private readonly int m_Code;
    private readonly string m_Description;
    public IronSourceError(int code, string description) { m_Code = code; m_Description = description; }
    public int getCode() { return m_Code; }
    public string getDescription() { return m_Description; }
}

public class IronSourcePlacement
{
    private readonly string m_RewardName;
    private readonly int m_RewardAmount;
    public IronSourcePlacement(string rewardName, int rewardAmount) { m_RewardName = rewardName; m_RewardAmount = rewardAmount; }
    public string getRewardName() { return m_RewardName; }
    public int getRewardAmount() { return m_RewardAmount; }
}

public class IronSourceBannerSize
{
    public int Width;
    public int Height;
    public IronSourceBannerSize(int width, int height) { Width = width; Height = height; }
}

public class IronSourceConfig
{
    public static readonly IronSourceConfig Instance = new IronSourceConfig();
    public void setClientSideCallbacks(bool status) { }
}

public static class IronSourceEvents
{
    public static event Action onInterstitialAdReadyEvent = delegate { };
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent = delegate { };
    public static event Action onInterstitialAdShowSucceededEvent = delegate { };
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent = delegate { };
    public static event Action onInterstitialAdClickedEvent = delegate { };
    public static event Action onInterstitialAdOpenedEvent = delegate { };
    public static event Action onInterstitialAdClosedEvent = delegate { };
    public static event Action onInterstitialAdRewardedEvent = delegate { };
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent = delegate { };
    public static event Action onRewardedVideoAdOpenedEvent = delegate { };
    public static event Action onRewardedVideoAdClosedEvent = delegate { };
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent = delegate { };
    public static event Action onRewardedVideoAdStartedEvent = delegate { };
    public static event Action onRewardedVideoAdEndedEvent = delegate { };
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent = delegate { };
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent = delegate { };
    public static event Action onBannerAdLoadedEvent = delegate { };
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent = delegate { };
    public static event Action onBannerAdClickedEvent = delegate { };

    internal static void interstitialLoaded(IronSourceError error)
    {
        if (error != null) onInterstitialAdLoadFailedEvent(error);
        else onInterstitialAdReadyEvent();
    }

    internal static void interstitialShown(IronSourceError error)
    {
        if (error != null)
        {
            onInterstitialAdShowFailedEvent(error);
            return;
        }
        onInterstitialAdOpenedEvent();
        onInterstitialAdShowSucceededEvent();
        onInterstitialAdClosedEvent();
    }

    internal static void rewardedVideoShown(IronSourceError error)
    {
        if (error != null)
        {
            onRewardedVideoAdShowFailedEvent(error);
            return;
        }
        onRewardedVideoAdOpenedEvent();
        onRewardedVideoAdStartedEvent();
        onRewardedVideoAdEndedEvent();
        onRewardedVideoAdRewardedEvent(new IronSourcePlacement("Virtual Item", 1));
        onRewardedVideoAdClosedEvent();
    }

    internal static void bannerLoaded(IronSourceError error)
    {
        if (error != null) onBannerAdLoadFailedEvent(error);
        else onBannerAdLoadedEvent();
    }
}

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();

    private bool m_Initialized;
    private bool m_InterstitialReady;

    public static string unityVersion() { return "stand-in"; }

    private IronSourceError error { get { return m_Initialized ? null : new IronSourceError(508, "init failed: no app key"); } }

    /// <summary>
    /// Returns a fixed string here, unlike the SDK, which reads the device's advertising
    /// identifier.
    /// </summary>
    public string getAdvertiserId() { return "stand-in-advertiser-id"; }
    /// <summary>
    /// Does nothing here, while the SDK logs whether its adapters and settings are integrated.
    /// </summary>
    public void validateIntegration() { }
    public void setUserId(string userId) { }
    public void init(string appKey) { m_Initialized = !string.IsNullOrEmpty(appKey); }
    public void onApplicationPause(bool isPaused) { }
    public bool isRewardedVideoAvailable() { return m_Initialized; }
    public bool isInterstitialReady() { return m_InterstitialReady; }

    public void loadInterstitial()
    {
        m_InterstitialReady = m_Initialized;
        IronSourceEvents.interstitialLoaded(error);
    }

    public void showInterstitial()
    {
        bool ready = m_InterstitialReady;
        m_InterstitialReady = false;
        IronSourceEvents.interstitialShown(ready ? null : new IronSourceError(509, "no interstitial loaded"));
    }

    public void showRewardedVideo() { IronSourceEvents.rewardedVideoShown(error); }
    /// <summary>
    /// Size, position and placement name are ignored and no banner appears anywhere, unlike the
    /// SDK, which shows the banner at that position; hideBanner and destroyBanner below have no
    /// effect.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) { IronSourceEvents.bannerLoaded(error); }
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position, string placementName) { IronSourceEvents.bannerLoaded(error); }
    public void hideBanner() { }
    public void destroyBanner() { }
}
