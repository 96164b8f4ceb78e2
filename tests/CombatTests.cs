/*
 * Play-mode combat tests start a battle with Play.Battle, step time with Host (frames, seconds,
 * key presses) and then check health, positions and scene objects. The static helpers look objects
 * up by name, freeze tanks, fire the player's gun, and spawn shells owned by a chosen tank. Most
 * tests call Still before moving tanks with Place, so driving and bot logic don't shift the placed
 * tanks. Bots and Shell query the live scene each time they are read, so they only work after
 * Play.Battle and while the player tank exists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    static GameObject Named(string name) => GameObject.Find(name);
    static GameObject Player => Play.Tank(false);
    /// <summary>
    /// Only tanks whose PlayerManager has bot set; sorting by x makes index 0 and 1 name the same
    /// bots in every test.
    /// </summary>
    static GameObject[] Bots => GameObject.FindGameObjectsWithTag("tank").Where(t => t.GetComponent<PlayerManager>().bot).OrderBy(t => t.transform.position.x).ToArray();
    static TankHealth Health(GameObject g) => g.GetComponent<TankHealth>();
    static PlayerManager ManagerOf(GameObject g) => g.GetComponent<PlayerManager>();
    /// <summary>
    /// The prefab of the player's first gun, so it fails once the player tank is gone.
    /// </summary>
    static GameObject Shell => Player.GetComponent<TankMove>().AllFire[0].Bullet;
    static Vector3 Spot(float x, float z) => new Vector3(x, 0.5f, z);
    static void Place(GameObject g, float x, float z) => g.transform.position = Spot(x, z);
    static GameObject Base(int i) => Named("Base " + i);
    static FlagDefend Flag => Named("CapturePoint").GetComponent<FlagDefend>();

    /// <summary>
    /// With bots false only the player is frozen, so the bots' BotII logic keeps running. Boxes is
    /// disabled here, and GameObject.Find does not find inactive objects, so tests that need Boxes
    /// look it up before calling Still.
    /// </summary>
    static void Still(bool bots = true)
    {
        // The box spot between the spawns would stop shots and block the bots' sight.
        Named("Boxes").SetActive(false);
        foreach (var t in GameObject.FindGameObjectsWithTag("tank"))
            if (bots || !ManagerOf(t).bot)
            {
                var b = t.GetComponent<BotII>();
                if (b) b.enabled = false;
                t.GetComponent<TankMove>().SetGearValue(0);
            }
    }

    static void Shoot()
    {
        // The key is held for exactly one frame.
        Host.Press("left ctrl");
        Host.Frame();
        Host.Release("left ctrl");
    }

    static bool Wait(string name)
    {
        while (!Named(name) && Time.time < 30) Host.Frame();
        return Named(name);
    }

    static bullet Launch(GameObject by, Vector3 at, int damage, float yaw = 0)
    {
        // The copy's owner is the manager of by, so team checks on the hit treat it as that tank's
        // shot.
        var s = Object.Instantiate(Shell, at, Quaternion.Euler(0, yaw, 0)).GetComponent<bullet>();
        s.Shot(damage, 50, 0, 0, ManagerOf(by));
        return s;
    }

    [Theory]
    [InlineData(1, 7, 5)]
    [InlineData(0, 8, 8)]
    public void ShellHurtsOnlyTheOtherTeamButSplashPushesAll(int team, int splash, int direct)
    {
        Play.Battle();
        Still();
        var b = Bots;
        foreach (var t in b) ManagerOf(t).CommandID = team;
        Player.GetComponent<TankMove>().AllFire[0].explosionForce = 10;
        Host.Seconds(2);
        // The furthest bot z after settling, plus 0.1, so only a real push moves both bots past
        // it.
        float z = b.Max(t => t.transform.position.z) + 0.1f;
        Shoot();
        Host.Seconds(2);
        // The order follows Bots' sort by x, so splash is b[0] and direct is b[1].
        Assert.Equal(new[] { splash, direct }, b.Select(t => Health(t).health));
        Assert.All(b, t => Assert.True(t.transform.position.z > z));
        Assert.True(Named("Explosion(Clone)"));
    }

    [Fact]
    public void TimedShellSplitsIntoPartsThatKeepTheShooter()
    {
        Play.Battle();
        Still();
        var p = Player;
        var b = Bots;
        // b[1] is moved out of the way, and the player stands at x -6, where the part offset by -3
        // from the shell at x -3 is headed.
        Place(b[1], 20, 16);
        Place(p, -6, 15.9f);
        // Each part carries damage 3, so the player's drop from 8 to 5 means exactly one part hit.
        var parts = Host.Prefab(Battle.Make("Parts"));
        parts.AddComponent<Parts>();
        foreach (int x in new[] { -3, 3 })
        {
            var part = Battle.Make("Part", parts.transform, new Vector3(x, 0, 0)).AddComponent<bullet>();
            part.speed = 50;
            part.damage = 3;
            part.ExplosionEffect = Shell.GetComponent<bullet>().ExplosionEffect;
        }
        // The shell is owned by b[1] and ends after 0.1 s, handing its shooter to the parts it
        // splits into; b[0] staying at 8 shows the parts still count as a team mate's shots.
        var s = Launch(b[1], Spot(-3, 8), 1);
        s.newBullet = parts;
        s.DestroyTime = 0.1f;
        Host.Seconds(1.5f);
        // A destroyed Unity object compares as false.
        Assert.False(s);
        Assert.Equal(5, Health(p).health);
        Assert.Equal(8, Health(b[0]).health);
    }

    [Fact]
    public void MineWaitsForATank()
    {
        Play.Battle();
        Still();
        var p = Player;
        var b = Bots[0];
        p.GetComponent<TankEffects>().Mine(0);
        Shoot();
        // The player drives off before the mine settles, so only the bot ends up on it.
        Place(p, 10, -16);
        Host.Seconds(1);
        var m = Named("Mine(Clone)");
        Assert.Equal(-15.9f, m.transform.position.z, 0.1f);
        Place(b, 1, -15.9f);
        Host.Seconds(0.1f);
        Assert.False(m);
        // The mine costs 4 of the bot's 8 health.
        Assert.Equal(4, Health(b).health);
    }

    [Fact]
    public void FreezerStopsTheTankForFreezeTime()
    {
        // No Still here, so the player keeps driving along z, and the shell is fired from 4 units
        // ahead facing back at it.
        Play.Battle();
        var p = Player;
        var s = Launch(Bots[0], p.transform.position + Vector3.forward * 4, 1, 180);
        s.isFreezer = true;
        s.freezeTime = 1;
        Host.Seconds(0.6f);
        float z = p.transform.position.z;
        // Frozen: z must not change over this half second.
        Host.Seconds(0.5f);
        Assert.Equal(z, p.transform.position.z, 0.01f);
        // After freezeTime 1 has run out, the tank moves forward again.
        Host.Seconds(1);
        Assert.True(p.transform.position.z > z + 0.3f);
    }

    [Fact]
    public void DamageAndHealsShowOnTheBarAndDeathLeavesAWreck()
    {
        Play.Battle(3.5f);
        var p = Player;
        var h = Health(p);
        h.takeDamage(3);
        // 3 damage leaves 5 of 8, so the bar fills 5 / 8 = 0.625.
        Assert.Equal(0.625f, h.healthBar.bar.fillAmount, 0.001f);
        Assert.Equal("5", h.healthBar.healthText.text);
        var pop = Named("Popup(Clone)").transform.GetChild(0);
        Assert.Equal("-3", pop.GetComponent<UnityEngine.UI.Text>().text);
        float y = pop.position.y;
        Host.Frames(5);
        Assert.True(pop.position.y > y);
        // A heal of 9 on 5 would give 14, but health is capped at 8.
        h.takeDamage(-9);
        Assert.Equal(8, h.health);
        // 8 damage on 8 health kills; the tank is removed a frame later.
        h.takeDamage(8);
        Host.Frame();
        Assert.False(p);
        Assert.True(Named("Wreck(Clone)"));
        Assert.DoesNotContain(ManagerOf(p), Named("GameController").GetComponent<Manager>().players);
    }

    [Theory]
    [InlineData("tank", false)]
    [InlineData("base", true)]
    public void ShieldAbsorbsOneHitButLetsAHealThrough(string tag, bool keeps)
    {
        Play.Battle();
        var g = tag == "tank" ? Player : Base(0);
        var h = Health(g);
        // Starting from H: 2 damage gives H-2, the heal given through the shield gives H-1 = hp,
        // and the 3-damage hit is absorbed.
        int hp = h.health - 1;
        h.takeDamage(2);
        g.GetComponent<TankEffects>().Shield();
        h.takeDamage(-1);
        h.takeDamage(3);
        Assert.Equal(hp, h.health);
        Assert.Equal(keeps, h.shield);
        Assert.Equal(keeps, g.GetComponent<TankEffects>().ShieldFX.activeSelf);
        Assert.Equal(keeps, h.healthBar.protectectImage.activeSelf);
        // A base keeps its shield and stays at hp; a tank's shield is used up, so the second hit
        // leaves hp - 3.
        h.takeDamage(3);
        Assert.Equal(keeps ? hp : hp - 3, h.health);
    }

    [Fact]
    public void BoxesDropAtTheSpawnPointsUpToFiveAndSkipATakenSpot()
    {
        Play.Battle();
        // Looked up before Still, which disables Boxes and would hide it from Named.
        var c = Named("Boxes").GetComponent<EffectCreator>();
        Still();
        c.gameObject.SetActive(true);
        // At one box every 0.3 s, 4 seconds would give about 13, so a count of 5 checks the cap.
        c.CreateTime = 0.3f;
        Host.Seconds(4);
        var boxes = GameObject.FindGameObjectsWithTag("upBox");
        Assert.Equal(5, boxes.Length);
        // Spawn points sit at y 3, so a box's x and z lifted to 3 must match one of them.
        Vector3 Above(GameObject x) => new Vector3(x.transform.position.x, 3, x.transform.position.z);
        Assert.All(boxes, x => Assert.Contains(Above(x), c.SpawnPoints.Select(s => s.position)));
        Assert.All(boxes.Take(3), x => Assert.Equal(0.5f, x.transform.position.y, 0.01f));
        // The fourth box finds the first under its spot, so it lands on the second.
        Assert.Equal(Above(boxes[1]), Above(boxes[3]));
        Assert.Equal(1.5f, boxes[3].transform.position.y, 0.01f);
    }

    [Theory]
    [InlineData(false, 12, 3)]
    [InlineData(true, 8, 4)]
    public void BoxGivesAPlayerANewBodyButABotOnlyBreaksIt(bool bot, int hp, float speed)
    {
        Play.Battle();
        // Read before Still disables Boxes, for the same lookup reason.
        var box = Named("Boxes").GetComponent<EffectCreator>().EffectObjects[1];
        Still();
        var t = bot ? Bots[0] : Player;
        var m = t.GetComponent<TankMove>();
        box = Object.Instantiate(box, t.transform.position + t.transform.forward * 3, Quaternion.identity);
        // Gear 2 drives the tank into the box placed 3 units ahead.
        m.SetGearValue(2);
        Host.Seconds(1);
        Assert.False(box);
        // The player's new body gives 12 health and speed 3; a bot keeps its 8 health and speed 4
        // and only breaks the box.
        Assert.Equal(hp, Health(t).health);
        Assert.Equal(speed, m.speed);
        Assert.Equal(!bot, t.GetComponent<TankEffects>().Bodys[1].activeSelf);
    }

    [Fact]
    public void BotChasesTheNearestEnemyThenStopsAndFires()
    {
        Play.Battle();
        // Only the player is frozen; the bot drives freely.
        Still(false);
        var p = Player;
        var b = Bots[0];
        Host.Seconds(4.8f);
        var at = b.transform.position;
        // Between 4 and 15 units: close enough to fire but not on top of the player.
        Assert.InRange(Vector3.Distance(at, p.transform.position), 4, 15);
        Host.Seconds(0.3f);
        // Moved less than 0.1 in 0.3 s, so it has stopped.
        Assert.True(Vector3.Distance(at, b.transform.position) < 0.1f);
        Assert.True(Health(p).health < 8);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BotGoesForTheFlagWhenTheBaseIsShielded(bool shielded)
    {
        Play.Battle();
        Still(false);
        Place(Player, -45, 45);
        var b = Bots[0];
        Place(b, 20, -20);
        // Base 0 is the player's team base, the bot's enemy.
        if (shielded) Base(0).GetComponent<TankEffects>().Shield();
        Host.Seconds(3.5f);
        var at = b.transform.position;
        // The bot ends nearer the flag than the enemy base only when that base is shielded.
        Assert.Equal(shielded, Vector3.Distance(at, Flag.transform.position) < Vector3.Distance(at, Base(0).transform.position));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BotPatrolsOrIdlesInPeace(bool patrol)
    {
        Play.Battle();
        Still(false);
        Place(Player, -45, -45);
        var b = Bots[0];
        Place(b, 40, 45);
        Host.Frame();
        b.GetComponent<BotII>().PatrolEnabled = patrol;
        Host.Seconds(1);
        // Only a patrolling bot moves more than 1 from its placed spot within a second.
        Assert.Equal(patrol, Vector3.Distance(Spot(40, 45), b.transform.position) > 1);
    }

    static float FirstShot(int difficulty)
    {
        Play.Battle(1);
        var s = new GameObject().AddComponent<settings>();
        // The component is disabled and used only for SetDifficulty.
        s.enabled = false;
        s.SetDifficulty(difficulty);
        Host.Seconds(2.2f);
        // Only the player is frozen, so the first shell seen is a bot's.
        Still(false);
        Wait("Shell(Clone)");
        return Time.time;
    }

    [Fact]
    public void BotWaitsTheDifficultyDelayBeforeFiring() => Assert.Equal(0.5f, FirstShot(0) - FirstShot(1), 0.05f);

    [Fact]
    public void TurretTurnsToTheNearestEnemyAndFires()
    {
        Play.Battle();
        Still();
        var shell = Shell;
        var e = Bots[0];
        // The enemy stands 6 units along +x from the turret at (0, -4).
        Place(e, 6, -4);
        var t = Battle.Make("Turret", null, Spot(0, -4), "tank");
        t.AddComponent<CharacterController>().height = 1;
        var body = Battle.Make("Body", t.transform).transform;
        t.AddComponent<TankPhysics>().body = body;
        var f = Battle.Make("base flak", body).AddComponent<Fire>();
        f.isBot = true;
        f.Bullet = shell;
        f.bulletSpeed = 100;
        f.damage = 2;
        f.bulletSpawnPoint = Battle.Make("Spawn", f.transform, new Vector3(0, 0.3f, 1)).transform;
        var m = t.AddComponent<TankMove>();
        // dontForwardMoving keeps the turret in place so it only turns.
        m.isBot = m.dontForwardMoving = true;
        t.AddComponent<PlayerManager>();
        var g = t.AddComponent<GunII>();
        g.body = body;
        g.f = f;
        g.rayPoint = f.bulletSpawnPoint;
        Host.Seconds(3);
        // Facing within about 8 degrees of +x, toward the enemy.
        Assert.True(Vector3.Dot(t.transform.forward, Vector3.right) > 0.99f);
        // One hit of damage 2 takes the enemy from 8 to 6.
        Assert.Equal(6, Health(e).health);
    }

    [Fact]
    public void BaseSpawnsItsTeamsTanksAfter3SecondsAndResetHealsAndReturnsThem()
    {
        Play.Battle(3);
        Assert.Empty(GameObject.FindGameObjectsWithTag("tank"));
        Host.Seconds(0.2f);
        var b = Bots;
        // The player spawns on team 0 and both bots on team 1.
        Assert.Equal(new[] { 0, 1, 1 }, new[] { Player, b[0], b[1] }.Select(t => ManagerOf(t).CommandID));
        Host.Seconds(1);
        Health(b[1]).takeDamage(3);
        Base(1).GetComponent<TankBase>().Reset();
        // Reset undoes the 3 damage, back to 8, and returns b[1] to its spawn at (1.3, 16).
        Assert.Equal(8, Health(b[1]).health);
        Assert.True(Vector3.Distance(Spot(1.3f, 16), b[1].transform.position) < 0.01f);
    }

    [Fact]
    public void SlotRespawnsItsTankFiveSecondsAfterItIsGone()
    {
        Play.Battle();
        Health(Player).takeDamage(99);
        // Not back at 4.8 s but back by 5.2 s, so the respawn lands close to 5 s.
        Host.Seconds(4.8f);
        Assert.False(Named("Player(Clone)"));
        Host.Seconds(0.4f);
        Assert.True(Named("Player(Clone)"));
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(1, false)]
    public void CapturePointGoesToTheTeamWithMostTanksInside(int bots, bool taken)
    {
        Play.Battle();
        Still();
        var b = Bots;
        Place(Player, -2, 0);
        Place(b[0], 2, 0);
        // b[1] stands inside the point at (0, 2) or outside it at (0, 20).
        Place(b[1], 0, bots == 2 ? 2 : 20);
        Host.Seconds(1.5f);
        // Two bots against one player take the point and shield their own base 1; a one-to-one tie
        // changes nothing, so the flag stays green and progress stays at 20.
        Assert.Equal(taken, Health(Base(1)).shield);
        Assert.Equal(taken, Base(1).GetComponent<TankEffects>().ShieldFX.activeSelf);
        Assert.False(Health(Base(0)).shield);
        Assert.Equal(taken ? Color.red : Color.green, Flag.indicator.material.color);
        Assert.Equal(taken, Flag.progress != 20);
    }

    [Fact]
    public void RocketLauncherFiresHomingRocketsForTheNewOwner()
    {
        Play.Battle();
        Still();
        Flag.currentMode = FlagDefend.FlagMode.RocketLaucher;
        Flag.gameObject.AddComponent<RocketLauncher>().bullet = Shell;
        var b = Bots;
        Place(b[0], 2, 0);
        Place(b[1], 0, 2);
        // The bots take the point, so the launcher fires for their team.
        Assert.True(Wait("Shell(Clone)"));
        var p = Player;
        // The player is placed off the point, so a hit within 1.5 s needs the rocket to home in.
        Place(p, 8, -10);
        Host.Seconds(1.5f);
        Assert.True(Health(p).health < 8);
    }
}
