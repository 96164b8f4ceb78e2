/*
 * Scene tests that build small scenes in code, or load the battle level, then advance Host's
 * simulated clock and assert on the game state that results. Each test first calls Host.Reset,
 * through NewRun, Play.Battle or WaveRun, and the assembly attribute in BattleTests turns off
 * parallel runs because these tests share Host's static state. Shared helpers build the fixtures:
 * WaveScene is registered as level 0 for the wave and ad tests, Shop builds the weapon shop, and
 * Settings builds the settings panel. The waits passed to Host.Seconds are chosen so that each
 * assert runs just after the event it checks and before the next one.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Battle;

public class SceneTests
{
    /// <summary>
    /// Console.Error goes to the returned writer, so a test can read what the game logged there;
    /// SettingsAreKeptAndReadBackAndTheLinkOpens uses it to find the OpenURL line.
    /// </summary>
    static StringWriter NewRun()
    {
        Host.Reset();
        var log = new StringWriter();
        System.Console.SetError(log);
        return log;
    }

    static Vector3 Point(float x, float y, float z) => new Vector3(x, y, z);

    /// <summary>
    /// The collider is centred at y -0.5 and is 1 high, so its top face is the plane y = 0 and it
    /// spans x and z from -20 to 20.
    /// </summary>
    static void Ground() => Make("Ground", null, Point(0, -0.5f, 0)).AddComponent<BoxCollider>().size = Point(40, 1, 40);

    static GameObject Rig() => GameObject.FindGameObjectWithTag("CameraObject");

    /// <summary>
    /// Calls freeze(9) on the PlayerManager of every tank-tagged object and returns those objects,
    /// which the camera tests then measure against.
    /// </summary>
    static GameObject[] Frozen()
    {
        var tanks = GameObject.FindGameObjectsWithTag("tank");
        foreach (var t in tanks) t.GetComponent<PlayerManager>().freeze(9);
        return tanks;
    }

    /// <summary>
    /// Waves.playerBase is taken from "Base 0", which Build(level) must have created.
    /// </summary>
    static void WaveScene(int level)
    {
        Build(level);
        var w = Make("BotsWaves").AddComponent<Waves>();
        w.playerBase = GameObject.Find("Base 0").GetComponent<TankBase>();
        w.waves = new GameObject[2];
        w.wavesEnvironment = new GameObject[2];
        // Integer division by 2 puts i = 0 and 1 into wave 0 and i = 2 and 3 into wave 1, and ??=
        // makes each wave holder on first use, so both waves get two "E" children. Each holder is
        // made inactive after a child is added to it.
        for (int i = 0; i < 4; i++)
            Make("E", (w.waves[i / 2] ??= Make("Wave")).transform).transform.parent.gameObject.SetActive(false);
        w.waveText = w.gameObject.AddComponent<Text>();
        w.healthBar = w.gameObject.AddComponent<RectTransform>();
        w.startButton = Make("Go");
        w.StartAnimation = Host.Prefab(Make("Anim"));
        // The child is named "Text" because the wave test reads the title through Find("Text") on
        // the spawned "Anim(Clone)".
        Make("Text", w.StartAnimation.transform).AddComponent<Text>();
        w.StopAnimation = Host.Prefab(Make("Done"));
        w.gameObject.AddComponent<ADforWaves>().error = Make("AdError");
    }

    static Waves WaveRun()
    {
        NewRun();
        Host.RegisterLevels(WaveScene);
        Application.LoadLevel(0);
        Host.Seconds(3.2f);
        return RunningWaves();
    }

    /// <summary>
    /// Tests look Waves up again after an ad or a level reload, because a reload builds a new Waves
    /// and an older reference then points to a destroyed one.
    /// </summary>
    static Waves RunningWaves() => GameObject.Find("BotsWaves").GetComponent<Waves>();

    [Fact]
    public void WaveHealsAndResetsTheBaseAndEndsWithItsEnemies()
    {
        var w = WaveRun();
        var h = w.playerBase.GetComponent<TankHealth>();
        var p = Play.Tank(false).transform;
        // Before the wave, the base is damaged and the player is moved to x 9. The first asserts
        // expect StartWave to bring the base health back to 30 and, within 1.02 s, to move the
        // player to within 0.5 of the base's SpawnPoint.
        h.takeDamage(10);
        p.position = Point(9, 0.5f, 0);
        w.StartWave();
        Assert.Equal(30, h.health);
        Assert.Equal("Wave 1", GameObject.Find("Anim(Clone)").transform.Find("Text").GetComponent<Text>().text);
        Host.Seconds(1.02f);
        Assert.Equal("wave 1/2", w.waveText.text);
        Assert.True(w.waves[0].activeSelf && !w.startButton.activeSelf);
        Assert.True(Vector3.Distance(p.position, w.playerBase.SpawnPoint.position) < 0.5f);
        // After one of the two enemies in wave 0 is destroyed, the health bar is expected at width
        // 150. After the second, the wave should be over: the start button is back, the wave is
        // inactive and a "Done(Clone)" has been spawned.
        GameObject.Destroy(w.waves[0].transform.GetChild(0).gameObject);
        Host.Frames(2);
        Assert.Equal(150, w.healthBar.sizeDelta.x);
        GameObject.Destroy(w.waves[0].transform.GetChild(0).gameObject);
        Host.Frames(2);
        Assert.True(w.startButton.activeSelf && !w.waves[0].activeSelf && GameObject.Find("Done(Clone)"));

        // Both enemies of wave 1 are destroyed before it starts, so starting it should end it
        // within 1.1 s.
        GameObject.Destroy(w.waves[1].transform.GetChild(0).gameObject);
        GameObject.Destroy(w.waves[1].transform.GetChild(1).gameObject);
        Host.Frame();
        w.StartWave();
        Host.Seconds(1.1f);
        Assert.True(w.startButton.activeSelf && !w.waves[1].activeSelf);
    }

    [Fact]
    public void WatchedAdReloadsIntoTheSameWaveOnlyOnce()
    {
        var w = WaveRun();
        // After the ad reloads the scene, the new Waves is expected to have waveNumber 1, one less
        // than the 2 set here, and to show "wave 2/2". Loading level 0 once more gives waveNumber
        // 0, so the resumed wave is applied only once.
        w.waveNumber = 2;
        w.GetComponent<ADforWaves>().ShowRewardedAd();
        Host.Frames(2);
        var r = RunningWaves();
        Assert.Equal(1, r.waveNumber);
        Assert.Equal("wave 2/2", r.waveText.text);
        r.StartWave();
        Host.Seconds(1.1f);
        Assert.True(r.waves[1].activeSelf);
        Application.LoadLevel(0);
        Host.Frames(2);
        Assert.Equal(0, RunningWaves().waveNumber);
    }

    [Theory]
    [InlineData(true, ShowResult.Skipped)]
    [InlineData(true, ShowResult.Failed)]
    [InlineData(false, ShowResult.Finished)]
    public void UnwatchedAdShowsTheErrorAndKeepsTheScene(bool ready, ShowResult result)
    {
        var w = WaveRun();
        var ad = w.GetComponent<ADforWaves>();
        Host.adReady = ready;
        Host.adResult = result;
        ad.ShowRewardedAd();
        Host.Frames(2);
        Assert.True(ad.error.activeSelf && w);
        Assert.False(PlayerPrefs.HasKey("wave"));
    }

    static Rigidbody Ball(Vector3 at) => Make("Ball", null, at, "ball").AddComponent<SphereCollider>().gameObject.AddComponent<Rigidbody>();

    [Fact]
    public void RedGoalScoresForBlueAndTheNewBallIsFramed()
    {
        NewRun();
        Ground();
        var m = Make("GC", null, Point(0, 0.5f, 0), "GameController").AddComponent<Manager>();
        m.scoreText = m.gameObject.AddComponent<Text>();
        m.ball = Host.Prefab(Ball(default).gameObject);
        // At speed 10, the ball starting at z 6 reaches the goal trigger at z 10 in about 0.4 s,
        // well inside the 2.5 s run.
        Ball(Point(0, 0.5f, 6)).velocity = Point(0, 0, 10);
        var v = Make("Goal", null, Point(0, 0.5f, 10)).AddComponent<Vorota>();
        v.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        v.mn = m;
        // The test name says a red goal scores for blue, which the "0 : 1" assert checks. The new
        // ball must then sit at the GameController's position (0, 0.5, 0).
        v.itsRed = true;
        v.explosion = Host.Prefab(Make("Boom"));
        Make("T", null, Point(0, 0, -8), "tank");
        var cm = Make("Rig").AddComponent<CameraMove>();
        Make("Cam", Make("Pivot", cm.transform).transform);
        cm.CameraMoveSpeed = 10;
        cm.football = true;
        Host.Seconds(2.5f);
        Assert.Equal("0 : 1", m.scoreText.text);
        Assert.True(Vector3.Distance(GameObject.FindGameObjectWithTag("ball").transform.position, m.transform.position) < 0.01f);
        // An expected rig z of -4 is midway between the tank at z -8 and the respawned ball at z
        // 0.
        Assert.Equal(-4, cm.transform.position.z, 1);
    }

    [Fact]
    public void RigCentresOnTanksAndRisesWithTheirSpread()
    {
        Play.Battle();
        var tanks = Frozen();
        Host.Seconds(2);
        var c = Vector3.zero;
        foreach (var t in tanks) c += t.transform.position / tanks.Length;
        Assert.True(Vector3.Distance(c, Rig().transform.position) < 0.1f);
        var cam = Camera.main.transform.position;
        // The expected camera height is 14 plus the largest distance from the tanks' centre times
        // 20/14; a spread of 7 gives 14 + 10 = 24. The health bar must also face the camera to
        // within a dot product of 0.99.
        Assert.Equal(14 + tanks.Max(t => Vector3.Distance(c, t.transform.position)) * 20 / 14, cam.y, 0);
        var bar = GameObject.Find("HealthBar(Clone)").transform;
        Assert.True(Vector3.Dot(bar.forward, (cam - bar.position).normalized) > 0.99f);
    }

    [Fact]
    public void AutoRotateFollowsThePlayerAndShotsAndNitroKick()
    {
        Play.Battle();
        var cm = Rig().GetComponent<CameraMove>();
        var p = Play.Tank(false).transform;
        cm.autoRotate = true;
        Frozen();
        p.position = Point(5, 0.5f, -10);
        p.rotation = Quaternion.Euler(0, 90, 0);
        Host.Seconds(2.5f);
        Assert.True(Vector3.Distance(p.position, cm.transform.position) < 0.1f && Quaternion.Angle(p.rotation, cm.transform.rotation) < 1);
        var cam = Camera.main;
        // After the left ctrl press, the field of view must pass 62 within three frames and be
        // back at 60 after a second. Setting gear 3 is then expected to settle it at 65.
        Host.Press("left ctrl");
        Host.Frames(3);
        Assert.True(cam.fieldOfView > 62);
        Host.Seconds(1);
        Assert.Equal(60, cam.fieldOfView, 0);
        p.GetComponent<TankMove>().SetGearValue(3);
        Host.Seconds(2);
        Assert.Equal(65, cam.fieldOfView, 0);
    }

    static (WeaponBuyButton, WeaponSetObjectComponent) Shop(int price, bool wall)
    {
        NewRun();
        Ground();
        if (wall) Make("Wall", null, Point(0, 0.5f, 2)).AddComponent<BoxCollider>();
        Make("coins").AddComponent<Text>();
        var ws = Make("Player").AddComponent<WeaponSet>();
        // The ghost sits at z 2, and the optional wall in Shop is placed on that same spot to
        // block the placement.
        var ghost = Make("Ghost", ws.transform, Point(0, 0, 2));
        var s = ws.weapoonSetObj = Make("Preview", ghost.transform, Point(0, 0.5f, 0)).AddComponent<WeaponSetObjectComponent>();
        (s.parentObject = ghost).SetActive(false);
        s.weaponObjects = new[] { s.gameObject.AddComponent<MeshRenderer>() };
        s.green = new Material();
        s.red = new Material();
        var shop = Make("Button").AddComponent<WeaponBuyButton>();
        shop.buyBox = Make("BuyBox", Make("GunBuyCanvas").transform).AddComponent<WeaponBuyButton>();
        shop.buyBox.gameObject.SetActive(false);
        shop.weaponPrice = price;
        shop.weapon = Host.Prefab(Make("Turret"));
        Host.Frame();
        shop.SendBuyBoxInfo();
        Host.Seconds(0.2f);
        return (shop, s);
    }

    [Fact]
    public void ShopBuyPlacesTheWeaponForItsPriceDenyCloses()
    {
        var (shop, s) = Shop(50, false);
        var box = shop.buyBox.gameObject;
        Assert.True(box.activeSelf && s.parentObject.activeSelf);
        Assert.Same(s.green, s.weaponObjects[0].material);
        shop.buyBox.Buy();
        Host.Frame();
        // The coin count drops from 150 plus the price to 150; the theory below checks that a
        // failed buy leaves the player's money at 200. The turret must appear at the ghost's spot
        // (0, 0, 2).
        Assert.Equal("150", GameObject.Find("coins").GetComponent<Text>().text);
        Assert.True(GameObject.Find("Turret(Clone)").transform.position == Point(0, 0, 2));
        Assert.False(box.activeSelf || s.parentObject.activeSelf);
        shop.SendBuyBoxInfo();
        Host.Seconds(0.2f);
        Assert.True(s.parentObject.activeSelf);
        shop.buyBox.Deny();
        Assert.False(box.activeSelf || s.parentObject.activeSelf);
    }

    [Theory]
    [InlineData(250, false)]
    [InlineData(50, true)]
    public void TooFewCoinsOrABlockedSpotBuysNothing(int price, bool wall)
    {
        var (shop, s) = Shop(price, wall);
        Assert.Same(wall ? s.red : s.green, s.weaponObjects[0].material);
        shop.buyBox.Buy();
        Host.Frame();
        Assert.Equal(200, s.player.GetComponent<WeaponSet>().money);
        Assert.Null(GameObject.Find("Turret(Clone)"));
    }

    [Fact]
    public void CountdownTicksThenTheFightStartsAndTransitionSwaps()
    {
        // Advancing only 0.4 s leaves the countdown at "3", unlike the default 3.2 s of
        // Play.Battle. After 1 s, 1 s and 0.7 s more, 3.1 s in all, the UI, camera and fight
        // objects must all be active.
        Play.Battle(0.4f);
        var s = GameObject.Find("Starting").GetComponent<Starting>();
        Assert.Equal("3", s.text.text);
        Assert.False(s.UI.activeSelf || s.cam.activeSelf || s.fight.activeSelf);
        Host.Seconds(1);
        Assert.Equal("2", s.text.text);
        Host.Seconds(1);
        Assert.Equal("1", s.text.text);
        Host.Seconds(0.7f);
        Assert.True(s.UI.activeSelf && s.cam.activeSelf && s.fight.activeSelf);
        var tr = Make("Tr").AddComponent<Transition>();
        tr.FX = Host.Prefab(Make("FX"));
        tr.f = Make("Hud");
        (tr.t = Make("Menu")).SetActive(false);
        tr.Play();
        Assert.NotNull(GameObject.Find("FX(Clone)"));
        Host.Seconds(0.4f);
        Assert.True(tr.f.activeSelf);
        Host.Seconds(0.2f);
        Assert.True(tr.t.activeSelf && !tr.f.activeSelf);
    }

    [Fact]
    public void MenuLoadsLevelsNowOrTwoSecondsLater()
    {
        NewRun();
        SmallMenu m = null;
        string log = "";
        // The loader appends each level index to log and makes a new SmallMenu, so m always refers
        // to the menu of the last load.
        Host.RegisterLevels(l => { log += l; m = Make("Menu").AddComponent<SmallMenu>(); });
        Application.LoadLevel(2);
        Host.Frame();
        m.NextLevel();
        Host.Frame();
        m.Menu();
        Host.Frame();
        m.SetLevel(3);
        Host.Frame();
        // With wait set, SetLevel(1) must not have loaded anything at 1.9 s but must have loaded
        // by 2.1 s.
        m.wait = true;
        m.SetLevel(1);
        Host.Seconds(1.9f);
        Assert.Equal("2203", log);
        Host.Seconds(0.2f);
        Assert.Equal("22031", log);
    }

    static settings Settings()
    {
        var s = Make("Settings").AddComponent<settings>();
        var g = s.gameObject;
        s.fpsCounter = g.AddComponent<Toggle>();
        s.tanksTracksFX = g.AddComponent<Toggle>();
        s.graphics = g.AddComponent<Dropdown>();
        s.difficulty = g.AddComponent<Dropdown>();
        // The value 9 is written before the first frame, so the asserts can tell whether the
        // component's start-up code overwrote the dropdown.
        s.difficulty.value = 9;
        Host.Frame();
        return s;
    }

    [Fact]
    public void SettingsAreKeptAndReadBackAndTheLinkOpens()
    {
        var log = NewRun();
        var s = Settings();
        Assert.True(!s.fpsCounter.isOn && s.tanksTracksFX.isOn);
        Assert.Equal(1, s.difficulty.value);
        s.Fps(true);
        s.tankTrack(false);
        s.SetGraphics(2);
        s.OpenURL();
        // A second panel built in the same run must read back the values the first one stored.
        s = Settings();
        Assert.True(s.fpsCounter.isOn && !s.tanksTracksFX.isOn);
        Assert.Equal(2, s.graphics.value);
        Assert.Contains("OpenURL http", log.ToString());
    }

    [Theory]
    [InlineData(0, 0.5f, 0)]
    [InlineData(1, 0f, 1)]
    [InlineData(2, 0.3f, 9)]
    public void DifficultyChoiceMapsToTheBotDelayAndBack(int choice, float delay, int shown)
    {
        NewRun();
        PlayerPrefs.SetFloat("delay", 0.3f);
        Settings().SetDifficulty(choice);
        Assert.Equal(delay, PlayerPrefs.GetFloat("delay"));
        Assert.Equal(shown, Settings().difficulty.value);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FpsCounterShowsOnlyWhenEnabled(bool on)
    {
        NewRun();
        Settings().Fps(on);
        var f = Make("FPS", Make("Counter").transform).AddComponent<FPS>();
        f.textMin = f.textMax = f.textAvg = f.gameObject.AddComponent<Text>();
        f.textFPS = Make("Text").AddComponent<Text>();
        Host.Seconds(1.2f);
        Assert.Equal(on, f && f.textFPS.text.StartsWith("FPS: "));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void TracksLeaveFadingDustUnlessTrackFxIsOff(int fx)
    {
        Play.Battle(1);
        PlayerPrefs.SetInt("trackFX", fx);
        Host.Seconds(2.3f);
        var right = GameObject.Find("right").transform;
        Host.Press("right");
        Host.Seconds(0.5f);
        var dust = GameObject.Find("Stamp(Clone)");
        Assert.Equal(fx == 1, right.GetChild(0).gameObject.activeSelf);
        Assert.Equal(fx == 1, right.GetComponent<tacksCreate>() && dust);
        if (fx == 0) return;
        float a = dust.GetComponent<SpriteRenderer>().color.a;
        Host.Seconds(0.2f);
        Assert.True(dust.GetComponent<SpriteRenderer>().color.a < a);
        Host.Seconds(1);
        Assert.False(dust);
    }

    [Fact]
    public void EffectsMoveAlongPointsSpinBlinkPushAndTeleport()
    {
        NewRun();
        var mover = Make("Mover").AddComponent<Track>();
        // At speed 10 for 0.6 s the mover covers about 6 units: 4 units along the first leg to (0,
        // 0, 4), then about 2 units toward (4, 0, 4). That leaves z at 4 and x between 0 and 4,
        // facing +x.
        mover.trackline = new[] { default, Point(0, 0, 4), Point(4, 0, 4), default }.Select(p => Make("P", null, p).transform).ToArray();
        var wheel = Make("Wheel").AddComponent<TrackWheel>();
        wheel.speed = 1;
        mover.speed = 10;
        var blink = Make("Blink").AddComponent<MatFresh>();
        var mr = blink.gameObject.AddComponent<MeshRenderer>();
        blink.one = new Material();
        blink.two = new Material();
        var rb = Make("Crate", null, Point(0.5f, 0, 0)).AddComponent<Rigidbody>();
        rb.gameObject.AddComponent<BoxCollider>();
        Make("Boom").AddComponent<boomPhisics>();
        var tank = Make("Tank", null, Point(20, 0, 0), "tank").AddComponent<CharacterController>();
        Make("Buffer", null, Point(20, 0, 0)).AddComponent<buffer>().gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Host.Seconds(0.6f);
        var at = mover.transform.position;
        Assert.True(at.z == 4 && at.x > 0 && at.x < 4 && mover.transform.forward == Vector3.right);
        // A forward y of 0.5 means the wheel has pitched by about 30 degrees, since asin 0.5 =
        // 30°.
        Assert.Equal(0.5f, wheel.transform.forward.y, 1);
        Assert.Same(blink.one, mr.material);
        Assert.True(rb.velocity.x > 0.4f);
        // The tank standing in the buffer trigger at x 20 is expected at exactly (0, 4, 0), while
        // the crate beside the blast at the origin is expected to move off along +x.
        Assert.True(tank.transform.position == Point(0, 4, 0));
    }

    [Fact]
    public void FlyerMovesToItsTargetAndGoesWithin2AndAHalf()
    {
        NewRun();
        var f = Make("Flyer").AddComponent<TranslateToPoint>();
        f.speed = 100;
        f.target = Make("Target", null, Point(20, 0, 0)).transform;
        Host.Seconds(1.6f);
        // An x of about 16 after 1.6 s is 10 units a second. At that rate the flyer is within 2.5
        // of the target at x 20 from 1.75 s, so it must be destroyed by 1.9 s.
        Assert.Equal(16, f.transform.position.x, 0);
        Host.Seconds(0.3f);
        Assert.False(f);
    }
}
