/*
 * Builds one battle scene in code: ground, a camera rig, the game controller, the touch UI, two
 * team bases with their tank prefabs, a capture point, a bonus box spawner and a start countdown.
 * Build makes the shared prefabs first (wreck, health bar and shell) and hands those same objects
 * to Tank and Base, so every tank and base points at one copy of each. Objects passed through
 * Host.Prefab stay out of the scene and are only copied from. Each component is wired by setting
 * its public fields right after AddComponent, before any frame has run its Start.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The battle scene and its prefabs, built in code as a Unity scene would hold them. Art is blank.
/// </summary>
public static class Battle
{
    /// <summary>
    /// The position is local to the parent, because SetParent with false keeps local values; with
    /// no parent, the local position is the world one. The tag is set at creation, so a lookup by
    /// tag finds the object from the first frame on.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, Vector3 position = default, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Inactive(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    static Text NewText(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    public static void Build(int level)
    {
        // The box is 1 high and centred at y -0.5, so its top face lies at y 0 and spans 100 by
        // 100.
        Make("Ground", null, new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);

        GameObject rig = Make("CameraRig", null, Vector3.zero, "CameraObject");
        CameraMove cameraMove = rig.AddComponent<CameraMove>();
        cameraMove.CameraMoveSpeed = 10;
        // The camera sits under Pivot, 14 above and 10 behind the rig, and is pitched 50 degrees
        // down. Its MainCamera tag is what makes it Camera.main.
        GameObject cam = Make("Main Camera", Make("Pivot", rig.transform).transform, new Vector3(0, 14, -10), "MainCamera");
        cam.transform.localRotation = Quaternion.Euler(50, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraSwinging>();

        // The Start of every tank and base looks Manager up by the GameController tag, so this
        // object must exist before the first frame.
        Make("GameController", null, Vector3.zero, "GameController").AddComponent<Manager>();

        GameObject ui = Make("UI");
        // The input and the gear slider hold each other. On a new tank the input sets the slider
        // back to gear 2, and 3, the slider's top, is the gear that StopChange drops back from.
        mobileInput input = ui.AddComponent<mobileInput>();
        input.fireImage = Make("FireButton", ui.transform).AddComponent<Image>();
        GearSlider slider = Make("GearSlider", ui.transform).AddComponent<GearSlider>();
        slider.MobileInput = input;
        slider.maxValue = 3;
        slider.area = slider.gameObject.AddComponent<Image>();
        slider.area.rectTransform.sizeDelta = new Vector2(40, 200);
        slider.heandle = Make("Handle", slider.transform).AddComponent<Image>();
        input.gearSlider = slider;

        GameObject wreck = Host.Prefab(Make("Wreck"));
        GameObject bar = HealthBarPrefab();
        GameObject shell = ShellPrefab();
        // Player and bot are prefabs as well: the bases hold them, and neither is in the scene
        // until it is copied.
        GameObject player = Tank(false, shell, bar, wreck);
        GameObject bot = Tank(true, shell, bar, wreck);
        // Base 0 sits at z -20 facing +z, and base 1 sits at z 20 turned 180 degrees. Their spawn
        // point, at local (0, -0.5, 4), lands at world (0, 0.5, -16) for base 0 and at (0, 0.5,
        // 16) for base 1, both on the side facing the centre. Base 1 lists the bot prefab twice.
        Base(0, new Vector3(0, 1, -20), 0, new[] { player }, bar, wreck);
        Base(1, new Vector3(0, 1, 20), 180, new[] { bot, bot }, bar, wreck);

        CapturePoint();
        BoxSpawner(shell);

        // In the countdown, the Count text carries a 3-second TimeDestroy. Fight starts inactive
        // at the scene root and carries a 1-second one.
        GameObject counter = Make("Starting");
        counter.AddComponent<AudioSource>();
        Starting starting = counter.AddComponent<Starting>();
        starting.text = NewText("Count", counter.transform);
        starting.text.gameObject.AddComponent<TimeDestroy>().time = 3;
        starting.text2 = NewText("CountShown", counter.transform);
        starting.fight = Inactive("Fight", null);
        starting.fight.AddComponent<TimeDestroy>().time = 1;
        starting.UI = ui;
    }

    /// <summary>
    /// The damage popup is its own prefab, nested as HealthChangePrefab inside the health bar
    /// prefab. The Protect image starts hidden.
    /// </summary>
    static GameObject HealthBarPrefab()
    {
        GameObject popup = Host.Prefab(Make("Popup"));
        NewText("Text", popup.transform).gameObject.AddComponent<DamageFall>();

        GameObject root = Host.Prefab(Make("HealthBar"));
        root.AddComponent<LookAtTheCamera>();
        HealthBar bar = root.AddComponent<HealthBar>();
        bar.bar = Make("Bar", root.transform).AddComponent<Image>();
        bar.healthText = NewText("Health", root.transform);
        bar.protectectImage = Inactive("Protect", root.transform);
        bar.HealthChangePrefab = popup;
        return root;
    }

    /// <summary>
    /// The shell's bullet holds the explosion prefab, so all copies of a shell share it, and the
    /// mine built in Tank reuses it as well.
    /// </summary>
    static GameObject ShellPrefab()
    {
        GameObject explosion = Host.Prefab(Make("Explosion"));
        explosion.AddComponent<boomPhisics>().explosionRadius = 3;
        GameObject shell = Host.Prefab(Make("Shell"));
        shell.AddComponent<bullet>().ExplosionEffect = explosion;
        shell.AddComponent<TimeDestroy>().time = 3;
        return shell;
    }

    /// <summary>
    /// Each turret sits 0.3 above its parent, with its spawn point 1 unit ahead of the Fire object.
    /// Bots get no swinging.
    /// </summary>
    static Fire Gun(string name, Transform parent, GameObject shell, bool isBot)
    {
        GameObject turret = Make(name, parent, new Vector3(0, 0.3f, 0));
        // The tank's own gun is the base flak itself, as TankEffects and Fire.Start take it.
        Fire fire = (name == "base flak" ? turret : Make("gun", turret.transform)).AddComponent<Fire>();
        fire.bulletSpawnPoint = Make("SpawnPoint", fire.transform, new Vector3(0, 0, 1)).transform;
        fire.Bullet = shell;
        fire.isBot = isBot;
        fire.bulletSpeed = 100;
        fire.damage = 2;
        fire.SwingingEnable = !isBot;
        return fire;
    }

    /// <summary>
    /// Tank root / Body / base flak, the tracks, the line, nitro, a second flak / gun, a second hull
    /// and a mine, as TankEffects, Fire and tacksCreate climb them.
    /// </summary>
    static GameObject Tank(bool isBot, GameObject shell, GameObject bar, GameObject wreck)
    {
        GameObject root = Host.Prefab(Make(isBot ? "Bot" : "Player", null, Vector3.zero, "tank"));
        root.AddComponent<CharacterController>().height = 1;
        Transform body = Make("Body", root.transform).transform;
        TankPhysics physics = root.AddComponent<TankPhysics>();
        physics.body = body;

        // Both guns are built alike. The electro flak is then switched off at its turret, the
        // parent of its Fire, and becomes a rapid gun with 1 damage and rate 0.1.
        Fire flak = Gun("base flak", body, shell, isBot);
        Fire rapid = Gun("electro flak", body, shell, isBot);
        rapid.transform.parent.gameObject.SetActive(false);
        rapid.itsGun = true;
        rapid.damage = 1;
        rapid.rate = 0.1f;
        GameObject mines = Make("mines", body);
        // The mine layer is a Fire on an inactive child of mines. It shoots from its own position,
        // and its Mine bullet takes the shell's explosion prefab.
        Fire mine = Make("mine", mines.transform).AddComponent<Fire>();
        mine.gameObject.SetActive(false);
        mine.mineCreator = true;
        mine.bulletSpawnPoint = mine.transform;
        mine.Bullet = Host.Prefab(Make("Mine"));
        mine.Bullet.AddComponent<bullet>().isMine = true;
        mine.Bullet.GetComponent<bullet>().ExplosionEffect = shell.GetComponent<bullet>().ExplosionEffect;
        mine.damage = 4;

        GameObject stamp = Host.Prefab(Make("Stamp"));
        stamp.AddComponent<SpriteRenderer>();
        stamp.AddComponent<tracksBlur>();
        stamp.AddComponent<TimeDestroy>().time = 1;
        Transform tracks = Make("tracks", body).transform;
        // Side -1 gives the left track at x -0.5 and side 1 gives the right track at x 0.5, and
        // the same number goes into rotate. Each track keeps a hidden stamp child and gets the
        // Stamp prefab as dust.
        foreach (int side in new[] { -1, 1 })
        {
            tacksCreate track = Make(side < 0 ? "left" : "right", tracks, new Vector3(side * 0.5f, 0, 0)).AddComponent<tacksCreate>();
            Inactive("stamp", track.transform);
            track.rotate = side;
            track.dust = stamp;
        }

        TankMove move = root.AddComponent<TankMove>();
        move.isBot = isBot;
        move.AllFire = new[] { flak };
        move.AllGuns = new[] { rapid };
        move.line = Inactive("line", root.transform);
        // Only the player's tank has nitro: its effect drives the main camera's view.
        move.boostFX = isBot ? null : Inactive("nitro", root.transform);

        TankHealth health = root.AddComponent<TankHealth>();
        health.DestroyedGO = wreck;
        health.text = bar;
        health.HealthBarColor = isBot ? Color.red : Color.green;

        TankEffects effects = root.AddComponent<TankEffects>();
        effects.ShieldFX = Inactive("shield", root.transform);
        // Index 0 of Flaks and Bodys holds the parts shown from the start (the base flak and the
        // hull). Index 1 holds the hidden electro flak turret and the heavy hull.
        effects.Flaks = new[] { flak.gameObject, rapid.transform.parent.gameObject };
        effects.Bodys = new[] { Make("hull", body), Inactive("heavy hull", body) };
        effects.mines = new[] { mine.gameObject };

        root.AddComponent<PlayerManager>().bot = isBot;
        // A bot aims from the base flak's spawn point and gets a NavPoint prefab whose
        // NavMeshAgent has speed 12. Only the player gets an aim object.
        if (isBot)
        {
            BotII brain = root.AddComponent<BotII>();
            brain.f = flak;
            brain.rayPoint = flak.bulletSpawnPoint;
            brain.navPoint = Host.Prefab(Make("NavPoint"));
            brain.navPoint.AddComponent<NavMeshAgent>().speed = 12;
            brain.navPoint.AddComponent<TimeDestroy>().time = 1;
        }
        else
        {
            flak.aim = Make("aim", root.transform);
            flak.aim.AddComponent<SpriteRenderer>();
        }
        return root;
    }

    /// <summary>
    /// A base is a 4 by 2 by 4 box with 30 health that shares the tanks' wreck and health bar
    /// prefabs. It has no TankMove, TankPhysics or BotII, so SetMoving finds nothing to switch on
    /// it.
    /// </summary>
    static GameObject Base(int team, Vector3 position, float yaw, GameObject[] tanks, GameObject bar, GameObject wreck)
    {
        GameObject root = Make("Base " + team, null, position, "base");
        root.transform.rotation = Quaternion.Euler(0, yaw, 0);
        root.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
        TankBase tankBase = root.AddComponent<TankBase>();
        tankBase.tanks = tanks;
        tankBase.SpawnPoint = Make("SpawnPoint", root.transform, new Vector3(0, -0.5f, 4)).transform;
        TankHealth health = root.AddComponent<TankHealth>();
        health.health = 30;
        health.DestroyedGO = wreck;
        health.text = bar;
        root.AddComponent<TankEffects>().ShieldFX = Inactive("shield", root.transform);
        root.AddComponent<PlayerManager>().CommandID = team;
        return root;
    }

    static void CapturePoint()
    {
        GameObject point = Make("CapturePoint", null, new Vector3(0, 0.5f, 0), "flag");
        point.AddComponent<AudioSource>();
        FlagDefend flag = point.AddComponent<FlagDefend>();
        flag.currentMode = FlagDefend.FlagMode.Defender;
        flag.indicator = Make("Indicator", point.transform).AddComponent<MeshRenderer>();
        flag.indicator.material = new Material();
        flag.particles = Make("Particles", point.transform).AddComponent<ParticleSystem>();
        flag.text = Make("Text", point.transform).AddComponent<TextMeshPro>();
        flag.ChangeFX = Host.Prefab(Make("ChangeFX"));
        flag.ChangeFX.AddComponent<ParticleSystem>();
        flag.ChangeFX.AddComponent<TimeDestroy>().time = 1;
        flag.teamColors = new[] { Color.green, Color.red, Color.yellow, Color.gray, Color.white };
    }

    /// <summary>
    /// One box of each kind that effectActivator offers.
    /// </summary>
    static void BoxSpawner(GameObject shell)
    {
        GameObject spawner = Make("Boxes");
        EffectCreator creator = spawner.AddComponent<EffectCreator>();
        creator.CreateFx = Host.Prefab(Make("BoxFX"));
        creator.SpawnPoints = new[]
        {
            Make("Spot", spawner.transform, new Vector3(-8, 3, 0)).transform,
            Make("Spot", spawner.transform, new Vector3(8, 3, 0)).transform,
            Make("Spot", spawner.transform, new Vector3(0, 3, -8)).transform,
        };
        // Box i gets only the flag at position i of kinds: box 0 turns on ElectroFlak and box 4
        // turns on Mine. Every box gets flakID 1 and bodyID 1, the index of the electro flak and
        // of the heavy hull in Tank's Flaks and Bodys arrays.
        string[] kinds = { "gun", "body", "heal", "shield", "mine" };
        creator.EffectObjects = new GameObject[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            GameObject box = Host.Prefab(Make("Box " + kinds[i], null, Vector3.zero, "upBox"));
            box.AddComponent<BoxCollider>();
            box.AddComponent<Rigidbody>();
            effectActivator effect = box.AddComponent<effectActivator>();
            effect.BonusFx = creator.CreateFx;
            effect.ElectroFlak = i == 0;
            effect.flakID = 1;
            effect.Body = i == 1;
            effect.bodyID = 1;
            effect.health = 12;
            effect.speed = 3;
            effect.RotateSpeed = 1.5f;
            effect.HealthUp = i == 2;
            effect.Protection = i == 3;
            effect.Mine = i == 4;
            creator.EffectObjects[i] = box;
        }
    }
}
