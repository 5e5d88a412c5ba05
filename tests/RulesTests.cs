// The rules the jobs rest on, each part through the game's own classes and GameConfiguration.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelRulesTests : EngineTest
{
    private static _Game.LevelData levelData(int i_Level, bool i_IsLevelFinish = false)
    {
        _Game.LevelData l_LevelData = GameConfiguration.Instance.LevelData;
        l_LevelData.Level = i_Level;
        l_LevelData.InitNewGame(i_IsLevelFinish);
        return l_LevelData;
    }

    [Fact]
    public void LevelDataPicksTheLevelsDifficultyAndItsVelocity()
    {
        _Game.LevelData l_LevelData = levelData(1);
        Assert.Equal(60f, l_LevelData.DistanceNow);
        Assert.Equal(9f, l_LevelData.GetVelocity(30f), 3);
        PlayerSnake.PlayerPosition = PlayerSnake.PlayerOriginPosition = Vector3.zero;
        Assert.InRange(l_LevelData.DifficultData.GetBrickCount(), 1, 3);
        Assert.InRange(l_LevelData.DifficultData.GetEmptyZone(), 3, 5);
    }

    [Fact]
    public void LevelsBetweenTwoAreInterpolatedAndPastTheLastTheLastStands()
    {
        DifficultData l_Between = levelData(3).DifficultData;
        Assert.Equal(80f, l_Between.Distance, 3);
        Assert.Equal(12f, l_Between.Velocity.Max, 3);
        Assert.Equal(5, l_Between.BrickRowCountBegin.Chance1);
        Assert.Equal(0.975f, l_Between.EnemySnake.VelocityZKof, 3);
        Assert.Equal(100f, levelData(5).DistanceNow);
        Assert.Equal(150f, levelData(12).DistanceNow);
    }

    [Fact]
    public void AFinishedLevelSpeedsTheEnemiesUpOnce()
    {
        levelData(1, true);
        Assert.Equal(0.95f * 1.05f, levelData(1, true).DifficultData.EnemySnake.VelocityZKof, 4);
        Assert.Equal(0.95f, levelData(1).DifficultData.EnemySnake.VelocityZKof, 4);
    }

    [Fact]
    public void BrickCountAndEmptyZoneFollowTheProgress()
    {
        DifficultData l_Difficult = levelData(1).DifficultData.Clone();
        l_Difficult.BrickRowCountBegin = new DifficultData.BrickRowCountChance(0, 0, 5, 0, 0);
        l_Difficult.BrickRowCountFinish = new DifficultData.BrickRowCountChance(0, 0, 0, 0, 5);
        l_Difficult.RowEmptyBegin = new MKRangeValue { Min = 2, Max = 2 };
        l_Difficult.RowEmptyFinish = new MKRangeValue { Min = 6, Max = 6 };
        PlayerSnake.PlayerOriginPosition = Vector3.zero;
        PlayerSnake.PlayerPosition = Vector3.zero;
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(3, l_Difficult.GetBrickCount()));
        PlayerSnake.PlayerPosition = new Vector3(0f, 0f, 60f);
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(5, l_Difficult.GetBrickCount()));
        PlayerSnake.PlayerPosition = new Vector3(0f, 0f, 30f);
        Assert.Equal(4, l_Difficult.GetEmptyZone());
        Assert.Equal(1, new DifficultData.BrickRowCountChance(0, 0, 0, 0, 0).GetCountEnemyRow());
        PlayerSnake.PlayerPosition = Vector3.zero;
    }

    [Fact]
    public void MusicTrackFollowsTheLevelAndTheTrackOrder()
    {
        MusicData l_Music = GameConfiguration.Instance.MusicData;
        System.Func<int, string> l_TrackAt = i => { GameConfiguration.Instance.LevelData.Level = i; return l_Music.GetMusicTrack().Normal; };
        Assert.Equal("Track1", l_TrackAt(5));
        Assert.Equal("Track2", l_TrackAt(6));
        Assert.Equal("Track2", l_TrackAt(40));
        Assert.Same(l_Music.Tracks[0], l_Music.GetMusicTrack("Track1Fast"));
        Assert.Equal(2, l_Music.GetMusicLevel("Track2Fast"));
        Assert.Equal(1, l_Music.GetMusicLevel("Unknown"));
        l_TrackAt(1);
    }
}

