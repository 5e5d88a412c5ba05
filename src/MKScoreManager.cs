/*
 * Keeps the current score and a best score as a plain singleton, with the best loaded from and
 * saved to PlayerPrefs. The score only rises: SetScore ignores any value not above the current
 * one, and AddScore goes through it. Listeners are told of a new best before the new score.
 */
using UnityEngine;

/// <summary>
/// Handle Score
/// </summary>
public class MKScoreManager
{
    public delegate void SetScoreListener(int i_Score);
    /// <summary>
    /// Both events start with empty delegates so invoking them with no subscribers does not throw.
    /// </summary>
    public event SetScoreListener SetScoreListeners = delegate (int a) { };

    public delegate void SetBestScoreListener(int i_BestScore);
    public event SetBestScoreListener SetBestScoreListeners = delegate (int a) { };

    private const string k_PlayerPrefKeyBestScore = "MKScoreManager.bestScore";

    private static MKScoreManager s_Instance;
    private int m_Score;
    private int m_BestScore;

    protected MKScoreManager()
    {
        m_Score = 0;
        // The best score persists across launches; the current score starts at zero each run.
        m_BestScore = PlayerPrefs.GetInt(k_PlayerPrefKeyBestScore, 0);
    }

    /// <summary>
    /// Get score
    /// </summary>
    public int Score
    {
        get { return m_Score; }
    }

    public int BestScore
    {
        get => m_BestScore;
    }

    /// <summary>
    /// Get instance
    /// </summary>
    public static MKScoreManager Instance
    {
        get
        {
            if (MKScoreManager.s_Instance == null)
                MKScoreManager.s_Instance = new MKScoreManager();

            return MKScoreManager.s_Instance;
        }
    }

    /// <summary>
    /// Reset score
    /// </summary>
    public void ResetScore()
    {
        // Setting -1 first lets SetScore(0) pass its greater-than check, so listeners are told the
        // score is 0.
        m_Score = -1;
        SetScore(0);
    }

    /// <summary>
    /// Add score
    /// </summary>
    /// <param name="i_Value">Value you want add</param>
    public void AddScore(int i_Value)
    {
        SetScore(m_Score + i_Value);
    }

    /// <summary>
    /// Add score with 1 point
    /// </summary>
	public void AddScore()
    {
        this.AddScore(1);
    }

    /// <summary>
    /// Set score
    /// </summary>
    /// <param name="i_Score">Score Value</param>
    public void SetScore(int i_Score)
    {
        // Lower or equal values, including a negative AddScore, leave the score unchanged and fire
        // nothing.
        if (i_Score > m_Score)
        {
            m_Score = i_Score;
            // With score 3 and best 5, AddScore(4) gives 7: the best becomes 7 and is saved, then
            // both listener sets fire.
            if (m_Score > m_BestScore)
            {
                m_BestScore = m_Score;
                PlayerPrefs.SetInt(k_PlayerPrefKeyBestScore, m_BestScore);
                SetBestScoreListeners(m_BestScore);
            }

            SetScoreListeners(i_Score);
        }
    }
}
