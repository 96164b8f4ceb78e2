/*
 * Driving tests put the player tank into a battle and steer it with the keyboard through Host,
 * with the touch buttons of mobileInput, or with the GearSlider, then measure speed, yaw, the aim
 * marker and the fire button's reload fill. Speed is measured after a settling second; gear 2 at
 * the default speed gives 8 units per second. Touch must be called before any mobileInput call, as
 * it switches the host to a mobile platform.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DrivingTests
{
    // Side-on by default, so the bots ahead on the z axis stay out of the way.
    static Transform Begin(float yaw = 90)
    {
        Play.Battle();
        Transform t = Play.Tank(false).transform;
        t.rotation = Quaternion.Euler(0, yaw, 0);
        return t;
    }

    static float Speed(Transform t)
    {
        // One second lets the tank reach steady speed; the distance over the next half second is
        // doubled, so 4 units reads as 8 per second.
        Host.Seconds(1);
        Vector3 p = t.position;
        Host.Seconds(0.5f);
        return Vector3.Distance(p, t.position) * 2;
    }

    static GearSlider Slider(float y)
    {
        GearSlider s = GameObject.Find("GearSlider").GetComponent<GearSlider>();
        // -100 and 100 lie beyond both ends of the slider, giving gear 0 and nitro; -30 gives gear
        // 1, half of gear 2's speed.
        s.OnDrag(new PointerEventData { position = new Vector2(0, y) });
        return s;
    }

    // The scene's buttons call mobileInput, which the host reaches on a mobile platform.
    static mobileInput Touch()
    {
        Host.mobilePlatform = true;
        return GameObject.Find("UI").GetComponent<mobileInput>();
    }

    static float Fill() => GameObject.Find("FireButton").GetComponent<Image>().fillAmount;

    static void Tap(string key)
    {
        Host.Press(key);
        Host.Frame();
        Host.Release(key);
    }

    [Fact]
    public void TankDrivesAtSpeedTimesGearTurnsWhileHeldLandsLevelsAndStopsAtTheLedge()
    {
        Transform t = Begin();
        // Gear 2 times the default speed gives 8 per second.
        Assert.Equal(8, Speed(t), 0.2);
        Host.Press("right");
        Host.Seconds(0.5f);
        // Half a second of right turns the tank from 90 to about 175 degrees.
        Assert.InRange(t.eulerAngles.y, 165, 185);
        Host.Release("right");
        Host.Frames(3);
        float yaw = t.eulerAngles.y;
        Host.Seconds(0.5f);
        Assert.Equal(yaw, t.eulerAngles.y, 0.01);

        // Started at x 45, 3 units up, with the body tilted 20 degrees, to check landing,
        // levelling and the ledge stop.
        t.position = new Vector3(45, 3, 0);
        t.rotation = Quaternion.Euler(0, 90, 0);
        Transform body = t.Find("Body");
        body.localRotation = Quaternion.Euler(20, 0, 0);
        Host.Seconds(3);
        Assert.InRange(t.position.x, 47, 50);
        Assert.Equal(0.5, t.position.y, 0.05);
        Assert.True(body.up.y > 0.999f);

        // Set before copying, so the copy at x 30 is static too and must stay there.
        t.GetComponent<TankMove>().Static = true;
        Transform still = Object.Instantiate(t.gameObject, new Vector3(30, 0.5f, 0), t.rotation).transform;
        Host.Seconds(1);
        Assert.Equal(30, still.position.x, 0.01);
    }

    // The helper comes on while the marker is on an enemy and the gun is loaded; a gun box then
    // hides the base flak, which launches nothing.
    [Theory, InlineData(false, false), InlineData(true, false), InlineData(true, true)]
    public void DoubleTapFlipsWithTheLineOrWithTheHelperFiresInstead(bool helper, bool gunBox)
    {
        // Faces +z, toward the bot ahead.
        Transform t = Begin(0);
        if (helper)
        {
            // Two seconds load the gun before the turn away and back.
            Host.Seconds(2);
            t.rotation = Quaternion.Euler(0, 180, 0);
            Host.Frame();
            t.rotation = Quaternion.identity;
            Host.Frame();
        }
        if (gunBox)
            t.GetComponent<TankEffects>().NewFlak(1);
        GameObject line = t.Find("line").gameObject;
        float yaw = t.eulerAngles.y;
        Tap("right");
        Host.Frame();
        Tap("right");
        // The line appears on the second tap and is gone half a second later.
        Assert.True(line.activeSelf);
        Host.Seconds(0.5f);
        Assert.False(line.activeSelf);
        // Only the helper without a gun box fires at the bot; a flip turns 60 to 120 degrees,
        // while firing leaves yaw within 30.
        Assert.Equal(helper && !gunBox, Play.Tank(true).GetComponent<TankHealth>().health < 8);
        if (helper)
            Assert.InRange(t.eulerAngles.y - yaw, 0, 30);
        else
            Assert.InRange(t.eulerAngles.y - yaw, 60, 120);
    }

    [Fact]
    public void TurnButtonsTurnWhileHeldAndADoubleTapFlips()
    {
        Transform t = Begin(270);
        mobileInput input = Touch();
        input.RotateChange(-1);
        // Half a second of the left button turns from 270 to about 185 degrees.
        Host.Seconds(0.5f);
        input.RotateChange(0);
        Assert.InRange(t.eulerAngles.y, 175, 195);
        // The pause keeps the held turn out of the double tap that follows.
        Host.Seconds(0.5f);
        for (int i = 0; i < 2; i++)
        {
            input.RotateChange(1);
            Host.Frame();
            input.RotateChange(0);
            Host.Frame();
        }
        Assert.True(t.Find("line").gameObject.activeSelf);
    }

    /// <summary>
    /// The opposite key one frame later, or the same key 25 frames later, after the window.
    /// </summary>
    [Theory, InlineData("left", 1), InlineData("right", 25)]
    public void NoFlipByTheOppositeKeyOrAfterTheWindow(string second, int gap)
    {
        Transform t = Begin();
        Tap("right");
        Host.Frames(gap);
        Tap(second);
        Assert.False(t.Find("line").gameObject.activeSelf);
    }

    [Fact]
    public void SliderGearZeroStopsNitroDoublesSpeedAndLettingGoDropsToGearTwo()
    {
        Transform t = Begin();
        GameObject nitro = t.Find("nitro").gameObject;
        Slider(-100);
        // Gear 0 stops the tank.
        Assert.Equal(0, Speed(t), 0.1);
        GearSlider s = Slider(100);
        // Nitro doubles the speed to 16 and widens the field of view from 60 to 65.
        Assert.Equal(16, Speed(t), 0.3);
        Assert.True(nitro.activeSelf);
        Assert.Equal(65, Camera.main.fieldOfView, 0.5);
        s.OnPointerUp(new PointerEventData());
        Assert.Equal(8, Speed(t), 0.2);
        Assert.False(nitro.activeSelf);
        Assert.Equal(2, s.value);
        Assert.Equal(60, Camera.main.fieldOfView, 0.5);
    }

    [Fact]
    public void LettingGoBelowNitroKeepsTheChosenGear()
    {
        Transform t = Begin();
        Slider(-30).OnPointerUp(new PointerEventData());
        // Gear 1 gives half of 8.
        Assert.Equal(4, Speed(t), 0.2);
    }

    [Fact]
    public void TheSliderGoesBackToGearTwoForTheRespawnedTank()
    {
        Begin();
        GearSlider s = Slider(-100);
        Play.Tank(false).GetComponent<TankHealth>().takeDamage(99);
        // The tank respawns after about 5 seconds, so 5.5 s is past it.
        Host.Seconds(5.5f);
        Assert.Equal(2, s.value);
    }

    [Fact]
    public void GearZeroHalvesTheTurnRate()
    {
        Transform t = Begin();
        Slider(-100);
        Host.Press("right");
        Host.Seconds(0.5f);
        // Gear 0 turns 38 to 48 degrees in half a second, about half the turn of the first test.
        Assert.InRange(t.eulerAngles.y - 90, 38, 48);
    }

    [Fact]
    public void FireKeyLaunchesTheShellKicksTheCameraAndFillsTheReloadImage()
    {
        Transform t = Begin();
        // Two seconds load the gun before firing.
        Host.Seconds(2);
        t.GetComponent<TankEffects>().BulletSpeedMultiplier = 2;
        Tap("left ctrl");
        Transform s = GameObject.Find("Shell(Clone)").transform;
        Assert.Same(t.GetComponent<PlayerManager>(), s.GetComponent<bullet>().shooter);
        float x = s.position.x;
        Host.Frames(3);
        // The shot kicks the field of view above 62.
        Assert.True(Camera.main.fieldOfView > 62);
        Assert.InRange(Fill(), 0, 0.1);
        Host.Frames(3);
        Assert.Equal(4, s.position.x - x, 0.1);
        Host.Seconds(2);
        // Two seconds refill the reload image.
        Assert.True(Fill() >= 1);
    }

    [Fact]
    public void TheFireButtonLaunchesAShellAndTheCooldownBlocksTheNext()
    {
        Begin();
        mobileInput input = Touch();
        Host.Seconds(2);
        input.FireChange(true);
        input.FireChange(false);
        // Half a second of cooldown leaves the fill between 0.2 and 0.4; a second shot would have
        // reset it near 0.
        Host.Seconds(0.5f);
        input.FireChange(true);
        Host.Frame();
        Assert.InRange(Fill(), 0.2, 0.4);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void RapidGunHitsTheEnemyInItsRayEachRateWhileFiring(bool touch)
    {
        Transform t = Begin(0);
        mobileInput input = touch ? Touch() : null;
        t.GetComponent<TankEffects>().NewFlak(1);
        TankHealth bot = Play.Tank(true).GetComponent<TankHealth>();
        if (touch) input.FireChange(true); else Host.Press("left ctrl");
        Host.Seconds(0.5f);
        // Half a second of fire takes the bot from 8 to 3 or 4.
        Assert.InRange(bot.health, 3, 4);
        if (touch) input.FireChange(false); else Host.Release("left ctrl");
        int left = bot.health;
        Host.Seconds(0.3f);
        // Once firing stops, the bot loses no more health.
        Assert.Equal(left, bot.health);
    }

    [Fact]
    public void AimMarkerSitsOnTheHitRedOnAnEnemyGreenOnATeamMateFaintElsewhere()
    {
        Transform t = Begin(0);
        SpriteRenderer aim = t.Find("aim").GetComponent<SpriteRenderer>();
        Host.Frame();
        Assert.Equal(Color.red, aim.color);
        // The bot's near face is 0.5 ahead of its centre, and the marker sits 0.1 off the face.
        Assert.Equal(Play.Tank(true).transform.position.z - 0.6, aim.transform.position.z, 0.01);
        t.rotation = Quaternion.Euler(0, 180, 0);
        Host.Frame();
        Assert.Equal(Color.green, aim.color);
        // Facing back, the marker turns green on a team mate at z -17.9.
        Assert.Equal(-17.9, aim.transform.position.z, 0.01);
        Battle.Make("Wall", null, new Vector3(0, 0.5f, -12)).AddComponent<BoxCollider>();
        t.rotation = Quaternion.identity;
        Host.Frame();
        Assert.Equal(new Color(0, 0, 0, 0.1f), aim.color);
        // The wall's near face is at -12.5, and the marker sits 0.1 off it at -12.6.
        Assert.Equal(-12.6, aim.transform.position.z, 0.01);
    }
}
