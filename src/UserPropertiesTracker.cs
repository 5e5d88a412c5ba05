/*
 * A single instance, created on first use, offers one method per tracked property. Each method
 * passes a fixed name to addCount or setProperty, which store the value under a prefixed
 * PlayerPrefs key and log the name with its new value.
 */
using Evvezo.Utils;
using UnityEngine;

/// <summary>
/// Keeps each user property in PlayerPrefs: a count goes up by one, a value is set; the new value is logged.
/// </summary>
public class UserPropertiesTracker
{
    /// <summary>
    /// Keys are the prefix plus the name, so "level" is stored under "UserPropertiesTracker.level".
    /// </summary>
    private const string k_PlayerPrefPrefix = "UserPropertiesTracker.";

    private static UserPropertiesTracker s_Instance;

    /// <summary>
    /// The protected constructor leaves Instance as the way for outside code to get a tracker.
    /// </summary>
    protected UserPropertiesTracker() { }

    public static UserPropertiesTracker Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new UserPropertiesTracker();

            return s_Instance;
        }
    }

    public void SetLevel(int i_Level) { this.setProperty("level", i_Level); }
    public void AddSessionCount() { this.addCount("session_count"); }
    public void SetCoinsCountSession(int i_Coins) { this.setProperty("coins_count_session", i_Coins); }
    public void SetUID(string i_Uid) { this.setProperty("uid", i_Uid); }
    public void AddSongStart() { this.addCount("song_start_count"); }
    public void AddSongEnd() { this.addCount("song_end_count"); }
    public void AddRewardVideoShowCount() { this.addCount("reward_video_show_count"); }
    public void AddRewardVideoFinishCount() { this.addCount("reward_video_finish_count"); }
    public void AddRewardVideoClickCount() { this.addCount("reward_video_click_count"); }
    public void AddInterstitialShowCount() { this.addCount("interstitial_show_count"); }
    public void AddInterstitialFinishCount() { this.addCount("interstitial_finish_count"); }
    public void AddInterstitialClickCount() { this.addCount("interstitial_click_count"); }
    public void AddBannerAdsShowCount() { this.addCount("banner_ads_show_count"); }
    public void AddBannerAdsClickCount() { this.addCount("banner_ads_click_count"); }

    private void addCount(string i_Property)
    {
        // A count that was never stored reads as 0, so the first call stores 1 and the fifth
        // stores 5.
        this.setProperty(i_Property, PlayerPrefs.GetInt(k_PlayerPrefPrefix + i_Property, 0) + 1);
    }

    private void setProperty(string i_Property, int i_Value)
    {
        PlayerPrefs.SetInt(k_PlayerPrefPrefix + i_Property, i_Value);
        Development.Log("UserProperty " + i_Property + ": " + i_Value);
    }

    /// <summary>
    /// Strings are stored with SetString under the same prefix; the uid is the only property stored
    /// this way.
    /// </summary>
    private void setProperty(string i_Property, string i_Value)
    {
        PlayerPrefs.SetString(k_PlayerPrefPrefix + i_Property, i_Value);
        Development.Log("UserProperty " + i_Property + ": " + i_Value);
    }
}
