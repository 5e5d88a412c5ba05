// The jobs that run in the example's scenes, each through a run of the example as its own process.
using System.Linq;
using Xunit;

public class SceneJobTests
{
    private const string k_ToFinish = "seed 1;run 3;tap;steer 1;run 0.25;steer 0;";

    [Fact]
    public void SplashLoadsTheGameAdditivelyThenUnloadsItself()
    {
        ExampleRun l_Run = new ExampleRun("run 1;objects Splash;objects PlayerSnake;run 4;objects Splash;objects PlayerSnake");
        Assert.Single(l_Run.Positions("SplashImage"));
        Assert.Single(l_Run.Positions("PlayerSnake"));
        Assert.True(l_Run.Index("object SplashImage") < l_Run.Index("object PlayerSnake"));
    }

    [Fact]
    public void GameStartsFromTheSavedLevelAndATap()
    {
        ExampleRun l_Run = new ExampleRun("seed 1;run 3;objects Finish;objects PlayerSnake;tap;run 0.5;objects PlayerSnake", "{\"LevelData.Level\": 5}");
        Assert.Equal(100f, l_Run.Positions("Finish")[0][2]);
        Assert.Equal(0f, l_Run.Positions("PlayerSnake")[0][2]);
        Assert.True(l_Run.Positions("PlayerSnake")[1][2] > 3f);
        Assert.True(l_Run.Has("Ads - IronSource Init") && l_Run.Has("playMusic: Track1") && l_Run.Has("remote k_IsCurvedWorld: True"));
        Assert.Contains("MediatorProject.LogLevelStart 5", l_Run.Output);
    }

    [Fact]
    public void RaceStartsTheLevelTheEnemiesRunAndDodgeAndTheCameraFollows()
    {
        ExampleRun l_Run = new ExampleRun(k_ToFinish + "run 4;objects Snake;objects Main Camera");
        float[] l_Player = l_Run.Positions("PlayerSnake")[0];
        Assert.Contains("MediatorProject.LogLevelStart 1", l_Run.Output);
        Assert.Contains("UserProperty level: 1", l_Run.Output);
        Assert.Equal(2f, l_Player[0]);
        Assert.Equal(l_Player[2] - 8f, l_Run.Positions("Main Camera")[0][2], 2);
        float[][] l_Enemies = new[] { l_Run.Positions("EnemySnake1")[0], l_Run.Positions("EnemySnake2")[0] };
        Assert.All(l_Enemies, e => Assert.True(e[2] > 25f));
        Assert.True(l_Enemies[0][0] != -4f || l_Enemies[1][0] != 4f);
    }

    [Fact]
    public void PickupsGrowTheSnakeCreditCoinsAndTheArrowBoosts()
    {
        ExampleRun l_Run = new ExampleRun("seed 1;run 3;tap;run 1.7;objects");
        ExampleRun l_Missed = new ExampleRun("seed 1;run 3;tap;steer 1;run 0.25;steer 0;run 1.45;objects PlayerSnake");
        float[] l_Player = l_Run.Positions("PlayerSnake")[0];
        Assert.Equal(6, l_Run.Positions("SnakeBall(Clone)").Count(p => p[0] == 0f && p[2] > l_Player[2] - 6f));
        Assert.True(l_Run.Has("object PickupParticle") && l_Run.Has("object CoinParticle") && l_Run.Has("object CoinPickup"));
        Assert.True((int)l_Run.Prefs["MKCoinManager.CoinCount"] >= 1);
        Assert.True(l_Player[2] > l_Missed.Positions("PlayerSnake")[0][2] + 1f);
    }

    [Fact]
    public void TheLastBallLostEndsTheGameWithAnInterstitial()
    {
        ExampleRun l_Run = new ExampleRun("seed 1;run 3;tap;run 4;objects Main Camera;run 1;objects Main Camera",
            i_RemoteConfig: "{\"DelayInSecondsBeforeFirstInterstitialAd\": 0, \"DelayInSecondsBetweenRewardedVideoAndInterstitial\": 0}");
        Assert.Contains("obstacle=brick", l_Run.Output);
        Assert.True(l_Run.Index("song_fail") < l_Run.Index("LogLevelFailed 1 2"));
        Assert.True(l_Run.Index("LogLevelFailed 1 2") < l_Run.Index("fullads_show"));
        Assert.Contains("song_result", l_Run.Output);
        float[][] l_Camera = l_Run.Positions("Main Camera");
        Assert.Equal(l_Camera[0][2], l_Camera[1][2]);
    }

    [Fact]
    public void TheFinishSavesTheNextLevelAndPlacesTheNextOne()
    {
        ExampleRun l_Run = new ExampleRun(k_ToFinish + "run 8;objects");
        Assert.Contains("MediatorProject.LogLevelFinished 1 0", l_Run.Output);
        Assert.Contains("level_up {value=2}", l_Run.Output);
        Assert.Contains("MediatorProject.LogLevelStart 2", l_Run.Output);
        Assert.Equal(2, (int)l_Run.Prefs["LevelData.Level"]);
        float l_Start = l_Run.Positions("LevelStart(Clone)")[0][2];
        Assert.InRange(l_Start, 58f, 62f);
        Assert.Equal(l_Start + 70f, l_Run.Positions("Finish(Clone)")[0][2], 1);
        Assert.DoesNotContain("object Enemy", l_Run.Output);
        Assert.DoesNotContain("object SideWall", l_Run.Output);
    }

