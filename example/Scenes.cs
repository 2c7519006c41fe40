/*
 * Builds the game's assets and scenes in code, wiring its components much as an editor would.
 * Register runs once: it gives Host the Build and RegisterAssets callbacks and lists one scene
 * name per level. RegisterAssets creates the turret skills, level waves, projectiles, enemies,
 * turrets and turret base and registers each under a path, and Level later loads several of them
 * back by those same paths. Build picks MainMenu or Level from the scene name, and both assemble
 * cameras, world objects and a canvas from the small helpers at the end, whose object names and
 * tags the game code and the command runner look up.
 */
using System;
using System.Collections.Generic;
using BE;
using BitBenderGames;
using Forge3D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: registers the prefabs and assets the scripts load, and builds each scene's
/// objects, in their plainest form, when the scene is loaded (wired as the inspector would wire them).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Guards Register so a second call adds no duplicate scene names and registers nothing twice.
    /// </summary>
    static bool _registered;

    public static void Register()
    {
        if (_registered) return;
        _registered = true;
        Host.SceneBuilder = Build;
        Host.BuildAssets(RegisterAssets);
        Host.ScenesInBuild.Add("_MainMenu2");
        // Scene names follow the level count, so two levels, as RegisterAssets adds, give Level1
        // and Level2, the form Build parses back.
        for (int level = 1; level <= LevelManager.instance.Levels.Count; level++)
            Host.ScenesInBuild.Add("Level" + level);
    }

    // ---- assets ---------------------------------------------------------------------------------------
    static void RegisterAssets()
    {
        // One skills asset is created, and the same instance is passed to every turret prefab
        // below. Each AddItem call is followed by a write to index 0 of a skill list, so these
        // lines need that list to hold an entry by then.
        var skills = ScriptableObject.CreateInstance<TurretSkills>();
        skills.AddItem1();
        skills.BulleterSkills[0].Damage = 2;
        skills.AddItem3();
        skills.RocketerSkills[0].Damage = 5;
        skills.AddItem4();
        skills.SonicSkills[0].HopCount = 1;
        Host.RegisterAsset("TurretSkills", skills);

        // Each add() is followed by writes to the next index of Levels, so the two calls give
        // levels 0 and 1, each with its start money and two waves.
        var levels = ScriptableObject.CreateInstance<LevelManager>();
        levels.add();
        levels.Levels[0].StartMoney = 300;
        // Wave arguments are name, type, level, shield, count and time: the second wave here sends
        // 3 level-1 cars carrying 30 shield each.
        levels.Levels[0].Enemys.Add(Wave("Tanks", Enemy.EEnemyType.Tank, 1, 0, 3, 6));
        levels.Levels[0].Enemys.Add(Wave("Shielded cars", Enemy.EEnemyType.Car, 1, 30, 3, 6));
        levels.add();
        levels.Levels[1].StartMoney = 400;
        levels.Levels[1].Enemys.Add(Wave("Cars", Enemy.EEnemyType.Car, 1, 0, 3, 5));
        levels.Levels[1].Enemys.Add(Wave("Heavy tanks", Enemy.EEnemyType.Tank, 2, 40, 4, 8));
        Host.RegisterAsset("LevelManager", levels);

        // The one explosion object is both registered as an effect and placed in the Effects of
        // both projectiles, which Damage spawns from the pool on a hit.
        var explosion = new GameObject("Explosion");
        Host.RegisterAsset("Effects/Explosion", explosion);
        Host.RegisterAsset("Bullet", Projectile("Bullet", false, explosion));
        Host.RegisterAsset("Rocket", Projectile("Rocket", true, explosion));

        // EnemyPrefab takes hp, speed, reward and shot damage: Tank2 has 90 HP, moves 3 units a
        // second, pays 45 and fires for 8.
        Host.RegisterAsset("Enemys/Tanks/Tank1", EnemyPrefab("Tank1", 60, 3, 30, 5));
        Host.RegisterAsset("Enemys/Tanks/Tank2", EnemyPrefab("Tank2", 90, 3, 45, 8));
        Host.RegisterAsset("Enemys/Cars/Car1", EnemyPrefab("Car1", 40, 5, 20, 3));

        // TurretPrefab takes type, level, maximum level, price and damage: Rocketer_2 is level 2
        // of 2, costs 200 and hits for 35, while Sonic_1 has a maximum level of 1.
        Host.RegisterAsset("Turrets/Bulleter_1", TurretPrefab("Bulleter_1", Turret.ETurret.Bulleter, 1, 2, 100, 10, skills));
        Host.RegisterAsset("Turrets/Bulleter_2", TurretPrefab("Bulleter_2", Turret.ETurret.Bulleter, 2, 2, 150, 15, skills));
        Host.RegisterAsset("Turrets/Rocketer_1", TurretPrefab("Rocketer_1", Turret.ETurret.Rocketer, 1, 2, 150, 25, skills));
        Host.RegisterAsset("Turrets/Rocketer_2", TurretPrefab("Rocketer_2", Turret.ETurret.Rocketer, 2, 2, 200, 35, skills));
        Host.RegisterAsset("Turrets/Sonic_1", TurretPrefab("Sonic_1", Turret.ETurret.Sonic, 1, 1, 200, 8, skills));
        Host.RegisterAsset("TurretBase", TurretBasePrefab());
    }

    /// <summary>
    /// The name joins type and level, so Tank and 2 give "Tank 2"; a shield of 0 leaves the enemy
    /// unshielded, and Enemy then hides its shield child.
    /// </summary>
    static EnemySpawnData Wave(string name, Enemy.EEnemyType type, int level, float shield, int count, float time)
    {
        return new EnemySpawnData
        {
            EnemyInfo = new EnemyInfo { Name = type + " " + level, EnemyType = type, Level = level, MaximumShield = shield },
            WaweName = name, SpawnCount = count, SpawnTimeRange = time
        };
    }

    /// <summary>
    /// With gravity off, a shot travels only as its mover drives it, and the small trigger box
    /// makes Damage's OnTriggerEnter fire on contact; the rocket flag picks MoverMissile over
    /// MoverBullet.
    /// </summary>
    static GameObject Projectile(string name, bool rocket, GameObject effect)
    {
        var go = new GameObject(name);
        go.AddComponent<Rigidbody>().useGravity = false;
        Box(go, Vector3.zero, Vector3.one * 0.3f, true);
        if (rocket) go.AddComponent<MoverMissile>();
        else go.AddComponent<MoverBullet>();
        go.AddComponent<Damage>().Effects = new[] { effect };
        return go;
    }

    static GameObject EnemyPrefab(string name, float hp, float speed, int money, float damage)
    {
        // The Enemy tag matches the turrets' TargetTags and the enemies' own IgnoreTags below.
        var go = new GameObject(name) { tag = "Enemy" };
        Box(go, new Vector3(0, 1, 0), new Vector3(2, 2, 3), false);
        Child("Center", go.transform, new Vector3(0, 1, 0));
        var gun = Child("Gun", go.transform, new Vector3(0, 1.5f, 1.6f));
        // The Shield child becomes ShieldGO, which Enemy hides when the shield is used up or
        // absent.
        var shield = Child("Shield", go.transform, Vector3.zero);
        Mesh(shield);
        Mesh(Child("Body", go.transform, Vector3.zero));
        // This child must be named UI, because Enemy.Start finds it with transform.Find("UI") and
        // reads its MainProp. The first progress row shows HP, the second shows the shield.
        var ui = UI("UI", go.transform);
        var prop = ui.AddComponent<MainProp>();
        var p1 = UI("Progress1", ui.transform);
        prop.Progress1 = (RectTransform)p1.transform;
        prop.GO_Val = UI("HP", p1.transform).AddComponent<Image>();
        prop.GO_ValAdd = UI("HPAdd", p1.transform).AddComponent<Image>();
        prop.GO_Text = Label("HPText", p1.transform, "");
        var p2 = UI("Progress2", ui.transform);
        prop.Progress2 = (RectTransform)p2.transform;
        prop.GO_Val2 = UI("Shield", p2.transform).AddComponent<Image>();
        prop.GO_ValAdd2 = UI("ShieldAdd", p2.transform).AddComponent<Image>();
        prop.GO_Text2 = Label("ShieldText", p2.transform, "");
        prop.LineCenter = (RectTransform)UI("LineCenter", ui.transform).transform;

        var enemy = go.AddComponent<Enemy>();
        enemy.MaximumHP = hp;
        enemy.Speed = speed;
        enemy.Money = money;
        enemy.ShieldGO = shield;
        // Enemy.Update stops and fires once the player's base is within AttackRange 10, aiming the
        // Gun spawn at the base's collider; the Player target tag matches the tag PlayerBuild gets
        // in Level.
        enemy.BulletSettings = new BulletSettings
        {
            BulletType = Enemy.EAttackType.Bullet, BulletLayer = BulletSettings.EBulletLayer.EnemyBullet, Damage = damage,
            AttackRange = 10, AttackSpeedMin = 1, AttackSpeedMax = 2, BulletSpawns = new[] { gun.transform },
            TargetTags = new[] { "Player" }, IgnoreTags = new[] { "Enemy" }, Speed = 30, SpeedMax = 30, SpeedMult = 0, BulletLifeTime = 3
        };
        return go;
    }

    /// <summary>
    /// Every turret gets a Head that turns as YAxis and an inactive Muzzle carrying the flash; its
    /// shots target Enemy and ignore Turret, the turret base's tag.
    /// </summary>
    static GameObject TurretPrefab(string name, Turret.ETurret type, int level, int maxLevel, int money, float damage, TurretSkills skills)
    {
        var go = new GameObject(name);
        go.AddComponent<AudioSource>();
        var head = Child("Head", go.transform, new Vector3(0, 2, 0));
        Mesh(head);
        var turret = go.AddComponent<Turret>();
        turret.TurretType = type;
        turret.Level = level;
        turret.MaximumLevel = maxLevel;
        turret.Money = money;
        turret.MaximumXP = 50;
        turret.FireExp = 10;
        turret.Skills = skills;
        turret.YAxis = head.transform;
        var muzzle = Child("Muzzle", head.transform, new Vector3(0, 0, 1.5f));
        muzzle.SetActive(false);
        var s = turret.BulletSettings;
        s.Damage = damage;
        s.AttackRange = 20;
        s.TargetTags = new[] { "Enemy" };
        s.IgnoreTags = new[] { "Turret" };
        s.MuzzleFlash = muzzle.AddComponent<MuzzleFlash>();
        s.BulletLifeTime = 2;
        // Sonic turrets return here without BulletSpawns or HitEffects and attack through the
        // inactive Lazer child, whose Damage targets Enemy. A hit whose Damage carries SlowSpeed
        // 0.5 halves an enemy's speed in Enemy.Update, for example from 3 to 1.5.
        if (type == Turret.ETurret.Sonic)
        {
            s.BulletType = Enemy.EAttackType.Lighting;
            s.AttackSpeedMin = 0.5f;
            s.AttackSpeedMax = 1;
            s.SlowSpeed = 0.5f;
            s.HopRange = 15;
            s.HopCount = 2;
            var lazer = Child("Lazer", head.transform, new Vector3(0, 0, 1.5f));
            lazer.AddComponent<F3DLightning>();
            lazer.AddComponent<Damage>().TargetTag = new[] { "Enemy" };
            Child("SubLazer", lazer.transform, Vector3.zero).AddComponent<F3DLightning>();
            lazer.SetActive(false);
            s.LazerGO = lazer;
            return go;
        }
        s.BulletSpawns = new[] { Child("Spawn", head.transform, new Vector3(0, 0, 1.5f)).transform };
        s.HitEffects = new GameObject[0];
        // Rockets seek their target; every other non-Sonic type falls to the bullet settings.
        if (type == Turret.ETurret.Rocketer)
        {
            s.BulletType = Enemy.EAttackType.Rocket;
            s.BulletSeeker = true;
            s.AttackSpeedMin = 1.5f;
            s.AttackSpeedMax = 2;
            s.Speed = 20;
            s.SpeedMax = 40;
            s.SpeedMult = 20;
        }
        else
        {
            s.BulletType = Enemy.EAttackType.Bullet;
            s.AttackSpeedMin = 0.5f;
            s.AttackSpeedMax = 1;
            s.Speed = 60;
            s.SpeedMax = 80;
            s.SpeedMult = 20;
        }
        return go;
    }

    /// <summary>
    /// The base is tagged Turret, the tag that turret shots ignore and that TurretCollider checks.
    /// Its kinematic Rigidbody lets the trigger children report contacts without physics moving the
    /// base.
    /// </summary>
    static GameObject TurretBasePrefab()
    {
        var go = new GameObject("TurretBase") { tag = "Turret" };
        var rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        Box(go, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4), false);
        var edges = Child("EdgeColliders", go.transform, Vector3.zero);
        var rays = Child("EdgeRaycasts", go.transform, Vector3.zero);
        // The four corners sit at ±2, the edges of the 4 by 4 footprint; each gets a trigger Edge
        // with a TurretBuilderCollider and a matching Ray point.
        foreach (var corner in new[] { new Vector3(-2, 0, -2), new Vector3(2, 0, -2), new Vector3(-2, 0, 2), new Vector3(2, 0, 2) })
        {
            var edge = Child("Edge", edges.transform, corner);
            Box(edge, Vector3.zero, Vector3.one * 0.5f, true);
            edge.AddComponent<TurretBuilderCollider>();
            Child("Ray", rays.transform, corner);
        }
        var body = Child("TurretCollider", go.transform, Vector3.zero);
        // A second trigger, 0.2 narrower than the solid box, checks for the Turret tag.
        Box(body, new Vector3(0, 1.5f, 0), new Vector3(3.8f, 3, 3.8f), true);
        body.AddComponent<TurretBuilderCollider>().CheckTagName = "Turret";

        var tb = go.AddComponent<TurretBase>();
        tb.Floor = Child("Floor", go.transform, Vector3.zero);
        Mesh(tb.Floor);
        var arrow = Child("Arrow", go.transform, Vector3.zero);
        Mesh(arrow);
        tb.Arrows = new[] { arrow };
        var projector = Child("Projector", go.transform, Vector3.zero);
        tb.ProjectorGO = projector.AddComponent<Projector>();
        // The Range child starts inactive, as do LevelUP, Name and CrackBuild below.
        Child("Range", projector.transform, Vector3.zero).SetActive(false);
        tb.LevelUPGO = Child("LevelUP", go.transform, new Vector3(0, 5, 0));
        tb.LevelUPGO.AddComponent<BEBillboard3D>();
        tb.LevelUPGO.SetActive(false);
        tb.NameGO = Child("Name", go.transform, new Vector3(0, 6, 0));
        tb.NameText = Label("NameText", tb.NameGO.transform, "");
        tb.NameGO.SetActive(false);
        tb.CrackBuild = Child("CrackBuild", go.transform, Vector3.zero);
        tb.CrackBuild.SetActive(false);
        return go;
    }

    // ---- scenes -----------------------------------------------------------------------------------------
    static void Build(string scene)
    {
        // "_MainMenu2" builds the menu, and "Level2" becomes Level(2) through Substring(5); any
        // other name builds nothing, and a Level prefix without a number throws in int.Parse.
        if (scene == "_MainMenu2") MainMenu();
        else if (scene.StartsWith("Level")) Level(int.Parse(scene.Substring(5)));
    }

    static void MainMenu()
    {
        Camera("Main Camera", new Vector3(0, 10, -10));
        if (UnityEngine.Object.FindObjectOfType<LiveOverTime>() == null) // kept over loads: made once
            new GameObject("LiveOverTime").AddComponent<LiveOverTime>();
        var canvas = Canvas();
        var mainUI = UI("MainUI", canvas.transform).AddComponent<MainUI>();
        mainUI.LevelText = Label("SelectedLevel", mainUI.transform, "");
        // Play calls MainUI.onPlayButtonClick, and its label gets the play translation key.
        var play = Button("PlayButton", mainUI.transform, mainUI.onPlayButtonClick);
        Translated(Label("PlayLabel", play.transform, "Play"), "play");
        var map = UI("Map", canvas.transform).AddComponent<MapManager>();
        // Each level n gets a LevelButton whose unlocked child, named Level plus n, holds the
        // Button, and a locked child with its own Button; the command click Level1 finds the first
        // only while it is active.
        for (int level = 1; level <= LevelManager.instance.Levels.Count; level++)
        {
            var lb = UI("LevelButton" + level, map.transform).AddComponent<LevelButton>();
            lb.QuestData = new QuestData();
            var unlock = UI("Level" + level, lb.transform);
            lb.UnlockGO = unlock;
            lb.ButtonC = unlock.AddComponent<Button>();
            lb.RectBack = unlock.AddComponent<Image>();
            lb.LevelText = Label("LevelNumber", unlock.transform, "");
            lb.LockedGO = UI("Level" + level + "Locked", lb.transform);
            lb.LockedGO.AddComponent<Button>();
            lb.LockedGO.AddComponent<Image>();
            lb.StarBackground = UI("Stars", unlock.transform);
            lb.Star1 = Star("Star1", lb.StarBackground.transform);
            lb.Star2 = Star("Star2", lb.StarBackground.transform);
            lb.Star3 = Star("Star3", lb.StarBackground.transform);
        }
    }

    static void Level(int level)
    {
        // This rotation replaces the LookAt done in Camera, leaving a fixed 55° downward tilt.
        var cam = Camera("Main Camera", new Vector3(0, 45, -35));
        cam.transform.rotation = Quaternion.Euler(55, 0, 0);
        cam.AddComponent<MobileTouchCamera>();
        // TurretBuilder and GameManager load their prefabs by the keys registered in
        // RegisterAssets, so a renamed key must change in both places.
        cam.AddComponent<TurretBuilder>().Prefab = Resources.Load<GameObject>("TurretBase");

        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.Level = level;
        gm.BulletPrefab = Resources.Load<GameObject>("Bullet");
        gm.RocketPrefab = Resources.Load<GameObject>("Rocket");

        // A null parent puts these at the scene root. The terrain box is 1 high and centred at
        // -0.5, so its top lies at y 0.
        var terrain = Child("Terrain", null, Vector3.zero);
        terrain.tag = "Terrain";
        Box(terrain, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), false);
        terrain.AddComponent<NullClick>();
        int n = 1;
        // Three 10 by 10 trigger pads tagged TurretArea, named Area1 to Area3 by the counter.
        foreach (var p in new[] { new Vector3(0, 0, -2), new Vector3(-20, 0, -2), new Vector3(10, 0, -12) })
        {
            var area = Child("Area" + n++, null, p);
            area.tag = "TurretArea";
            Box(area, Vector3.zero, new Vector3(10, 0.2f, 10), true);
            Mesh(area);
            area.AddComponent<NullClick>();
        }
        // An enemy walking these points from (-60,0,10) reaches (20,0,-15), exactly 10 from the
        // base at (30,0,-15), which is its AttackRange, so it stops there to fire and never
        // reaches the last point.
        var way = Child("Way", null, Vector3.zero).AddComponent<WayPoint>();
        foreach (var p in new[] { new Vector3(-60, 0, 10), new Vector3(20, 0, 10), new Vector3(20, 0, -15), new Vector3(24, 0, -15) })
            Child("Point", way.transform, p);
        new GameObject("EnemySpawner").AddComponent<EnemySpawner>();

        var shot = new GameObject("ScreenShot").AddComponent<ScreenShot>();
        // The preview rig sits around (500,0,500), far outside the terrain's ±100 extent.
        shot.SpawnPosition = Child("PreviewSpawn", shot.transform, new Vector3(500, 0, 500)).transform;
        shot.LookAtTarget = Child("PreviewLook", shot.transform, new Vector3(500, 0, 490)).transform;
        shot.cam = Child("PreviewCamera", shot.transform, new Vector3(500, 6, 490)).AddComponent<Camera>();

        var canvas = Canvas();
        // GameUI sits on the canvas itself, and the objects below fill its fields.
        var ui = canvas.AddComponent<GameUI>();
        var screen = UI("GameScreen", canvas.transform);
        screen.AddComponent<GameScreen>();
        ui.ShopButton = Button("ShopButton", screen.transform, ui.ShowShopPanel).gameObject;
        Translated(Label("ShopLabel", ui.ShopButton.transform, "Shop"), "shop");
        Button("MenuButton", screen.transform, ui.onMenuButtonClick);
        // The X2Speed toggle calls onToggleCheckX2 on each change, which the command toggle
        // X2Speed also triggers.
        ui.X2Speed = UI("X2Speed", screen.transform).AddComponent<Toggle>();
        ui.X2Speed.onValueChanged.AddListener(ui.onToggleCheckX2);
        ui.MoneyText = Label("MoneyText", screen.transform, "");
        ui.WaweLabel = Label("WaweLabel", screen.transform, "");
        ui.HeatText = Label("HeatText", screen.transform, "");
        ui.HPProgressText = Label("HPText", screen.transform, "");
        var hpBar = UI("HPBar", screen.transform).AddComponent<Image>();
        Button("TestDebug1", screen.transform, ui.TestDebug1);
        Button("TestDebug2", screen.transform, ui.TestDebug2);
        Button("TestDebug3", screen.transform, ui.TestDebug3);
        Label("DebugText", screen.transform, "").gameObject.AddComponent<WDebug>();

        // Panels built with active false stay out of the command runner's screen and click until
        // game code activates them. The confirm and cancel buttons each fill two GameUI fields and
        // get no listener here.
        ui.BottomConfirmButtons = UI("BottomConfirmButtons", screen.transform, false);
        ui.Build_ConfirmButton = ui.BottomBuildConfirmButton = Button("ConfirmButton", ui.BottomConfirmButtons.transform, null);
        ui.Build_CancelButton = ui.BottomBuildCancelButton = Button("CancelButton", ui.BottomConfirmButtons.transform, null);
        ui.BottomUpgradeButton = UI("BottomUpgradeButton", screen.transform, false);
        ui.UpgradeButton = Button("UpgradeButton", ui.BottomUpgradeButton.transform, ui.onUpgradeButton);
        ui.UpgradeButtonProgressValue = UI("UpgradeProgress", ui.BottomUpgradeButton.transform).AddComponent<Image>();
        ui.UpgradeButtonMoneyText = Label("UpgradeMoney", ui.BottomUpgradeButton.transform, "");
        ui.CountRingGO = UI("CountRing", screen.transform, false);
        ui.CRing = ui.CountRingGO.AddComponent<Image>();
        ui.CountPictureParent = UI("CountPicture", ui.CountRingGO.transform).transform;
        // Image and EnemyPicture are added inside UI, before SetActive.
        UI("EnemyPicture", ui.CountPictureParent, true, typeof(Image), typeof(EnemyPicture));
        ui.LoadingScreen = UI("LoadingScreen", canvas.transform, false);
        UI("Value", ui.LoadingScreen.transform).AddComponent<Image>();
        ui.ADLoadingScreen = UI("ADLoading", canvas.transform, false);

        // The shop panel starts active, with an Image behind it.
        var shop = UI("PanelShop", canvas.transform, true, typeof(Image)).AddComponent<UIPanelShop>();
        shop.ButtonViews = UI("ButtonViews", shop.transform);
        var orange = Blank();
        var gray = Blank();
        // The buy buttons are named BuyBulleter, BuyRocketer and BuySonic; each reads the Turret
        // of its level-1 prefab, uses the enum's integer as TurretID and shares the two blank
        // sprites.
        foreach (var kind in new[] { Turret.ETurret.Bulleter, Turret.ETurret.Rocketer, Turret.ETurret.Sonic })
        {
            var buy = UI("Buy" + kind, shop.ButtonViews.transform, true, typeof(Image), typeof(Button)).AddComponent<TurretBuyButton>();
            buy.Turret = Resources.Load<GameObject>("Turrets/" + kind + "_1").GetComponent<Turret>();
            buy.TurretID = (int)kind;
            buy.MoneyText = Label("Price", buy.transform, "");
            buy.TurretIcon = UI("Icon", buy.transform).AddComponent<Image>();
            buy.OrangeImage = orange;
            buy.GrayImage = gray;
        }
        Button("CloseShopButton", shop.transform, ui.CloseShopPanel);

        var pause = UI("PauseScreen", canvas.transform, false).AddComponent<PauseScreen>();
        Translated(Label("PauseTitle", pause.transform, "Pause"), "pause");
        Button("ResumeButton", pause.transform, pause.Hide);
        Button("RestartButton", pause.transform, ui.onReloadGame);
        // Listeners run in the order they were added: the pause screen hides, then the main menu
        // loads.
        var menu = Button("MainMenuButton", pause.transform, pause.Hide);
        menu.onClick.AddListener(ui.LoadMainMenu);

        var complete = UI("CompleteScreen", canvas.transform, false).AddComponent<CompleteScreen>();
        UI("WindowBackground", complete.transform).AddComponent<Animator>();
        complete.StarAnimator = UI("Stars", complete.transform).AddComponent<Animator>();
        complete.Title = Translated(Label("CompleteTitle", complete.transform, "Level Complete"), "level_complete");
        // Each gift counter is one Text shared by GameUI and CompleteScreen, with the %value
        // format handed to AnimText.
        ui.GiftDolarText = complete.GiftDolar = Counter("GiftDolar", complete.transform, "%value $");
        ui.GiftXPText = complete.GiftXP = Counter("GiftXP", complete.transform, "%value XP");
        ui.GiftX2ButtonParent = UI("GiftX2", complete.transform, false);
        complete.X2GiftButton = Button("X2GiftButton", ui.GiftX2ButtonParent.transform, ui.onX2Gift);
        // The lambda captures level, so on Level1 this button asks for level 2.
        Button("NextLevelButton", complete.transform, () => ui.LoadLevel(level + 1));
        Button("CompleteMainMenuButton", complete.transform, ui.LoadMainMenu);

        var fail = UI("UnCompleteScreen", canvas.transform, false).AddComponent<UnCompleteScreen>();
        UI("WindowBackground", fail.transform).AddComponent<Animator>();
        Translated(Label("FailTitle", fail.transform, "Level Failed"), "level_failed");
        Button("RetryButton", fail.transform, ui.onReloadGame);
        Button("FailMainMenuButton", fail.transform, ui.LoadMainMenu);

        // The base's box is 6 high and centred at y 3, so enemies aim at (30,3,-15); the hpBar
        // image from the game screen becomes its HP display.
        var player = Child("PlayerBuild", null, new Vector3(30, 0, -15));
        player.tag = "Player";
        Box(player, new Vector3(0, 3, 0), new Vector3(6, 6, 6), false);
        for (int i = 0; i < 3; i++) Mesh(Child("Block" + i, player.transform, new Vector3(0, 1 + 2 * i, 0)));
        var pb = player.AddComponent<PlayerBuild>();
        pb.HPProgress = hpBar;
        pb.ExplosionFX = Resources.Load<GameObject>("Effects/Explosion");

        // Only level 1 gets the tutorial screens.
        if (level == 1) Tutorial(canvas.transform);
    }

    /// <summary>
    /// Builds five helper screens, inactive at first and named Helper plus the step, such as
    /// HelperClick_StoreButton; the first three use the Spawn pause type and the last two use Time.
    /// Each label shows its key until LanguageText translates it, and its pointer is given two
    /// positions 40 apart and a Time of 0.5.
    /// </summary>
    static void Tutorial(Transform canvas)
    {
        var helper = UI("HelperManager", canvas);
        helper.AddComponent<HelperManager>();
        var steps = new[] {
            (HelperManager.ESteps.Click_StoreButton, HelperScreen.EPauseType.Spawn, "tutorial_shop"),
            (HelperManager.ESteps.Select_TurretInStore, HelperScreen.EPauseType.Spawn, "tutorial_select_turret"),
            (HelperManager.ESteps.Click_ConfirmBuildOkeyButton, HelperScreen.EPauseType.Spawn, "tutorial_confirm_build"),
            (HelperManager.ESteps.Select_LevelUpTarret, HelperScreen.EPauseType.Time, "tutorial_select_turret_upgrade"),
            (HelperManager.ESteps.Click_TurretUpgradeButton, HelperScreen.EPauseType.Time, "tutorial_upgrade") };
        foreach (var (step, pause, key) in steps)
        {
            var screen = UI("Helper" + step, helper.transform, false).AddComponent<HelperScreen>();
            screen.Step = step;
            screen.PauseType = pause;
            Translated(Label("HelperText", screen.transform, key), key);
            var hand = UI("Pointer", screen.transform).AddComponent<HelperAnimation>();
            hand.Time = 0.5f;
            hand.Positions = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, -40, 0) };
        }
    }

    // ---- plain building blocks --------------------------------------------------------------------------
    static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        // SetParent with false keeps the given local position as it is; a null parent leaves the
        // object at the scene root.
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject UI(string name, Transform parent, bool active = true, params Type[] components)
    {
        // Extra components are added before SetActive, so an object built inactive already carries
        // them; components that callers add later go onto an object that may be inactive, and
        // Unity delays their Awake until it is activated.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        go.SetActive(active);
        return go;
    }

    static GameObject Canvas()
    {
        // The root named Canvas carries the Canvas component that the command runner's OnCanvas
        // looks for.
        var go = UI("Canvas", null);
        go.AddComponent<Canvas>();
        go.AddComponent<ChangeToScreenSpace>();
        return go;
    }

    static GameObject Camera(string name, Vector3 position)
    {
        // The MainCamera tag lets Camera.main find it, and LookAt aims it at the world origin.
        var go = Child(name, null, position);
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        go.transform.LookAt(Vector3.zero);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Star(string name, Transform parent)
    {
        var star = UI(name, parent).AddComponent<Image>();
        Label("Star", star.transform, "*");
        return star;
    }

    static Text Translated(Text label, string key)
    {
        // Returns the label so calls can chain, as the CompleteScreen.Title assignment does.
        label.gameObject.AddComponent<LanguageText>().LangText = new LangString { KeyName = key };
        return label;
    }

    static Text Counter(string name, Transform parent, string format)
    {
        var label = Label(name, parent, "");
        label.gameObject.AddComponent<AnimText>().Text = format;
        return label;
    }

    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        // The Image is added before the Button, and a null onClick leaves the button without a
        // listener.
        var go = UI(name, parent, true, typeof(Image));
        var button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    /// <summary>
    /// Adds only a MeshRenderer, with no mesh or filter.
    /// </summary>
    static void Mesh(GameObject go) => go.AddComponent<MeshRenderer>();

    /// <summary>Missing art: a blank placeholder sprite.</summary>
    static Sprite Blank() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
}
