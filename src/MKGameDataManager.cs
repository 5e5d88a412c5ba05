/*
 * Tracks one play session as a plain singleton: flags for whether the game has started and ended,
 * a per-run start count, and events for restart, start, game over and quit. SetGameStart and
 * SetGameOver each act only once until Reset or GameRestart clears the flags, and each saves the
 * current time to PlayerPrefs before firing its event. The total start count and the last session
 * time persist across launches through PlayerPrefs.
 */
using UnityEngine;
using System;

/// <summary>
/// Manage data in session of game
/// * Game Restart
/// * Game Start
/// * Game Over
/// </summary>
public class MKGameDataManager
{
    private const string k_LastSessionTimeFinish = "MKGameDataManager.LastSessionTimeFinish";
    private const string k_GameStartCountTotal = "MKGameDataManager.GameStartCountTotal";

    private static MKGameDataManager s_Instance;

    private bool m_GameOver;
    private bool m_GameStart;
    private int m_GameStartCount;

    public delegate void GameRestartListener();
    /// <summary>
    /// Each event starts with an empty delegate so it can be invoked with no subscribers without a
    /// null check.
    /// </summary>
    public event GameRestartListener GameRestartListeners = delegate { };

    public delegate void GameStartListener();
    public event GameStartListener GameStartListeners = delegate { };

    public delegate void GameOverListener(bool i_IsGameWin);
    public event GameOverListener GameOverListeners = delegate (bool a) { };

    public delegate void GameQuitListener();
    public event GameQuitListener GameQuitListeners = delegate { };

    protected MKGameDataManager() { }

    public static MKGameDataManager Instance
    {
        get
        {
            if (MKGameDataManager.s_Instance == null)
                MKGameDataManager.s_Instance = new MKGameDataManager();

            return MKGameDataManager.s_Instance;
        }
    }

    /// <summary>
    /// Last time when play this level
    /// </summary>
    public DateTime LastSessionTimeFinish
    {
        get
        {
            if (PlayerPrefs.HasKey(k_LastSessionTimeFinish))
            {
                // The time is stored as the string form of DateTime.ToBinary; with no stored key,
                // the current time is returned instead.
                return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(k_LastSessionTimeFinish)));
            }

            return DateTime.Now;
        }
    }

    /// <summary>
    /// Counts starts in this run only; the persisted total is GameStartCountTotal.
    /// </summary>
    public int GameStartCount
    {
        get => m_GameStartCount;
    }

    public int GameStartCountTotal
    {
        get => PlayerPrefs.GetInt(k_GameStartCountTotal, 0);
    }

    /// <summary>
    /// Clears both flags without firing any event; GameRestart calls this and then notifies
    /// listeners.
    /// </summary>
    public void Reset()
    {
        m_GameOver = false;
        m_GameStart = false;
    }

    /// <summary>
    /// A second call before Reset does nothing, so the counters rise and listeners fire once per
    /// game.
    /// </summary>
    public void SetGameStart()
    {
        if (!m_GameStart)
        {
            SaveLastSession();

            m_GameStart = true;
            ++m_GameStartCount;
            // Reads the stored total and writes it back plus one.
            PlayerPrefs.SetInt(k_GameStartCountTotal, GameStartCountTotal + 1);
            GameStartListeners();
        }
    }

    /// <summary>
    /// Only the first call after a reset fires GameOverListeners; later calls with a different
    /// result are ignored.
    /// </summary>
    public void SetGameOver(bool i_IsGameWin)
    {
        if (!m_GameOver)
        {
            SaveLastSession();

            m_GameOver = true;
            GameOverListeners(i_IsGameWin);
        }
    }

    public void GameRestart()
    {
        Reset();
        GameRestartListeners();
    }

    /// <summary>
    /// Quit listeners run before the session time is saved.
    /// </summary>
    public void GameQuit()
    {
        GameQuitListeners();
        SaveLastSession();
    }

    public void SaveLastSession()
    {
        PlayerPrefs.SetString(k_LastSessionTimeFinish, DateTime.Now.ToBinary().ToString());
    }

    public bool IsGameStart()
    {
        return m_GameStart;
    }

    public bool IsGameOver()
    {
        return m_GameOver;
    }
}
