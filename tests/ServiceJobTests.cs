// Jobs of the services and the smaller parts, through their own classes on the engine stand-in.
using System.Collections.Generic;
using System.Linq;
using Evvezo.Utils;
using RenbeVik.GMConsole;
using SnakeEater;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServiceJobTests : EngineTest
{
    /// <summary>An ad network that never answers, as one that hangs.</summary>
    private class SilentProvider : AdsProvider
    {
        public override System.Collections.IEnumerator Initialize(string keyIronsource = "", UserPropertiesTracker userPropertiesTracker = null) { yield break; }
        public override void OnApplicationPaused(bool isPaused) { }
        public override void OnEnabled() { }
        public override bool IsInterstitialReady() { return true; }
        public override bool IsRewardVideoReady() { return true; }
        public override bool IsRewardVideoAvailable() { return true; }
        public override string Name() { return "Silent"; }
        public override void ShowInterstitial() { }
        public override void ShowRewardVideo() { }
        public override void ShowbannerAds(IronSourceBannerSize size, IronSourceBannerPosition position) { }
        public override void ShowBannerAdsPlacement(IronSourceBannerSize size, IronSourceBannerPosition position, string placementName) { }
        public override void HideBannerAds() { }
        public override void DestroyBannerAds() { }
    }

    private static AdHelper adHelper(string i_Key, params string[] i_Providers)
    {
        AdHelper l_Helper = make<AdHelper>("Ads", h => set(h, "adsProviders", i_Providers.ToList()));
        l_Helper.Initialize(i_Key, UserPropertiesTracker.Instance);
        frames(70);
        return l_Helper;
    }

    [Fact]
    public void AdHelperShowsIronSourceAdsCountsThemAndHandlesFailures()
    {
        AdHelper l_Helper = adHelper(string.Empty);
        bool l_Failed = false, l_BannerFailed = false;
        string l_Log = capture(() =>
        {
            l_Helper.ShowRewardVideo(RewardType.Ruby, null, () => l_Failed = true);
            l_Helper.ShowInterstitial();
            l_Helper.ShowBannerAds(RewardType.Ruby, IronSourceBannerPosition.BOTTOM, null, () => l_BannerFailed = true);
            l_Helper.HideBannerAds();
        });
        Assert.Contains("There is no rewarded video provider", l_Log);
        Assert.Contains("There is no interstitial provider", l_Log);
        Assert.True(l_Failed && l_BannerFailed);
        l_Failed = false;
        get<List<AdsProvider>>(l_Helper, "rewardVideoProviders").Add(new SilentProvider());
        get<List<AdsProvider>>(l_Helper, "interstitialProviders").Add(new SilentProvider());
        int l_InterstitialFailures = 0;
        l_Helper.ShowRewardVideo(RewardType.Ruby, null, () => l_Failed = true);
        l_Helper.ShowInterstitial(null, () => l_InterstitialFailures++);
        frames(14 * 60);
        Assert.False(l_Failed);
        l_Helper.ShowInterstitial(null, () => l_InterstitialFailures++);
        frames(61);
        Assert.True(l_Failed && !l_Helper.LoadingRewardVideo);
        frames(10 * 60);
        Assert.Equal(0, l_InterstitialFailures);
        frames(10 * 60);
        Assert.Equal(1, l_InterstitialFailures);
        Engine.DestroyNow(l_Helper.gameObject);

        l_Helper = adHelper("key", AdsIronSource.NAME);
        bool l_Watched = false, l_Closed = false;
        l_InterstitialFailures = 0;
        l_Log = capture(() =>
        {
            l_Helper.ShowRewardVideo(RewardType.Continue, () => l_Watched = true);
            l_Helper.ShowInterstitial(() => l_Closed = true, () => l_InterstitialFailures++);
            l_Helper.ShowBannerAds();
        });
        Assert.True(l_Watched && l_Closed);
        Assert.Equal(new[] { "videoads_show {reward=Continue}", "videoads_finish {reward=Continue}", "fullads_show", "fullads_finish", "bannerads_show" },
            System.Text.RegularExpressions.Regex.Matches(l_Log, @"\[AnalyticService\] (\w+( \{reward=\w+\})?)").Select(m => m.Groups[1].Value));
        Assert.Equal(1, PlayerPrefs.GetInt("UserPropertiesTracker.reward_video_show_count"));
        Assert.Equal(1, PlayerPrefs.GetInt("UserDataManager.FulladsFinishTotal"));
        l_Failed = false;
        // A video that the network fails to show once it has been asked for.
        l_Helper.ShowRewardVideo(RewardType.Ruby, null, () => l_Failed = true);
        set(l_Helper, "openingRewardVideo", true);
        typeof(IronSourceEvents).GetMethod("rewardedVideoShown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { new IronSourceError(520, "show failed") });
        Assert.True(l_Failed);
        frames(20 * 60 + 1);
        Assert.Equal(0, l_InterstitialFailures);
        Engine.DestroyNow(l_Helper.gameObject);

        l_Helper = adHelper(string.Empty, AdsIronSource.NAME);
        l_InterstitialFailures = 0;
        l_Failed = false;
        l_Log = capture(() =>
        {
            l_Helper.ShowRewardVideo(RewardType.Ruby, null, () => l_Failed = true);
            l_Helper.ShowInterstitial(null, () => l_InterstitialFailures++);
        });
        Assert.True(l_Failed);
        Assert.Contains("Opening rewarded video completely failed", l_Log);
        Assert.True(System.Text.RegularExpressions.Regex.Matches(l_Log, "interstitial not loaded").Count >= 3);
        Assert.Equal(1, l_InterstitialFailures);
        frames(20 * 60 + 1);
        Assert.Equal(1, l_InterstitialFailures);
    }

    [Fact]
    public void IapServiceInitialisesPricesAndAnswersPurchases()
    {
        IAPService l_Service = make<IAPService>("Iap");
        string l_Product = "com.snakerace.gem500";
        Assert.Equal("$9.99", l_Service.GetLocalPriceString(l_Product, "$9.99"));
        l_Service.SetListConsumableItem(new List<string> { l_Product });
        l_Service.SetListNonConsumable(new List<string> { "com.snakerace.removeads" });
        string l_Log = capture(() => { l_Service.InitIAPService(); frames(1); });
        Assert.Contains("iap_initial {Value=Successed}", l_Log);
        Assert.Equal("$0.99", l_Service.GetLocalPriceString(l_Product, "$9.99"));

        List<bool> l_Results = new List<bool>();
        l_Log = capture(() => { l_Service.BuyItemWithProductID(l_Product, l_Results.Add); frames(1); });
        Assert.Equal(new[] { false }, l_Results);
        Assert.Contains("PaymentDeclined", l_Log);
        Assert.False(l_Service.IsPurachaseWithProductID(l_Product));
        l_Service.RestorePurchased();
        frames(1);

        List<string> l_Paid = new List<string>();
        IAPService.EventPurchaseSuccess = l_Paid.Add;
        l_Results.Clear();
        IAPUnity.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(l_Product, ProductType.Consumable, "$0.99")));
        IAPService.EventPurchaseSuccess = null;
        Assert.Equal(new[] { true }, l_Results);
        Assert.Equal(new[] { l_Product }, l_Paid);
        l_Results.Clear();
        IAPUnity.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(l_Product, ProductType.Consumable, "$0.99")));
        Assert.Equal(new[] { true }, l_Results);

        Engine.DestroyNow(l_Service.gameObject);
        IAPService l_Unknown = make<IAPService>("Unknown");
        bool? l_Init = null;
        l_Unknown.Init(new List<string> { "no.such.product" }, null, null, i => l_Init = i);
        frames(1);
        Assert.False(l_Init);
        Assert.Equal("$0.50", l_Unknown.GetLocalPriceString("no.such.product", "$0.50"));
        l_Unknown.Init(new List<string> { l_Product }, null, null, i => l_Init = i);
        frames(1);
        l_Results.Clear();
        l_Unknown.BuyItemWithProductID(l_Product, l_Results.Add);
        frames(1);
        Assert.True(l_Init);
        Assert.Equal(new[] { false }, l_Results);
    }

    [Fact]
    public void PlayerDataIsCountedSavedAndSentToAnalytics()
    {
        ExampleRun l_Run = new ExampleRun("run 3;tap;run 2", "{\"UserDataManager.Session\": 3, \"UserDataManager.TotalTime\": 100}");
        Assert.Equal(4, (int)l_Run.Prefs["UserDataManager.Session"]);
        Assert.InRange((int)l_Run.Prefs["UserDataManager.TotalTime"], 102, 104);
        Assert.InRange((int)l_Run.Prefs["UserDataManager.PlayTime"], 1, 2);
        Assert.Equal(1, (int)l_Run.Prefs["MKGameDataManager.GameStartCountTotal"]);
        Assert.True(l_Run.Prefs.ContainsKey("MKGameDataManager.LastSessionTimeFinish"));
        Assert.Equal(1, (int)l_Run.Prefs["UserPropertiesTracker.session_count"]);

        UserDataManager l_User = UserDataManager.Instance;
        MKGameDataManager.Instance.Reset();
        Assert.Equal("MainMenu", l_User.CurrentScreen);
        MKGameDataManager.Instance.SetGameStart();
        Assert.Equal("Gameplay", l_User.CurrentScreen);
        make<ContinueMenu>("Continue", c => c.Root = c.gameObject);
        Assert.Equal("ContinueMenu", l_User.CurrentScreen);
        string l_Log = capture(() => { MKGameDataManager.Instance.SetGameOver(false); l_User.ButtonClick("Play"); l_User.LevelUp(3); });
        Assert.Equal("GameOverMenu", l_User.CurrentScreen);
        Assert.Contains("[AnalyticService] song_result {", l_Log);
        Assert.Contains("[AnalyticService] button_click {name=Play} ALL_EXCLUDE_APPSFLYER", l_Log);
        Assert.Contains("[AnalyticService] level_up {value=3} ALL_EXCLUDE_APPSFLYER", l_Log);
        MKGameDataManager.Instance.Reset();
    }

    [Fact]
    public void MediatorRatesLogsAndRateUsNeedsAStoreId()
    {
        IMediator l_Mediator = Mediator.Instance;
        string l_Log = capture(() => { l_Mediator.RateUs(true); l_Mediator.LogContinueYes(); l_Mediator.LogContinueNo(); l_Mediator.LogLevelStart(4); });
        Assert.Contains("Application.OpenURL market://details?id=com.snakerace.game", l_Log);
        Assert.Contains("RateUs {rateUsValue=True}", l_Log);
        Assert.Contains("MediatorProject.LogContinueYes", l_Log);
        Assert.Contains("MediatorProject.LogContinueNo", l_Log);
        Assert.Contains("MediatorProject.LogLevelStart 4", l_Log);
        Assert.True(l_Mediator.IsRewardVideoReady());
        GameConfiguration.Instance.RateUsData.GooglePlayId = string.Empty;
        l_Log = capture(() => l_Mediator.RateUs(true));
        GameConfiguration.Instance.RateUsData.GooglePlayId = "com.snakerace.game";
        Assert.Contains("Error: MediatorProject-RateUs GooglePlayId is Empty", l_Log);
        Assert.DoesNotContain("OpenURL", l_Log);
    }

    [Fact]
    public void ObjectPoolHandsOutAndTakesBackAndDistanceDestroyerCleansUp()
    {
        GameObject l_Prefab = EngineHost.MakePrefab("Pooled", p => { });
        MKObjectPool l_Pool = make<MKObjectPool>("Pool", p => p.Entries = new List<MKObjectPool.ObjectPoolEntry> { new MKObjectPool.ObjectPoolEntry { Prefab = l_Prefab, Count = 2 } });
        Assert.Equal(2, l_Pool.transform.childCount);
        GameObject l_First = l_Pool.GetObjectForType(l_Prefab), l_Second = l_Pool.GetObjectForType(l_Prefab);
        Assert.False(l_First.activeSelf);
        Assert.Null(l_First.transform.parent);
        Assert.Null(l_Pool.GetObjectForType(l_Prefab, true));
        GameObject l_Third = l_Pool.GetObjectForType(l_Prefab);
        Assert.True(l_Third.activeSelf && l_Third.name == "Pooled" && l_Third != l_First && l_Third != l_Second);
        l_Third.SetActive(true);
        l_Pool.PoolObject(l_Third);
        Assert.False(l_Third.activeSelf);
        Assert.Same(l_Pool.transform, l_Third.transform.parent);
        Assert.Same(l_Third, l_Pool.GetObjectForType("Pooled", true));
        Assert.Null(l_Pool.GetObjectForType("Other", false));

        GameObject l_Camera = new GameObject("Camera") { tag = "MainCamera" };
        l_Camera.AddComponent<Camera>();
        DistanceDestroyer l_Destroyed = make<DistanceDestroyer>("Far");
        l_First.SetActive(true);
        l_First.AddComponent<DistanceDestroyer>().ToPool = true;
        l_Camera.transform.position = new Vector3(0f, 0f, 49f);
        frames(60);
        Assert.True(l_Destroyed != null && l_First.activeSelf);
        l_Camera.transform.position = new Vector3(0f, 0f, 60f);
        frames(52);
        Assert.False(l_First.activeSelf);
        Assert.True(l_Destroyed != null);
        frames(31);
        Assert.True(l_Destroyed == null);
    }

    [Fact]
    public void LayoutScopesCloseTheirGroupsAndRestoreTheGuiState()
    {
        Vector2 l_Scroll = new Vector2(0f, 40f);
        string l_Log = capture(() =>
        {
            using (new Layout.Area(new Rect(0f, 0f, 10f, 10f)))
            using (new Layout.Horizontal())
            using (new Layout.SetColor(new Color(1f, 0f, 0f)))
            {
                using (new Layout.SetColor(new Color(0f, 1f, 0f)))
                using (new Layout.GUIEnabled(false))
                using (new Layout.AlignToCenter())
                {
                    Assert.Equal(2, GUILayout.s_Groups.Count);
                    Assert.False(GUI.enabled);
                }
                Assert.True(GUI.enabled);
                Assert.Equal(new Color(1f, 0f, 0f), GUI.color);
                Layout.Vertical l_Vertical = new Layout.Vertical();
                Layout.Scroll l_ScrollView = Layout.Scroll.ScrollView(ref l_Scroll);
                l_ScrollView.Dispose();
                l_ScrollView.Dispose();
                l_Vertical.Dispose();
                Assert.Equal(new[] { "Horizontal", "Area" }, GUILayout.s_Groups);
            }
        });
        Assert.Equal(new Vector2(0f, 40f), l_Scroll);
        Assert.Empty(GUILayout.s_Groups);
        Assert.Equal(Color.white, GUI.color);
        Assert.DoesNotContain("Error", l_Log);
    }

    [Fact]
    public void BoundsWidenArrowsScrollTheirUvsAndBlink()
    {
        SetBounds l_Ground = make<SetBounds>("Ground");
        Mesh l_GroundMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2f, 2f, 2f)) };
        l_Ground.gameObject.AddComponent<MeshFilter>().sharedMesh = l_GroundMesh;
        l_Ground.SetBoundsFunc();
        Assert.Equal(new Vector3(1000f, 1000f, 0f), l_GroundMesh.bounds.extents);

        Mesh l_ArrowMesh = new Mesh { uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 1f) } };
        SpeedArrow l_Arrow = make<SpeedArrow>("Arrow", a => { a.AnimationSpeed = 0.6f; a.UVScale = 2f; a.MeshFilter = a.gameObject.AddComponent<MeshFilter>(); a.MeshFilter.sharedMesh = l_ArrowMesh; });
        SpeedArrow03 l_Blink = make<SpeedArrow03>("Blink", a =>
        {
            a.MeshColors = Enumerable.Range(0, 3).Select(i => make<MeshColor>("Part" + i, c => c.MeshRenderer = c.gameObject.AddComponent<MeshRenderer>())).ToList();
            a.Animation = new SpeedArrow03.AnimationData { TimeBlink = 0.5f, ColorBlink = Color.white, ColorNormal = new Color(0f, 0f, 0f) };
        });
        frames(1);
        Assert.Equal(2.01f, l_Arrow.MeshFilter.sharedMesh.uv[1].y, 3);
        Assert.Equal(1f, l_ArrowMesh.uv[1].y);
        Assert.Equal(0.01f, l_Blink.MeshColors[0].transform.localPosition.y, 4);
        Assert.Equal(Color.white, l_Blink.MeshColors[0].MeshRenderer.material.color);
        frames(33);
        Assert.Equal(2.34f, l_Arrow.MeshFilter.sharedMesh.uv[1].y, 3);
        Assert.Equal(new Color(0f, 0f, 0f), l_Blink.MeshColors[0].MeshRenderer.material.color);
        Assert.Equal(Color.white, l_Blink.MeshColors[1].MeshRenderer.material.color);
        Assert.Equal(0f, l_Blink.MeshColors[0].transform.localPosition.y, 4);
    }

    [Fact]
    public void ShaderGlobalsFollowTheCameraAndTheBendFollowsTheCurvedWorld()
    {
        GameObject l_Target = new GameObject("Target");
        GameObject l_Camera = new GameObject("Camera") { tag = "MainCamera" };
        l_Camera.transform.position = new Vector3(0f, 6f, -8f);
        l_Camera.AddComponent<Camera>();
        BendControllerRadialHorizontal l_Bend = make<BendControllerRadialHorizontal>("Bend", b => set(b, "m_referenceDirection", l_Target.transform));
        make<CameraSnakeFollow>("Follow", f => { f.Snake = l_Target.transform; f.BendControllerRadial = l_Bend; f.transform.position = new Vector3(0f, 6f, -8f); });
        frames(1);
        l_Target.transform.position = new Vector3(0f, 0f, 10f);
        frames(1);
        Vector4 l_Origin = Shader.GetGlobalVector("_CurveOrigin");
        Assert.Equal(new[] { 0f, 6f, 2f }, new[] { l_Origin.x, l_Origin.y, l_Origin.z });
        Assert.True(Shader.IsKeywordEnabled("BEND_ON"));
        GameConfiguration.Instance.CurveData.IsWork = false;
        Assert.False(Shader.IsKeywordEnabled("BEND_ON"));
        GameConfiguration.Instance.CurveData.IsWork = true;
        Assert.True(Shader.IsKeywordEnabled("BEND_ON"));
    }

    private static GameObject ballPrefab()
    {
        MKGameDataManager.Instance.Reset();
        GameConfiguration.Instance.InitNewGame();
        return EngineHost.MakePrefab("TestBall", p =>
        {
            p.tag = "Snake";
            p.AddComponent<SphereCollider>().isTrigger = true;
            MeshColor l_Color = p.AddComponent<MeshColor>();
            l_Color.MeshRenderer = p.AddComponent<MeshRenderer>();
            p.AddComponent<SnakeBall>().MeshColor = l_Color;
        });
    }

    [Fact]
    public void ASpeedArrowBoostsThePlayerZoomsTheCameraAndSpeedsTheParticles()
    {
        GameObject l_Ball = ballPrefab();
        Camera l_Camera = make<Camera>("Camera", c => { c.tag = "MainCamera"; c.gameObject.AddComponent<CameraShakeZoom>(); });
        ParticleSystem l_Particles = make<SpeedParticles>("Particles", s =>
        {
            s.RateOverTimeKof = 2f;
            s.StartSpeedKof = 3f;
            ParticleSystem l_System = s.gameObject.AddComponent<ParticleSystem>();
            l_System.m_StartSpeed = new ParticleSystem.MinMaxCurve(1f, 2f);
            l_System.m_RateOverTime = new ParticleSystem.MinMaxCurve(10f);
        }).GetComponent<ParticleSystem>();
        PlayerSnake l_Player = make<PlayerSnake>("Player", p => p.BallPrefab = l_Ball);
        make<SpeedArrow>("Arrow", a =>
        {
            a.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            a.MeshFilter = a.gameObject.AddComponent<MeshFilter>();
            a.MeshFilter.sharedMesh = new Mesh();
        }, new Vector3(0f, 0f, 3f));
        frames(1);
        MKGameDataManager.Instance.SetGameStart();
        frames(30);
        Assert.Equal(20f, l_Particles.emission.rateOverTime.constant);
        Assert.Equal(3f, l_Particles.main.startSpeed.constantMin);
        Assert.Equal(1.6f, PlayerSnake.PlayerVelocityKof, 3);
        frames(30);
        Assert.Equal(72f, l_Camera.fieldOfView, 2);
        frames(90);
        Assert.Equal(10f, l_Particles.emission.rateOverTime.constant);
        Assert.Equal(1f, PlayerSnake.PlayerVelocityKof, 3);
        Assert.Equal(60f, l_Camera.fieldOfView, 2);
        Assert.Equal(4, l_Player.BallCount);
        MKGameDataManager.Instance.Reset();
    }

    [Fact]
    public void BricksOfAnotherColourAndOtherSnakesCostABallAndTheLastOneEndsTheGame()
    {
        GameObject l_Ball = ballPrefab();
        List<string> l_Events = new List<string>();
        Snake.SnakeDamageSnakeListener l_Damage = (w, l) => l_Events.Add(w.TypeSnake + " eats " + l.TypeSnake);
        SnakeBall.SnakeBallHitListener l_Hit = (b, c) => l_Events.Add("hit at " + c.transform.position.z);
        PlayerSnake.PlayerSnakeDieListener l_Die = o => l_Events.Add("died on " + o);
        Snake.SnakeDamageSnakeListeners += l_Damage;
        SnakeBall.SnakeBallHitListeners += l_Hit;
        PlayerSnake.PlayerSnakeDieListeners += l_Die;
        try
        {
            PlayerSnake l_Player = make<PlayerSnake>("Player", p => p.BallPrefab = l_Ball);
            GameObject l_Parent = new GameObject("EnemyParent");
            l_Parent.transform.position = new Vector3(0.6f, 0f, 0f);
            EnemySnake l_Enemy = make<EnemySnake>("Enemy", e => { e.BallPrefab = l_Ball; e.transform.SetParent(l_Parent.transform, false); });
            EnemyBox[] l_Bricks = new[] { 2f, 4f, 6f, 8f }.Select(z => make<EnemyBox>("Brick", b =>
            {
                b.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                b.MeshColor = b.gameObject.AddComponent<MeshColor>();
                b.MeshColor.MeshRenderer = b.gameObject.AddComponent<MeshRenderer>();
            }, new Vector3(0f, 0f, z))).ToArray();
            MKGameDataManager.Instance.SetGameStart();
            frames(1);
            Assert.Equal(new[] { "Player eats Enemy", "Enemy eats Player" }, l_Events.OrderByDescending(e => e.StartsWith("Player")));
            Assert.Equal(3, l_Player.BallCount);
            Assert.Equal(3, l_Enemy.BallCount);
            Engine.DestroyNow(l_Parent);
            l_Events.Clear();
            for (int i = 0; i < l_Bricks.Length; i++) set(l_Bricks[i], "m_ColorIndex", i == 0 ? l_Player.ColorIndex : (l_Player.ColorIndex + 1) % 4);
            frames(75);
            Assert.Equal(new[] { "hit at 4", "hit at 6", "hit at 8", "died on brick" }, l_Events);
            Assert.Equal(0, l_Player.BallCount);
            Assert.True(MKGameDataManager.Instance.IsGameOver());
        }
        finally
        {
            Snake.SnakeDamageSnakeListeners -= l_Damage;
            SnakeBall.SnakeBallHitListeners -= l_Hit;
            PlayerSnake.PlayerSnakeDieListeners -= l_Die;
            MKGameDataManager.Instance.Reset();
        }
    }
}
