/*
 * Decides when to offer a rating prompt: Init subscribes to game starts, each start raises a
 * counter, and IsShowRateUs needs enough starts plus a stored flag that RateUsAction clears.
 */
using UnityEngine;

[System.Serializable]
public class RateUsData
{
    private const string k_PlayerPrefKeyShowRate = "RateUsData.ShowRateUs";

    public string GooglePlayId;
    public string AppStoreId;

    public int GameStartCountToShow;

    int m_GameStartCount;

    public void Init()
    {
        m_GameStartCount = 0;
        
        MKGameDataManager.Instance.GameStartListeners += gameStartCallback;
    }

    public void RateUsAction(bool i_IsRateUs)
    {
        if (i_IsRateUs)
        {
            PlayerPrefs.SetInt(k_PlayerPrefKeyShowRate, 0);
        }
        
        m_GameStartCount = -9999; // Make it unavailable for more game starts
    }

    public bool IsShowRateUs()
    {
        // A missing key reads as 1, so the prompt stays eligible until a rating stores 0;
        // declining only resets this session's counter.
        return m_GameStartCount >= GameStartCountToShow && PlayerPrefs.GetInt(k_PlayerPrefKeyShowRate, 1) == 1;
    }

    void gameStartCallback()
    {
        m_GameStartCount++;
    }
}