public class PlaceTableTests : EngineTest
{
    private static Snake snake<T>(float i_Z) where T : Snake
    {
        GameObject l_Object = new GameObject(typeof(T).Name);
        l_Object.transform.position = new Vector3(0f, 0f, i_Z);
        l_Object.SetActive(false);
        return l_Object.AddComponent<T>();
    }

    [Fact]
    public void SnakesRankByZDeadOnesLastAndTheLevelFinishKeepsThePlayer()
    {
        PlaceTableData l_Table = new PlaceTableData();
        Snake l_Player = snake<PlayerSnake>(5f), l_Ahead = snake<EnemySnake>(10f), l_Behind = snake<EnemySnake>(0f);
        foreach (Snake l_Snake in new[] { l_Player, l_Ahead, l_Behind }) call(l_Table, "snakeSpawnCallback", l_Snake);
        Assert.Equal(new[] { 1, 0, 2 }, l_Table.PlaceInfos.Select(p => p.Place));

        call(l_Table, "snakeDieCallback", l_Ahead);
        Assert.Equal(new[] { 0, 2, 1 }, l_Table.PlaceInfos.Select(p => p.Place));
        Assert.False(l_Table.TableCompleted);

        call(l_Table, "snakeFinishCallback", l_Player);
        call(l_Table, "snakeFinishCallback", l_Behind);
        Assert.Equal(new[] { 1, 0, 2 }, l_Table.PlaceInfos.Select(p => p.FinishPlace));
        Assert.True(l_Table.TableCompleted);

        call(l_Table, "levelFinishCallback");
        Assert.Same(l_Player, l_Table.PlaceInfos.Single().Snake);
        Assert.False(l_Table.GetPlayerPlaceInfo().IsFinished);
        l_Table.Update();
        Assert.Equal(0, l_Table.GetPlaceInfo(l_Player).Place);
    }
}

public class DataRulesTests : EngineTest
{
    [Fact]
    public void ColorsGoToThePlayerFirstThenEnemiesInTurnAndSchemesMoveOn()
    {
        ColorData l_Color = JsonUtility.FromJson<ColorData>(JsonUtility.ToJson(GameConfiguration.Instance.Color));
        l_Color.ColorSchemes.Add(new ColorData.ColorSchemeData());
        l_Color.Init();
        l_Color.InitNewIndexes();
        int l_Player = l_Color.GetPlayerColor();
        int[] l_Enemies = Enumerable.Range(0, 6).Select(i => l_Color.GetNewSnakeColorIndex()).ToArray();
        Assert.Equal(4, l_Enemies.Take(3).Append(l_Player).Distinct().Count());
        Assert.Equal(l_Enemies.Take(3), l_Enemies.Skip(3));
        Assert.Contains(l_Color.GetRandomUsedSnake(), l_Enemies.Append(l_Player));

        List<ColorData.ColorSchemeData> l_Schemes = new List<ColorData.ColorSchemeData>();
        for (int i = 0; i < 4; i++)
        {
            l_Schemes.Add(l_Color.GetColorScheme());
            call(l_Color, i % 2 == 0 ? "gameOverCallback" : "levelFinishCallback", i % 2 == 0 ? new object[] { false } : new object[0]);
        }
        Assert.Equal(3, l_Schemes.Take(3).Distinct().Count());
        Assert.Same(l_Schemes[0], l_Schemes[3]);
        Assert.Equal(l_Player, l_Color.GetPlayerColor());
        Assert.NotEqual(l_Player, l_Color.GetNewSnakeColorIndex());
        l_Color.TestColorSchemeIndex = 4;
        Assert.Same(l_Color.ColorSchemes[1], l_Color.GetColorScheme());
    }

    [Fact]
    public void InterstitialsWaitForTheirDelaysTheRewardGapAndTheGameCount()
    {
        AdsSettingsData l_Ads = JsonUtility.FromJson<AdsSettingsData>("{\"m_DelayInSecondsBeforeFirstInterstitialAd\": 10, \"m_DelayInSecondsBetweenInterstitialAds\": 30, "
            + "\"m_DefaultMaxGamesBetweenInterstitialAds\": 1, \"m_DelayInSecondsBetweenRewardedVideoAndInterstitial\": 20}");
        l_Ads.Init();
        System.Action l_GameStart = () => { MKGameDataManager.Instance.Reset(); MKGameDataManager.Instance.SetGameStart(); };
        frames(1, 11f);
        l_GameStart();
        Assert.False(l_Ads.IsCanShowInterstitial);
        l_GameStart();
        Assert.True(l_Ads.IsCanShowInterstitial);

        l_Ads.UpdateInterstitialAdsData();
        l_GameStart();
        l_GameStart();
        frames(1, 11f);
        Assert.False(l_Ads.IsCanShowInterstitial);
        frames(1, 20f);
        Assert.True(l_Ads.IsCanShowInterstitial);

        l_Ads.UpdateRewardAdsData();
        frames(1, 19f);
        Assert.False(l_Ads.IsCanShowInterstitial);
        frames(1, 2f);
        Assert.True(l_Ads.IsCanShowInterstitial);

        l_Ads.DelayInSecondsBetweenInterstitialAds = 90;
        Assert.Equal(90, PlayerPrefs.GetInt("AdsSettingsData.DelayInSecondsBetweenInterstitialAds"));
        l_Ads.Init();
        Assert.Equal(90, l_Ads.DelayInSecondsBetweenInterstitialAds);
    }

