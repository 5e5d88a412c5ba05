/*
 * Decides when an interstitial ad may be shown, from elapsed time and the number of game starts.
 * The serialized values act as inspector defaults: Init replaces each one with any value saved in
 * PlayerPrefs, and each property setter saves its new value there. Init also resets the timers and
 * subscribes to game starts. The caller reports shown ads through UpdateInterstitialAdsData and
 * UpdateRewardAdsData, and these feed IsCanShowInterstitial.
 */
using UnityEngine;

[System.Serializable]
public class AdsSettingsData
{
    private const string k_DelayInSecondsBeforeFirstInterstitialAd =
        "AdsSettingsData.DelayInSecondsBeforeFirstInterstitialAd";

    private const string k_DelayInSecondsBetweenInterstitialAds = "AdsSettingsData.DelayInSecondsBetweenInterstitialAds";

    private const string k_DefaultMaxGamesBetweenInterstitialAds =
        "AdsSettingsData.DefaultMaxGamesBetweenInterstitialAds";

    private const string k_DelayInSecondsBetweenRewardedVideoAndInterstitial =
        "AdsSettingsData.DelayInSecondsBetweenRewardedVideoAndInterstitial";

    [SerializeField]
    private int m_DelayInSecondsBeforeFirstInterstitialAd;
    [SerializeField]
    private int m_DelayInSecondsBetweenInterstitialAds;
    [SerializeField]
    private int m_DefaultMaxGamesBetweenInterstitialAds;
    [SerializeField]
    private int m_DelayInSecondsBetweenRewardedVideoAndInterstitial;

    /// <summary>
    /// True until the first interstitial is reported; it chooses which delay applies.
    /// </summary>
    private bool m_IsFirstInterstitialAds;
    private float m_LastTimeShowInterstitialAds;
    private float m_LastTimeShowReward;
    private int m_GameStartCountLastInterstitial;

    public int DelayInSecondsBeforeFirstInterstitialAd
    {
        get { return m_DelayInSecondsBeforeFirstInterstitialAd; }
        set
        {
            m_DelayInSecondsBeforeFirstInterstitialAd = value;
            PlayerPrefs.SetInt(k_DelayInSecondsBeforeFirstInterstitialAd,
                m_DelayInSecondsBeforeFirstInterstitialAd);
        }
    }

    public int DelayInSecondsBetweenInterstitialAds
    {
        get { return m_DelayInSecondsBetweenInterstitialAds; }
        set
        {
            m_DelayInSecondsBetweenInterstitialAds = value;
            PlayerPrefs.SetInt(k_DelayInSecondsBetweenInterstitialAds, m_DelayInSecondsBetweenInterstitialAds);
        }
    }

    public int DefaultMaxGamesBetweenInterstitialAds
    {
        get { return m_DefaultMaxGamesBetweenInterstitialAds; }
        set
        {
            m_DefaultMaxGamesBetweenInterstitialAds = value;
            PlayerPrefs.SetInt(k_DefaultMaxGamesBetweenInterstitialAds, m_DefaultMaxGamesBetweenInterstitialAds);
        }
    }

    public int DelayInSecondsBetweenRewardedVideoAndInterstitial
    {
        get { return m_DelayInSecondsBetweenRewardedVideoAndInterstitial; }
        set
        {
            m_DelayInSecondsBetweenRewardedVideoAndInterstitial = value;
            PlayerPrefs.SetInt(k_DelayInSecondsBetweenRewardedVideoAndInterstitial, m_DelayInSecondsBetweenRewardedVideoAndInterstitial);
        }
    }

    /// <summary>
    /// All three conditions use strict comparisons. With a between-ads delay of 30 and the last
    /// interstitial at 100 s, time 131 passes the first test. With a game limit of 2, the third
    /// game start since the last interstitial is the first one that allows an ad.
    /// </summary>
    public bool IsCanShowInterstitial
    {
        get
        {
            float delay = m_IsFirstInterstitialAds ? m_DelayInSecondsBeforeFirstInterstitialAd : m_DelayInSecondsBetweenInterstitialAds;

            return
                Time.time - m_LastTimeShowInterstitialAds > delay && 
                Time.time - m_LastTimeShowReward > m_DelayInSecondsBetweenRewardedVideoAndInterstitial &&
                m_GameStartCountLastInterstitial > m_DefaultMaxGamesBetweenInterstitialAds;
        }
    }

    public void Init()
    {
        // The current field is the fallback, so a key that was never saved keeps the inspector
        // value.
        m_DelayInSecondsBeforeFirstInterstitialAd =
            PlayerPrefs.GetInt(k_DelayInSecondsBeforeFirstInterstitialAd,
                m_DelayInSecondsBeforeFirstInterstitialAd);
        m_DelayInSecondsBetweenInterstitialAds =
            PlayerPrefs.GetInt(k_DelayInSecondsBetweenInterstitialAds,
                m_DelayInSecondsBetweenInterstitialAds);
        m_DefaultMaxGamesBetweenInterstitialAds =
            PlayerPrefs.GetInt(k_DefaultMaxGamesBetweenInterstitialAds, m_DefaultMaxGamesBetweenInterstitialAds);
        m_DelayInSecondsBetweenRewardedVideoAndInterstitial =
            PlayerPrefs.GetInt(k_DelayInSecondsBetweenRewardedVideoAndInterstitial, m_DelayInSecondsBetweenRewardedVideoAndInterstitial);

        m_IsFirstInterstitialAds = true;
        // The first delay is counted from Init, so no interstitial comes right after launch.
        m_LastTimeShowInterstitialAds = Time.time;
        // With no reward shown yet, the reward test passes once Time.time plus 99 exceeds the
        // configured gap.
        m_LastTimeShowReward = -99f;
        m_GameStartCountLastInterstitial = 0;

        // MKGameDataManager.Instance has to exist before Init runs.
        MKGameDataManager.Instance.GameStartListeners += gameStartCallback;
    }

    /// <summary>
    /// Restarts both the time gap and the game-count gap, and switches to the between-ads delay.
    /// </summary>
    public void UpdateInterstitialAdsData()
    {
        m_IsFirstInterstitialAds = false;
        m_LastTimeShowInterstitialAds = Time.time;
        m_GameStartCountLastInterstitial = 0;
    }

    public void UpdateRewardAdsData()
    {
        m_LastTimeShowReward = Time.time;
    }

    private void gameStartCallback()
    {
        m_GameStartCountLastInterstitial++;
    }
}
