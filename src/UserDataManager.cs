/*
 * Keeps per-player counters and timers. Session count, total time, play time and the ad show,
 * finish and click counts persist in PlayerPrefs, and song result and song fail analytics are sent
 * on game over and on player death. Access is through a lazily created singleton whose constructor
 * bumps the session count, loads the saved times and subscribes to game start, game over and
 * player death. The class is not a MonoBehaviour, so its owner must call Update each frame for the
 * timers to run and be saved.
 */
using System;
using System.Collections.Generic;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UserDataManager
{
    /// <summary>
    /// PlayerPrefs keys; changing one loses the value saved under the old key.
    /// </summary>
    private const string k_PlayerPrefBanneradsClick = "UserDataManager.BanneradsClickTotal";
    private const string k_PlayerPrefBanneradsShow = "UserDataManager.BanneradsShowTotal";
    private const string k_PlayerPrefFullAdsClick = "UserDataManager.FulladsClickTotal";
    private const string k_PlayerPrefFullAdsFinish = "UserDataManager.FulladsFinishTotal";
    private const string k_PlayerPrefFullAdsShow = "UserDataManager.FulladsShowTotal";
    private const string k_PlayerPrefVideoAdsClick = "UserDataManager.VideoadsClickTotal";
    private const string k_PlayerPrefVideoAdsFinish = "UserDataManager.VideoadsFinishTotal";
    private const string k_PlayerPrefVideoAdsShow = "UserDataManager.VideoadsShowTotal";
    private const string k_PlayerPrefSession = "UserDataManager.Session";
    private const string k_PlayerPrefTotalTime = "UserDataManager.TotalTime";
    private const string k_PlayerPrefPlayTime = "UserDataManager.PlayTime";

    public string AB;
    public int Uid;
    
    /// <summary>
    /// Seconds since this instance was created, in unscaled time, including ads and pause.
    /// </summary>
    private float m_SessionDuration;
    private float m_TotalTime;
    private float m_PlayTime;
    /// <summary>
    /// Counts Update calls; the times are saved on every 60th call.
    /// </summary>
    private int m_SaveData;
    private float m_PlayTimeFromGameStart;
    private bool m_VideoAdsShow;
    private bool m_FullAdsShow;
    private bool m_IsGamePause;
    
    private static UserDataManager s_Instance;
    /// <summary>
    /// Each construction counts a new session: a stored 4 becomes 5. Saved times come back as whole
    /// seconds because they are written with SetInt.
    /// </summary>
    protected UserDataManager()
    {
        PlayerPrefs.SetInt(k_PlayerPrefSession, this.Session + 1);
        this.m_TotalTime = PlayerPrefs.GetInt(k_PlayerPrefTotalTime, 0);
        this.m_PlayTime = PlayerPrefs.GetInt(k_PlayerPrefPlayTime, 0);
        this.m_SessionDuration = 0;
        this.m_PlayTimeFromGameStart = 0;
        this.m_VideoAdsShow = false;
        this.m_FullAdsShow = false;
        this.m_IsGamePause = false;

        UserPropertiesTracker.Instance.AddSessionCount();
        UserPropertiesTracker.Instance.SetCoinsCountSession(MKCoinManager.Instance.CoinCount);

        MKGameDataManager.Instance.GameStartListeners += this.gameStartCallback;
        MKGameDataManager.Instance.GameOverListeners += this.gameOverCallback;
        PlayerSnake.PlayerSnakeDieListeners += this.playerSnakeDieCallback;
    }

    /// <summary>
    /// Each ad counter reads PlayerPrefs directly and defaults to 0, so it reflects every increment
    /// made by the methods below.
    /// </summary>
    public int BanneradsClickTotal
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefBanneradsClick, 0);
        }
    }
    public int BanneradsShowTotal
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefBanneradsShow, 0);
        }
    }
    public int FulladsClickTotal
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefFullAdsClick, 0);
        }
    }
    public int FulladsFinishTotal
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefFullAdsFinish, 0);
        }
    }
    public int FulladsShowTotal
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefFullAdsShow, 0);
        }
    }
    public int VideoadsClickTotal
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefVideoAdsClick, 0);
        }
    }
    public int VideoadsFinishTotal
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefVideoAdsFinish, 0);
        }
    }
    public int VideoadsShowTotal
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefVideoAdsShow, 0);
        }
    }
    public int Lvl
    {
        get
        {
            return GameConfiguration.Instance.LevelData.Level;
        }
    }
    public int Session 
    {
        get
        {
            return PlayerPrefs.GetInt(k_PlayerPrefSession, 0);
        }
    }
    /// <summary>
    /// Rounded to whole seconds, so 12.4 s reads as 12.
    /// </summary>
    public int SessionDuration 
    {
        get
        {
            return Mathf.RoundToInt(this.m_SessionDuration);
        }
    }
    public int TotalTime 
    {
        get
        {
            return Mathf.RoundToInt(this.m_TotalTime);
        }
    }
    public int PlayTime
    {
        get
        {
            return Mathf.RoundToInt(this.m_PlayTime);
        }
    }
    public int PlayTimeFromStart
    {
        get
        {
            return Mathf.RoundToInt(this.m_PlayTimeFromGameStart);
        }
    }
    /// <summary>
    /// Write-only; while it is true, total time and play time stop growing.
    /// </summary>
    public bool GamePause
    {
        set
        {
            this.m_IsGamePause = value;
        }
    }
    /// <summary>
    /// Checked in order: a game that hasn't started gives MainMenu, then game over, then a visible
    /// continue menu, and anything else is Gameplay. The menu search runs on every read.
    /// </summary>
    public string CurrentScreen
    {
        get
        {
            if (!MKGameDataManager.Instance.IsGameStart())
            {
                return "MainMenu";
            }

            if (MKGameDataManager.Instance.IsGameOver())
            {
                return "GameOverMenu";
            }
            var continueMenu = GameObject.FindObjectOfType<ContinueMenu>();
            if (continueMenu != null && continueMenu.Root.activeSelf)
            {
                return "ContinueMenu";
            }

            return "Gameplay";
        }
    }

    /// <summary>
    /// Created on first read, so the constructor's session bump and event subscriptions happen at
    /// that moment.
    /// </summary>
    public static UserDataManager Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new UserDataManager();
            return s_Instance;
        }
    }
    public void Update()
    {
        // Session duration keeps running through ads and pause; total time does not.
        this.m_SessionDuration += Time.unscaledDeltaTime;
        if (!this.m_VideoAdsShow && !this.m_FullAdsShow && !this.m_IsGamePause)
        {
            this.m_TotalTime += Time.unscaledDeltaTime;
        }
        if (!this.m_VideoAdsShow && !this.m_FullAdsShow && !this.m_IsGamePause)
        {
            // Play time counts only between game start and game over, and it uses scaled time, so
            // a time scale of 0 freezes it even when the game is not paused.
            if (MKGameDataManager.Instance.IsGameStart() && !MKGameDataManager.Instance.IsGameOver())
            {
                this.m_PlayTime += Time.deltaTime;
                this.m_PlayTimeFromGameStart += Time.deltaTime;
            }
        }

        this.m_SaveData++;
        // Only total time and play time are saved here, rounded to whole seconds; time since the
        // last save is stored at the next 60th call.
        if (this.m_SaveData >= 60)
        {
            this.m_SaveData = 0;
            PlayerPrefs.SetInt(k_PlayerPrefTotalTime, this.TotalTime);
            PlayerPrefs.SetInt(k_PlayerPrefPlayTime, this.PlayTime);
        }
    }
    public void VideoadsShow(string i_Reward)
    {
        Debug.LogFormat("UserDataManager.VideoadsShow {0}", i_Reward);
        // Marks a video ad as showing, which pauses total time and play time until VideoadsFinish
        // clears the flag.
        this.m_VideoAdsShow = true;
        PlayerPrefs.SetInt(k_PlayerPrefVideoAdsShow, this.VideoadsShowTotal + 1);
    }
    public void VideoadsFinish(string i_Reward)
    {
        Debug.LogFormat("UserDataManager.VideoadsFinish {0}", i_Reward);
        this.m_VideoAdsShow = false;
        PlayerPrefs.SetInt(k_PlayerPrefVideoAdsFinish, this.VideoadsFinishTotal + 1);
        GameConfiguration.Instance.AdsSettingsData.UpdateRewardAdsData();
    }
    public void VideoadsClick(string i_Reward)
    {
        Debug.LogFormat("UserDataManager.VideoadsClick {0}", i_Reward);
        PlayerPrefs.SetInt(k_PlayerPrefVideoAdsClick, this.VideoadsClickTotal + 1);
    }
    public void FulladsShow()
    {
        Debug.LogFormat("UserDataManager.FulladsShow");
        // Marks a full ad as showing, which pauses total time and play time until FulladsFinish
        // clears the flag.
        this.m_FullAdsShow = true;
        PlayerPrefs.SetInt(k_PlayerPrefFullAdsShow, this.FulladsShowTotal + 1);
    }
    public void FulladsFinish()
    {
        Debug.LogFormat("UserDataManager.FulladsFinish");
        this.m_FullAdsShow = false;
        PlayerPrefs.SetInt(k_PlayerPrefFullAdsFinish, this.FulladsFinishTotal + 1);
        GameConfiguration.Instance.AdsSettingsData.UpdateInterstitialAdsData();
    }
    public void FulladsClick()
    {
        Debug.LogFormat("UserDataManager.FulladsClick");
        PlayerPrefs.SetInt(k_PlayerPrefFullAdsClick, this.FulladsClickTotal + 1);
    }
    public void BanneradsShow()
    {
        Debug.LogFormat("UserDataManager.BanneradsShow");
        PlayerPrefs.SetInt(k_PlayerPrefBanneradsShow, this.BanneradsShowTotal + 1);
    }
    public void BanneradsClick()
    {
        Debug.LogFormat("UserDataManager.BanneradsClick");
        PlayerPrefs.SetInt(k_PlayerPrefBanneradsClick, this.BanneradsClickTotal + 1);
    }
    public void ButtonClick(string i_Name)
    {
        Debug.LogFormat("UserDataManager.ButtonClick {0}", i_Name);
        AnalyticService.Instance.LogEvent("button_click", 
                new Dictionary<string, object>() {
                    { "name", i_Name},
                }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
    }
    public void LevelUp(int i_NewLevel)
    {
        Debug.LogFormat("UserDataManager.LevelUp {0}", i_NewLevel);
        AnalyticService.Instance.LogEvent("level_up", 
            new Dictionary<string, object>() {
                { "value", i_NewLevel },
            }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
    }
    
    private void gameStartCallback()
    {
        // Resets on every game start; the value is reported in the song result and song fail
        // events.
        this.m_PlayTimeFromGameStart = 0;
    }
    private void gameOverCallback(bool i_IsGameWin)
    {
	    // Song name and level stay empty and 0 when nothing is playing or the playing music is not
	    // a known track.
	    string songName = string.Empty;
	    int songLevel = 0;
	    MKAudioManager.MusicPlayData musicPlayData = MKAudioManager.Instance.CurrectMusic;
	    if (musicPlayData != null)
	    {
	        MusicData.MusicTrackData track = GameConfiguration.Instance.MusicData.GetMusicTrack(musicPlayData.Name);
	        if (track != null)
	        {
	            songName = track.Normal;
	            songLevel = GameConfiguration.Instance.MusicData.GetMusicLevel(track.Normal);
	        }
	    }
	
		// Progress is sent as a whole percentage: a progress of 0.734 becomes 73.
		AnalyticService.Instance.LogEvent("song_result", 
            new Dictionary<string, object>() {
                { "name", songName},
                { "level", songLevel},
                { "unlock", "Default"},
		        { "progress", Mathf.RoundToInt(GameManager.ProgressNow() * 100) },
		        { "score", MKScoreManager.Instance.Score },
		        { "playtime", UserDataManager.Instance.PlayTimeFromStart },
		        { "currency", MKCoinManager.Instance.CoinCountFromStart },
	        }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
    }
    
    private void playerSnakeDieCallback(string i_Obstacle)
    {
		// Only deaths by the brick and snakeEat obstacles are reported; other causes send nothing.
		if (i_Obstacle.Equals("brick") || i_Obstacle.Equals("snakeEat"))
        {
	        string songName = string.Empty;
	        int songLevel = 0;
	        MKAudioManager.MusicPlayData musicPlayData = MKAudioManager.Instance.CurrectMusic;
	        if (musicPlayData != null)
	        {
	            MusicData.MusicTrackData track = GameConfiguration.Instance.MusicData.GetMusicTrack(musicPlayData.Name);
	            if (track != null)
	            {
	                songName = track.Normal;
	                songLevel = GameConfiguration.Instance.MusicData.GetMusicLevel(track.Normal);
	            }
	        }
	
			AnalyticService.Instance.LogEvent("song_fail", 
	            new Dictionary<string, object>() {
	                { "name", songName},
	                { "level", songLevel},
	                { "unlock", "Default"},
			        { "progress", Mathf.RoundToInt(GameManager.ProgressNow() * 100) },
			        { "score", MKScoreManager.Instance.Score },
		            { "playtime", UserDataManager.Instance.PlayTimeFromStart },
		            { "currency", MKCoinManager.Instance.CoinCountFromStart },
	                { "challenge", "playerDie"},
			        { "obstacle", i_Obstacle },
		        }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
        }
    }
}
