using UnityEngine;

/// <summary>
/// Handle Coins
/// </summary>
public class MKCoinManager
{
    private const string k_PlayerPrefKeyCoinCount = "MKCoinManager.CoinCount";

    private static MKCoinManager s_Instance;
    private int m_CoinCountFromStart;

    protected MKCoinManager()
    {
        MKGameDataManager.Instance.GameStartListeners += this.gameStartCallback;
    }

    public static MKCoinManager Instance
    {
        get
        {
            if (MKCoinManager.s_Instance == null)
                MKCoinManager.s_Instance = new MKCoinManager();

            return MKCoinManager.s_Instance;
        }
    }

    public int CoinCount
    {
        get { return PlayerPrefs.GetInt(k_PlayerPrefKeyCoinCount, 0); }
    }

    public int CoinCountFromStart
    {
        get { return this.m_CoinCountFromStart; }
    }

    public void AddCoins(int i_Value)
    {
        this.m_CoinCountFromStart += i_Value;
        PlayerPrefs.SetInt(k_PlayerPrefKeyCoinCount, this.CoinCount + i_Value);
    }

    private void gameStartCallback()
    {
        this.m_CoinCountFromStart = 0;
    }
}