    [Fact]
    public void ScoreAddsSetsResetsAndSavesTheBest()
    {
        MKScoreManager l_Score = MKScoreManager.Instance;
        List<int> l_Scores = new List<int>(), l_Bests = new List<int>();
        l_Score.SetScoreListeners += l_Scores.Add;
        l_Score.SetBestScoreListeners += l_Bests.Add;
        l_Score.ResetScore();
        int l_Best = l_Score.BestScore;
        l_Score.AddScore(l_Best + 5);
        l_Score.AddScore();
        l_Score.SetScore(3);
        Assert.Equal(l_Best + 6, l_Score.Score);
        Assert.Equal(l_Best + 6, PlayerPrefs.GetInt("MKScoreManager.bestScore"));
        Assert.Equal(new[] { l_Best + 5, l_Best + 6 }, l_Bests);
        l_Score.ResetScore();
        Assert.Equal(0, l_Score.Score);
        Assert.Equal(new[] { 0, l_Best + 5, l_Best + 6, 0 }, l_Scores);
        Assert.Equal(l_Best + 6, l_Score.BestScore);
    }

    [Fact]
    public void BallCountZoomGrowsPastTheStartUpToItsMax()
    {
        CameraData.CameraZoomBallCountData l_Zoom = new CameraData.CameraZoomBallCountData { IsWork = true, ZoomBallStart = 5, ZoomMultiple = 1.1f, ZoomMax = 1.3f };
        Assert.Equal(1f, l_Zoom.GetZoom(5));
        Assert.Equal(1.21f, l_Zoom.GetZoom(7), 4);
        Assert.Equal(1.3f, l_Zoom.GetZoom(20), 4);
        l_Zoom.IsWork = false;
        Assert.Equal(1f, l_Zoom.GetZoom(7));
    }

    [Fact]
    public void PathGivesPointsBackFromItsEndAndForgetsOldOnes()
    {
        PathData l_Path = new PathData();
        l_Path.AddFirstPoint(Vector3.zero);
        l_Path.AddPoint(new Vector3(0f, 0f, 10f));
        l_Path.AddPoint(new Vector3(0f, 0f, 20f));
        Assert.Equal(15f, l_Path.GetPointBack(5f).z, 4);
        Assert.Equal(5f, l_Path.GetPointBack(15f).z, 4);
        Assert.Equal(5f, l_Path.GetPoint(5f).z, 4);
        Assert.Equal(Vector3.zero, l_Path.GetPointBack(25f));
        for (int i = 3; i <= 15; i++) l_Path.AddPoint(new Vector3(0f, 0f, i * 10f));
        Assert.Equal(110f, l_Path.Distance, 3);
        Assert.Equal(Vector3.zero, l_Path.GetPointBack(115f));
    }

    [Fact]
    public void RateUsShowsAfterEnoughStartsUntilAnswered()
    {
        RateUsData l_RateUs = new RateUsData { GameStartCountToShow = 2 };
        l_RateUs.Init();
        call(l_RateUs, "gameStartCallback");
        Assert.False(l_RateUs.IsShowRateUs());
        call(l_RateUs, "gameStartCallback");
        Assert.True(l_RateUs.IsShowRateUs());
        l_RateUs.RateUsAction(false);
        Assert.False(l_RateUs.IsShowRateUs());
        l_RateUs.Init();
        l_RateUs.RateUsAction(true);
        call(l_RateUs, "gameStartCallback");
        call(l_RateUs, "gameStartCallback");
        Assert.False(l_RateUs.IsShowRateUs());
        Assert.Equal(0, PlayerPrefs.GetInt("RateUsData.ShowRateUs", 1));
    }
}