    [Fact]
    public void RestartPutsEverythingBack()
    {
        ExampleRun l_Run = new ExampleRun("seed 1;run 3;tap;run 5;key R;run 2;objects");
        Assert.Contains("MediatorProject.RestartLevel", l_Run.Output);
        Assert.Equal(new[] { 0f, 0f, 0f }, l_Run.Positions("PlayerSnake")[0]);
        Assert.Equal(-8f, l_Run.Positions("Main Camera")[0][2]);
        Assert.Equal(0f, l_Run.Positions("LevelStart(Clone)")[0][2]);
        Assert.Equal(60f, l_Run.Positions("Finish(Clone)")[0][2]);
        Assert.Empty(l_Run.Positions("Finish"));
        Assert.Empty(l_Run.Positions("LevelStart"));
        Assert.DoesNotContain("object Enemy", l_Run.Output);
        Assert.Equal(4, l_Run.Positions("SnakeBall(Clone)").Length);
    }

    [Fact]
    public void RemoteConfigValuesAreAppliedAndSaved()
    {
        ExampleRun l_Run = new ExampleRun("run 4", i_RemoteConfig:
            "{\"IsCurvedWorld\": false, \"DelayInSecondsBetweenInterstitialAds\": 5, \"Track1\": 3, \"test_remote_config\": \"hello\"}");
        Assert.Contains("test_remote_config: hello", l_Run.Output);
        Assert.Contains("remote k_IsCurvedWorld: False", l_Run.Output);
        Assert.Equal(0, (int)l_Run.Prefs["CurveData.IsWork"]);
        Assert.Equal(5, (int)l_Run.Prefs["AdsSettingsData.DelayInSecondsBetweenInterstitialAds"]);
        Assert.Equal(30, (int)l_Run.Prefs["AdsSettingsData.DelayInSecondsBeforeFirstInterstitialAd"]);
        Assert.Equal(3, (int)l_Run.Prefs["MusicTrackData.LevelEndTrack1"]);
    }

    [Fact]
    public void AdsDemoButtonsShowAdsAndCountThem()
    {
        ExampleRun l_Run = new ExampleRun("load AdsScene;run 2;click AdsManagerDemo.OnClickHideBanner;click AdsManagerDemo.OnClickVideoAds;objects GemText;"
            + "click AdsManagerDemo.OnClickIntertitialAds;objects GemText;click AdsManagerDemo.OnClickBannerAdsTop;click AdsManagerDemo.OnClickBack;run 0.1;objects UIDemo");
        Assert.Contains("Error: no active AdsManagerDemo.OnClickHideBanner", l_Run.Output);
        Assert.Equal(new[] { "100", "200" }, System.Text.RegularExpressions.Regex.Matches(l_Run.Output, "GemText.*text \"(\\d+)\"").Select(m => m.Groups[1].Value));
        Assert.True(l_Run.Index("videoads_show") < l_Run.Index("videoads_finish"));
        Assert.True(l_Run.Index("fullads_show") < l_Run.Index("fullads_finish"));
        Assert.Contains("object UIDemoSceme", l_Run.Output);
        foreach (string l_Key in new[] { "VideoadsShowTotal", "VideoadsFinishTotal", "FulladsShowTotal", "FulladsFinishTotal", "BanneradsShowTotal" })
        {
            Assert.Equal(1, (int)l_Run.Prefs["UserDataManager." + l_Key]);
        }
    }

    [Fact]
    public void IapDemoShowsPricesAndADeclinedPurchaseLeavesTheGems()
    {
        ExampleRun l_Run = new ExampleRun("load IapScene;run 0.5;objects Text;click IAPManagerDemo.OnClickBuy1500;run 0.5;objects GemText;click IAPManagerDemo.OnClickBack;run 0.1;objects UIDemo;"
            + "click UIDemoSceme.OnClickIapScene;run 0.1;click IAPManagerDemo.OnClickBuy500;run 0.5");
        Assert.Contains("object Gem500Text at (0.00, 0.00, 0.00) text \"$0.99\"", l_Run.Output);
        Assert.Contains("object Gem2000Text at (0.00, 0.00, 0.00) text \"$3.99\"", l_Run.Output);
        Assert.Contains("object RemoveAdsText at (0.00, 0.00, 0.00) text \"$1.99\"", l_Run.Output);
        Assert.Contains("[IAPService : ] PaymentDeclined", l_Run.Output);
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(l_Run.Output, "buy iap consumable False").Count);
        Assert.DoesNotContain("text \"1500\"", l_Run.Output);
        Assert.Contains("object UIDemoSceme", l_Run.Output);
    }

    [Fact]
    public void DemoMenuLoadsEachDemoScene()
    {
        ExampleRun l_Run = new ExampleRun("load DemoScene;click UIDemoSceme.OnClickAdsScene;run 0.1;objects Demo;load DemoScene;click UIDemoSceme.OnClickIapScene;run 0.1;objects Demo;"
            + "load DemoScene;click UIDemoSceme.OnClickAnalyticScene;run 0.1;objects");
        string l_Analytic = l_Run.Output.Substring(l_Run.Output.IndexOf("object IAPManagerDemo") + 1);
        Assert.Contains("object AdsManagerDemo", l_Run.Output);
        Assert.All(l_Analytic.Split('\n').Where(l => l.StartsWith("object ")), l => Assert.StartsWith("object Services", l));
    }
}
