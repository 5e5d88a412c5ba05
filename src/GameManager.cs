/*
 * Runs the scene's game loop around the shared singletons: on Awake it resets time scale, session
 * flags and per-game config, and in Start it subscribes to restart, game over and level events and
 * registers remote-config defaults. Restarts go through a canvas fade, reinitialise the config,
 * then fire the restart event, which spawns new start and finish prefabs. On game over it logs the
 * level result and may show an interstitial. When a remote-config fetch completes, ad timings, the
 * curved-world switch and each music track's LevelEnd value are overwritten from the fetched
 * values.
 */
using System;
using System.Collections.Generic;
using Evvezo.Utils;
using DG.Tweening;
using Firebase.RemoteConfig;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
    private const float k_PlaceUpdateTime = 0.5f;

    /// <summary>
    /// These keys are used both when registering defaults and when reading fetched values, so each
    /// must match its remote-config parameter name.
    /// </summary>
    public const string k_DelayInSecondsBeforeFirstInterstitialAd = "DelayInSecondsBeforeFirstInterstitialAd";
    public const string k_DelayInSecondsBetweenInterstitialAds = "DelayInSecondsBetweenInterstitialAds";
    public const string k_DefaultMaxGamesBetweenInterstitialAds = "DefaultMaxGamesBetweenInterstitialAds";
    public const string k_DelayInSecondsBetweenRewardedVideoAndInterstitial = "DelayInSecondsBetweenRewardedVideoAndInterstitial";
    public const string k_IsCurvedWorld = "IsCurvedWorld";

    [System.Serializable]
    public class NewLevelData
    {
        public Transform Parent;
        public GameObject FinishPrefab;
        public GameObject StartPrefab;
        public float StartDeltaPosition;
    }

    [System.Serializable]
    public class RestartData
    {
        public CanvasFade CanvasFade;
    }

    public NewLevelData NewLevel;
    public RestartData Restart;

    private float m_PlaceUpdateTimeNow;

    public static float ProgressNow()
    {
        // Fraction of the level covered along z: origin 0, player at 50 and DistanceNow 100 give
        // 0.5; a DistanceNow of 0 makes this float division return infinity or NaN.
        return (PlayerSnake.PlayerPosition.z - PlayerSnake.PlayerOriginPosition.z) / GameConfiguration.Instance.LevelData.DistanceNow;
    }

    private void Awake()
    {
        Application.targetFrameRate = GameConfiguration.Instance.TargetFrameRate;
        Time.timeScale = 1;
        MKGameDataManager.Instance.Reset();
        // On the first access GameConfiguration.Instance already ran InitNewGame inside init, so
        // on that first Awake it runs a second time here.
        GameConfiguration.Instance.InitNewGame();
    }

    void Start()
    {
        MKGameDataManager.Instance.GameRestartListeners += gameRestartCallback;
        MKGameDataManager.Instance.GameOverListeners += gameOverCallback;
        GameConfiguration.Instance.LevelData.LevelFinishListeners += levelFinishCallback;
        GameConfiguration.Instance.LevelData.LevelStartListeners += levelStartCallback;

        FirebaseManager.OnRemoteFetchComplete += FirebaseManager_OnRemoteFetchComplete;
        // Defaults are read from the config fields, so they must be registered before any fetch
        // handler overwrites those fields.
        SetRemoteSettingsDefault();
    }

    private void OnDestroy()
    {
        // The session manager and config are static singletons that outlive this object, so the
        // handlers are removed here to stop them being called on a destroyed manager.
        MKGameDataManager.Instance.GameRestartListeners -= gameRestartCallback;
        MKGameDataManager.Instance.GameOverListeners -= gameOverCallback;
        GameConfiguration.Instance.LevelData.LevelFinishListeners -= levelFinishCallback;
        GameConfiguration.Instance.LevelData.LevelStartListeners -= levelStartCallback;

        FirebaseManager.OnRemoteFetchComplete -= FirebaseManager_OnRemoteFetchComplete;
    }

    void Update()
    {
        m_PlaceUpdateTimeNow += Time.deltaTime;
        // Place table updates begin once more than k_PlaceUpdateTime seconds have accumulated
        // since this object started or the last restart, and do not run while the game is over.
        if (m_PlaceUpdateTimeNow > k_PlaceUpdateTime && !MKGameDataManager.Instance.IsGameOver())
        {
            GameConfiguration.Instance.PlaceTableData.Update();
        }

        // Editor-only shortcut: clears the game-over flag first so the Mediator restart runs on a
        // live session.
        if (Application.isPlaying && Application.isEditor && Input.GetKeyDown(KeyCode.R))
        {
            MKGameDataManager.Instance.SetGameOver(false);
            Mediator.Instance.RestartLevel();
        }

        UserDataManager.Instance.Update();
    }

    public void RestartGame()
    {
        // The fade to full cover runs first; the actual reset happens in RestartFinish when it
        // completes, so the rebuild is hidden.
        Restart.CanvasFade.Fade(1, RestartFinish);
    }

    private void RestartFinish()
    {
        Time.timeScale = 1;
        // The config is reinitialised before GameRestart fires, so restart listeners, including
        // gameRestartCallback, see the new level data; the fade back out comes last.
        MKGameDataManager.Instance.Reset();
        GameConfiguration.Instance.InitNewGame();
        MKGameDataManager.Instance.GameRestart();
        Restart.CanvasFade.Fade(0);
    }

    void gameOverCallback(bool i_IsGameWin)
    {
        // Runs on every game over, whatever i_IsGameWin is, and reports the player's current place
        // and ProgressNow.
        Mediator.Instance.LogLevelFailed(GameConfiguration.Instance.LevelData.Level,
            GameConfiguration.Instance.PlaceTableData.GetPlayerPlaceInfo().Place,
            ProgressNow());

        if (GameConfiguration.Instance.AdsSettingsData.IsCanShowInterstitial)
        {
            AdHelper.Instance.ShowInterstitial();
        }
    }

    void levelStartCallback()
    {
        UserPropertiesTracker.Instance.SetLevel(GameConfiguration.Instance.LevelData.Level);
    }

    void levelFinishCallback()
    {
        GameConfiguration.Instance.Names.InitNewIndexes();
        GameConfiguration.Instance.LevelEnemy.InitNewLevel();

        // After a finished level the start prefab is placed at the player's origin z and the
        // finish prefab at the world origin.
        Instantiate(NewLevel.StartPrefab, new Vector3(0,0,PlayerSnake.PlayerOriginPosition.z), Quaternion.identity, NewLevel.Parent);
        Instantiate(NewLevel.FinishPrefab, Vector3.zero, Quaternion.identity, NewLevel.Parent);
    }

    private void gameRestartCallback()
    {
        m_PlaceUpdateTimeNow = 0;
        Instantiate(NewLevel.StartPrefab, new Vector3(0,0, PlayerSnake.PlayerOriginPosition.z), Quaternion.identity, NewLevel.Parent);
        // After a restart the finish prefab goes to z 99 instead of the world origin.
        Instantiate(NewLevel.FinishPrefab, new Vector3(0, 0, 99), Quaternion.identity, NewLevel.Parent);
    }

    /// <summary>
    /// Fcm init in RemoteConfig
    /// </summary>
    public void SetRemoteSettingsDefault()
    {
        Dictionary<string, object> defaults =
            new Dictionary<string, object>
            {
                { k_DelayInSecondsBeforeFirstInterstitialAd, GameConfiguration.Instance.AdsSettingsData.DelayInSecondsBeforeFirstInterstitialAd},
                { k_DelayInSecondsBetweenInterstitialAds, GameConfiguration.Instance.AdsSettingsData.DelayInSecondsBetweenInterstitialAds},
                { k_DefaultMaxGamesBetweenInterstitialAds, GameConfiguration.Instance.AdsSettingsData.DefaultMaxGamesBetweenInterstitialAds},
                { k_DelayInSecondsBetweenRewardedVideoAndInterstitial, GameConfiguration.Instance.AdsSettingsData.DelayInSecondsBetweenRewardedVideoAndInterstitial},
                { k_IsCurvedWorld, GameConfiguration.Instance.CurveData.IsWork }
            };

        for (int i = 0; i < GameConfiguration.Instance.MusicData.Tracks.Count; i++)
        {
            // Each track adds its Normal string as a key with its LevelEnd as the default value;
            // Dictionary.Add throws if a track key repeats another track or one of the fixed keys
            // above.
            defaults.Add(GameConfiguration.Instance.MusicData.Tracks[i].Normal, GameConfiguration.Instance.MusicData.Tracks[i].LevelEnd);
        }

        FirebaseRemoteConfig.SetDefaults(defaults);
    }

    private void FirebaseManager_OnRemoteFetchComplete()
    {
        Debug.Log("test_remote_config: " + FirebaseManager.Instance.GetStringValueRemoteConfig("test_remote_config"));
        Debug.Log($"remote {nameof(k_DelayInSecondsBeforeFirstInterstitialAd)}: {FirebaseManager.Instance.GetIntValueRemoteConfig(k_DelayInSecondsBeforeFirstInterstitialAd)}");
        Debug.Log($"remote {nameof(k_DelayInSecondsBetweenInterstitialAds)}: {FirebaseManager.Instance.GetIntValueRemoteConfig(k_DelayInSecondsBetweenInterstitialAds)}");
        Debug.Log($"remote {nameof(k_DefaultMaxGamesBetweenInterstitialAds)}: {FirebaseManager.Instance.GetIntValueRemoteConfig(k_DefaultMaxGamesBetweenInterstitialAds)}");
        Debug.Log($"remote {nameof(k_DelayInSecondsBetweenRewardedVideoAndInterstitial)}: {FirebaseManager.Instance.GetIntValueRemoteConfig(k_DelayInSecondsBetweenRewardedVideoAndInterstitial)}");
        Debug.Log($"remote {nameof(k_IsCurvedWorld)}: {FirebaseManager.Instance.GetBoolValueRemoteConfig(k_IsCurvedWorld)}");

        // Fetched values replace the config fields the defaults were taken from, so ad timing
        // reads after this point use the remote values.
        GameConfiguration.Instance.AdsSettingsData.DelayInSecondsBeforeFirstInterstitialAd = FirebaseManager.Instance.GetIntValueRemoteConfig(k_DelayInSecondsBeforeFirstInterstitialAd);
        GameConfiguration.Instance.AdsSettingsData.DelayInSecondsBetweenInterstitialAds = FirebaseManager.Instance.GetIntValueRemoteConfig(k_DelayInSecondsBetweenInterstitialAds);
        GameConfiguration.Instance.AdsSettingsData.DefaultMaxGamesBetweenInterstitialAds = FirebaseManager.Instance.GetIntValueRemoteConfig(k_DefaultMaxGamesBetweenInterstitialAds);
        GameConfiguration.Instance.AdsSettingsData.DelayInSecondsBetweenRewardedVideoAndInterstitial = FirebaseManager.Instance.GetIntValueRemoteConfig(k_DelayInSecondsBetweenRewardedVideoAndInterstitial);
        GameConfiguration.Instance.CurveData.IsWork = FirebaseManager.Instance.GetBoolValueRemoteConfig(k_IsCurvedWorld);

        for (int i = 0; i < GameConfiguration.Instance.MusicData.Tracks.Count; i++)
        {
            // Each track's LevelEnd is read back under the same Normal key it was registered with.
            GameConfiguration.Instance.MusicData.Tracks[i].LevelEnd = FirebaseManager.Instance.GetIntValueRemoteConfig(GameConfiguration.Instance.MusicData.Tracks[i].Normal);
        }
    }
}
