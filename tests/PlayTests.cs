/*
 * Plays the level map and Level2 as a player does, then checks the rules these rest on. The level
 * side covers the countdown and walking waves, building, shooting, selecting and upgrading
 * turrets, pause and x2 speed, and shield and HP bars. The remaining tests cover kill rewards,
 * pool reuse, saved progress and the shop and placement guards. Select, Hit and BothWaves set up
 * the shared situations, and WaitFor bounds waits in game time. LoseTests shares one
 * StatsServerProcess per class and points http_proxy at it, so the failure post of a lost level
 * can be read from its Lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The level map and a level as a player plays them, then the rules they rest on.</summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// The money of the running level, not the saved GamePref money.
    /// </summary>
    static int Money => GameManager.getInstance().Money;

    /// <summary>
    /// The first enemy in GameManager's list, or null when none has spawned.
    /// </summary>
    static Enemy Spawned() => GameManager.getInstance().Enemys.FirstOrDefault();

    /// <summary>Runs frames until the condition holds or the game seconds run out.</summary>
    static bool WaitFor(System.Func<bool> done, float seconds)
    {
        // The frame count comes from game seconds divided by Commands.FrameTime. For example, 20
        // seconds at a FrameTime of 0.02 allows up to 1000 frames. done is checked once more after
        // the loop so the result reflects the last frame.
        for (int i = 0; i < seconds / Commands.FrameTime && !done(); i++) Commands.Frames(1);
        return done();
    }

    [Fact]
    public void MapShowsSavedProgressSelectsTheNextLevelAndPlaysTheTappedOne()
    {
        Load("_MainMenu2");
        // Fresh progress selects level 1 and shows level 2 locked.
        Assert.Equal("1", TextNamed("SelectedLevel").text);
        Assert.True(ButtonNamed("Level2Locked").gameObject.activeInHierarchy);
        var pref = new GamePref();
        pref.getQuest(1).Completed = true;
        pref.getQuest(1).StarCount = 2;
        pref.getQuest(2).Locked = false;
        pref.Save();
        // After saving level 1 as done with 2 stars and level 2 unlocked, the map selects level 2.
        // Level 1's button shows two stars and no lock.
        Load("_MainMenu2");
        Assert.Equal("2", TextNamed("SelectedLevel").text);
        var first = UnityEngine.Object.FindObjectsOfType<LevelButton>().First(b => b.name == "LevelButton1");
        Assert.True(first.Star2.gameObject.activeSelf);
        Assert.False(first.Star3.gameObject.activeSelf);
        Assert.False(first.LockedGO.activeSelf);
        // Tapping Level1 overrides the selection, so Play loads Level1.
        Run("click Level1", "click PlayButton", "wait 0.1");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CountdownShowsTheComingEnemyThenTheWaveWalksTheWay()
    {
        Load("Level2");
        Assert.Equal("400 $", TextNamed("MoneyText").text);
        var ui = GameUI.getInstance();
        Assert.True(ui.CountRingGO.activeSelf);
        Assert.NotNull(Find<EnemyPicture>().GetComponent<Image>().sprite);
        // Making the enemy picture must release its render texture, leaving neither the active
        // texture nor the screenshot camera's target set.
        Assert.Null(RenderTexture.active); // the picture's render texture is let go
        Assert.Null(Find<ScreenShot>().cam.targetTexture);
        // The countdown before the first wave lasts about 5 seconds.
        Run("wait 5.1");
        Assert.False(ui.CountRingGO.activeSelf);
        Assert.Equal("Cars 1/2", TextNamed("WaweLabel").text);
        var car = Spawned();
        var start = car.transform.position;
        Run("wait 1");
        // Rounded to one decimal place, the car covers 5.0 units in one second.
        Assert.Equal(5, Vector3.Distance(start, car.transform.position), 1);
        // The debug button brings the second wave in at once.
        Run("click TestDebug3");
        Assert.Equal("Heavy tanks 2/2", TextNamed("WaweLabel").text);
    }

    [Fact]
    public void ShopBuildsTheChosenTurretOnAnAreaAndConfirmPaysForIt()
    {
        Load("Level2");
        Run("click ShopButton", "wait 0.5");
        Assert.NotNull(Find<UIPanelShop>());
        Run("click BuyBulleter", "wait 0.5");
        // Picking a turret closes the shop and places a turret base whose green floor marks a
        // valid area.
        Assert.Null(Find<UIPanelShop>());
        var tb = TurretBuilder.getInstance().CreatedTurretBase;
        Assert.Equal(Color.green, tb.Floor.GetComponent<Renderer>().material.color);
        Assert.True(ButtonNamed("ConfirmButton").interactable);
        Run("click ConfirmButton");
        // Confirm charges the turret's price from Level2's 400: 400 → 300.
        Assert.Equal(300, Money);
        // The turret starts below ground, then rises to y 0 within 1.2 seconds and becomes Ready.
        Assert.True(tb.GetTurret().transform.position.y < -5);
        Run("wait 1.2");
        Assert.Equal(Turret.ETurretStatus.Ready, tb.GetTurret().getStatus());
        Assert.Equal(0, tb.GetTurret().transform.position.y, 2);
        Assert.True(ButtonNamed("ShopButton").gameObject.activeInHierarchy);
    }

    [Fact]
    public void ReadyTurretShootsTheComingEnemyDeadAndEarnsXp()
    {
        Load("Level2");
        var turret = BuildTurret().GetTurret();
        Run("click TestDebug3", "wait 0.1");
        var car = Spawned();
        Assert.True(WaitFor(() => car == null, 20));
        // One car's reward is 20 on top of the 300 left after building.
        Assert.Equal(300 + 20, Money);
        Assert.True(turret.getCurrentXP() >= 40);
    }

    [Fact]
    public void TappingATurretSelectsItAndShowsItsUpgrade()
    {
        var saved = new System.IO.StringWriter();
        // Saved progress is stored as XML of GamePrefData under "game_pref"; bulleter skill level
        // 1 adds 2 to the base damage of 10.
        new System.Xml.Serialization.XmlSerializer(typeof(GamePrefData)).Serialize(saved, new GamePrefData { BulleterSkillLevel = 1 });
        PlayerPrefs.SetString("game_pref", saved.ToString());
        Load("Level2");
        var tb = BuildTurret();
        Assert.Equal(10 + 2, tb.GetTurret().BulletSettings.getDamage());
        Select(tb);
        Assert.True(tb.ProjectorGO.enabled);
        Assert.True(tb.NameGO.activeSelf);
        Assert.Equal("150 $", TextNamed("UpgradeMoney").text);
        // The upgrade stays disabled while the turret's XP is not full.
        Assert.False(ButtonNamed("UpgradeButton").interactable);
        // With XP full but 100 money against the 150 price, the button is still disabled; 50 more
        // makes it usable.
        GameManager.getInstance().Money = 100;
        tb.GetTurret().GiveExp(50);
        Assert.Equal(1, GameUI.getInstance().UpgradeButtonProgressValue.fillAmount);
        Assert.False(ButtonNamed("UpgradeButton").interactable);
        GameManager.getInstance().GiveMoney(50); // a kill's reward reaches the price
        Assert.True(ButtonNamed("UpgradeButton").interactable);
        var shots = tb.GetTurret().BulletSettings;
        shots.Skill.MinAttackTime = shots.Skill.MaxAttackTime = 10; // a skill's attack time adds to the turret's
        shots.NextAttackTime = 0;
        shots.Fire();
        // Fire sets the next shot at least AttackSpeedMin plus the skill's 10 seconds after now.
        Assert.True(shots.NextAttackTime >= Time.time + shots.AttackSpeedMin + 10);
    }

    [Fact]
    public void PauseStopsTimeAndHidesTheHudUntilClosed()
    {
        Load("Level2");
        var ring = GameUI.getInstance().CRing;
        Run("key Escape");
        Assert.True(PauseScreen.getInstance().gameObject.activeSelf);
        Assert.False(GameScreen.getInstance().isShowing());
        var fill = ring.fillAmount;
        Run("wait 1");
        // While paused the countdown ring does not move; after resume it goes down again.
        Assert.Equal(fill, ring.fillAmount);
        Run("click ResumeButton", "wait 1");
        Assert.True(GameScreen.getInstance().isShowing());
        Assert.True(ring.fillAmount < fill);
        Run("click MenuButton");
        // The menu button opens the same pause; Escape closes it and sets timeScale back to 1.
        Assert.True(PauseScreen.getInstance().isPaused());
        Run("key Escape");
        Assert.False(PauseScreen.getInstance().isPaused());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void X2DoublesTimeAndHalvesFlyingBodiesOnce()
    {
        Load("Level2");
        // A body with no gravity, moving at 10 along z, shows how x2 changes flying bodies.
        var body = new GameObject("Body").AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = new Vector3(0, 0, 10);
        var ring = GameUI.getInstance().CRing;
        Run("toggle X2Speed");
        var fill = ring.fillAmount;
        Run("wait 1");
        // x2 halves the body's velocity once, 10 → 5. The countdown ring loses 2/5 in one real
        // second: 2 game seconds of a roughly 5-second countdown.
        Assert.Equal(5, body.velocity.z);
        Assert.Equal(fill - 2f / 5, ring.fillAmount, 3);
        // Turning x2 off restores timeScale 1 and fixedDeltaTime 0.02, but leaves the body at 5
        // instead of doubling it back.
        Run("toggle X2Speed");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.Equal(5, body.velocity.z);
    }

    static void Select(TurretBase tb)
    {
        // Taps the screen spot where BuildTurret places its turret, then checks that turret became
        // the selected one.
        Run("tap 640 400");
        Assert.Same(tb, GameUI.getInstance().SelectedTurret);
    }

    static Color FloorColor(TurretBase tb) => tb.Floor.GetComponent<Renderer>().material.color;

    static Damage Hit(float damage)
    {
        var hit = new GameObject("Hit").AddComponent<Damage>();
        hit.Damage = damage;
        return hit;
    }

    /// <summary>Both waves of Level2 at once (debug button): cars without a shield, tanks with one.</summary>
    static (Enemy car, Enemy tank) BothWaves()
    {
        Load("Level2");
        Run("click TestDebug3", "click TestDebug3", "wait 0.1");
        var enemys = GameManager.getInstance().Enemys;
        // Cars are told from tanks by MaximumShield: 0 for cars, above 0 for tanks.
        return (enemys.First(e => e.EnemyInfo.MaximumShield == 0), enemys.First(e => e.EnemyInfo.MaximumShield > 0));
    }

    static MainProp Bars(Enemy enemy) => enemy.GetComponentInChildren<MainProp>();

    [Fact]
    public void HitsTakeTheShieldFirstThenHpAndTheBarsShowBoth()
    {
        var (car, tank) = BothWaves();
        // Only shielded enemies show the second bar, Progress2.
        Assert.False(Bars(car).Progress2.gameObject.activeSelf);
        Assert.True(Bars(tank).Progress2.gameObject.activeSelf);
        // The shield takes a hit first. 30 of the tank's 40 shield leaves 10, a 0.25 fill, with HP
        // untouched.
        tank.ApplyDamage(Hit(30));
        Assert.Equal(0.25f, Bars(tank).GO_Val2.fillAmount, 3);
        Assert.Equal(1, Bars(tank).GO_Val.fillAmount);
        Assert.True(tank.ShieldGO.activeSelf);
        // The next 30 uses up the last 10 of shield and puts 20 into HP: 90 → 70, a 70/90 fill.
        // The shield object then hides.
        tank.ApplyDamage(Hit(30));
        Assert.Equal(0, Bars(tank).GO_Val2.fillAmount);
        Assert.Equal(70f / 90, Bars(tank).GO_Val.fillAmount, 3);
        Assert.False(tank.ShieldGO.activeSelf);
    }

    [Fact]
    public void AKillPaysItsRewardOnceAndLeavesTheEnemyList()
    {
        var (car, _) = BothWaves();
        // The second 40 lands after the car is already dead, yet the reward of 20 is paid once.
        car.ApplyDamage(Hit(40));
        car.ApplyDamage(Hit(40));
        Assert.Equal(400 + 20, Money);
        // The dead car leaves Enemys at once, and its object is gone after the next frame.
        Assert.DoesNotContain(car, GameManager.getInstance().Enemys);
        Commands.Frames(1);
        Assert.True(car == null);
    }

    [Fact]
    public void PoolReusesAnInactiveCopyAndALateUnspawnSparesARespawnedOne()
    {
        Load("Level2");
        var prefab = Resources.Load<GameObject>("Effects/Explosion");
        var copy = WPool.Spawn(prefab, Vector3.zero, Quaternion.identity);
        // A delayed unspawn is scheduled, then the copy is unspawned at once, so the next Spawn
        // hands back this same inactive copy at the new position.
        WPool.Unspawn(copy, 0.5f);
        WPool.Unspawn(copy, 0);
        Assert.Same(copy, WPool.Spawn(prefab, Vector3.one, Quaternion.identity));
        Assert.True(copy.activeSelf);
        Assert.Equal(Vector3.one, copy.transform.position);
        // The 0.5 second unspawn, scheduled before the respawn, does not deactivate the respawned
        // copy.
        Run("wait 0.6");
        Assert.True(copy.activeSelf);
        // An unspawn scheduled after the respawn still works once its 0.2 seconds pass.
        WPool.Unspawn(copy, 0.2f);
        Run("wait 0.3");
        Assert.False(copy.activeSelf);
    }

    [Fact]
    public void SavedProgressIsReadBackAndOnlyLevelOneStartsOpen()
    {
        var pref = new GamePref();
        Assert.False(pref.getQuest(1).Locked);
        Assert.True(pref.getQuest(2).Locked);
        pref.Money = 250;
        pref.getQuest(2).StarCount = 3;
        pref.Save();
        var again = new GamePref();
        Assert.Equal(250, again.Money);
        Assert.Equal(3, again.getQuest(2).StarCount);
        // Saved stars do not unlock a level; quest 2 stays locked after reading back.
        Assert.True(again.getQuest(2).Locked);
    }

    [Fact]
    public void BuyButtonsAreDisabledWithoutEnoughMoney()
    {
        Load("Level2");
        // After a Sonic and a Bulleter are built, the money left still covers a Bulleter but not a
        // Rocketer or a Sonic.
        BuildTurret("BuySonic");
        BuildTurret();
        Run("click ShopButton", "wait 0.5");
        Assert.True(ButtonNamed("BuyBulleter").interactable);
        Assert.False(ButtonNamed("BuyRocketer").interactable);
        // Run returns "… is not interactable" instead of clicking a disabled button.
        Assert.Equal("BuySonic is not interactable", Run("click BuySonic"));
    }

    [Fact]
    public void ConfirmIsDisabledOutsideAnArea()
    {
        Load("Level2");
        // Dragging the placed base off the build area turns its floor red and disables Confirm;
        // dragging it back makes both valid again.
        Run("click ShopButton", "wait 0.5", "click BuyBulleter", "wait 0.5", "drag 640 400 900 400", "wait 0.1");
        var tb = TurretBuilder.getInstance().CreatedTurretBase;
        Assert.True(FloorColor(tb) == Color.red);
        Assert.Equal("ConfirmButton is not interactable", Run("click ConfirmButton"));
        Run("drag 900 400 640 400", "wait 0.1");
        Assert.True(FloorColor(tb) == Color.green);
        Assert.True(ButtonNamed("ConfirmButton").interactable);
    }

    [Fact]
    public void EscapeClosesTheShopThenCancelsABuild()
    {
        Load("Level2");
        // The first Escape closes the open shop and returns to the GameUI screen mode.
        Run("click ShopButton", "wait 0.5", "key Escape", "wait 0.5");
        Assert.Null(Find<UIPanelShop>());
        Assert.Equal(GameUI.EScreenMode.GameUI, GameUI.getInstance().ScreenMode);
        // Escape while placing removes the unbuilt base, charges no money and does not open the
        // pause screen.
        Run("click ShopButton", "wait 0.5", "click BuyBulleter", "wait 0.5", "key Escape");
        Assert.Null(Find<TurretBase>());
        Assert.Equal(400, Money);
        Assert.True(ButtonNamed("ShopButton").gameObject.activeInHierarchy);
        Assert.False(PauseScreen.getInstance().isPaused());
    }

    [Fact]
    public void UpgradingPaysSinksTheTurretAndRaisesTheNextLevel()
    {
        Load("Level2");
        var tb = BuildTurret();
        Select(tb);
        tb.GetTurret().GiveExp(50);
        Run("click UpgradeButton");
        // The upgrade price of 150 is paid from 300. The turret is Downing until it comes back as
        // a Ready level 2 turret after 2.2 seconds.
        Assert.Equal(300 - 150, Money);
        Assert.Equal(Turret.ETurretStatus.Downing, tb.GetTurret().getStatus());
        Run("wait 2.2");
        Assert.Equal(2, tb.GetTurret().Level);
        Assert.Equal(Turret.ETurretStatus.Ready, tb.GetTurret().getStatus());
        Assert.Contains("LEVEL 2", tb.NameText.text);
        Assert.False(GameUI.getInstance().BottomUpgradeButton.activeSelf);
    }

    [Fact]
    public void TappingTheGroundDeselects()
    {
        Load("Level2");
        var tb = BuildTurret();
        Select(tb);
        // A tap at a spot away from the turret clears the selection and hides its projector, name
        // and upgrade button.
        Run("tap 100 100", "wait 0.3");
        Assert.Null(GameUI.getInstance().SelectedTurret);
        Assert.False(tb.ProjectorGO.enabled);
        Assert.False(tb.NameGO.activeSelf);
        Assert.False(GameUI.getInstance().BottomUpgradeButton.activeSelf);
    }
}

/// <summary>Losing a level, with the stats server stand-in to see the post.</summary>
public class LoseTests : GameTest, IClassFixture<StatsServerProcess>
{
    readonly StatsServerProcess _server;

    public LoseTests(StatsServerProcess server)
    {
        _server = server;
        // Runs after the GameTest constructor, so it replaces that constructor's http_proxy with
        // the server's Proxy.
        System.Environment.SetEnvironmentVariable("http_proxy", server.Proxy);
    }

    [Fact]
    public void EnemyFireBreaksTheBaseAndTheLevelFails()
    {
        Load("Level2");
        var player = Find<PlayerBuild>();
        // At 6 HP, a few enemy hits break the base.
        player.HP = 6;
        var bar = player.HPProgress;
        // Server lines already present are skipped, so only posts made during this test count.
        int from = _server.Lines.Length;
        Run("click TestDebug3");
        // Keeps a reference to the base, because the player variable compares equal to null once
        // the object is destroyed; the loop ends on that.
        var build = player;
        for (int i = 0; i < 2000 && player != null; i++) Commands.Frames(1);
        Assert.True(build.HP <= 0); // a hit larger than the HP left takes it below 0
        // The HP text shows the value truncated to int after "%", even when HP has fallen below 0.
        Assert.Equal("%" + (int)build.HP, TextNamed("HPText").text);
        Assert.Equal(0, bar.fillAmount);
        Assert.Equal(3, GameObject.Find("ExplosionGO").GetComponentsInChildren<Rigidbody>().Length);
        Run("wait 0.6");
        Assert.True(Find<UnCompleteScreen>() != null);
        // Waits up to 10 seconds of real time for the post, running frames in between.
        var until = System.DateTime.Now.AddSeconds(10);
        while (!_server.Lines.Skip(from).Any(l => l.Contains("proc=UnsuccessfulLevel par1=2 par2=0")) && System.DateTime.Now < until)
            Commands.Frames(1);
        Assert.Contains(_server.Lines.Skip(from), l => l.Contains("proc=UnsuccessfulLevel par1=2 par2=0"));
    }

    [Fact]
    public void ASecondHitInTheBasesLastFrameBreaksItOnce()
    {
        Load("Level2");
        var player = Find<PlayerBuild>();
        player.HP = 1;
        var hit = new GameObject("Hit").AddComponent<Damage>();
        hit.Damage = 5;
        // Both hits land in the same frame, after the first already broke the base, and only one
        // ExplosionGO may result.
        player.ApplyDamage(hit);
        player.ApplyDamage(hit);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "ExplosionGO");
    }
}
