/*
 * Plays whole levels through the shared command runner to check how a level ends and what follows.
 * It covers winning with its stars and doubled gift, going to the next level, restarting and
 * returning to the map, and the screenshot key. It also walks the tutorial steps and checks which
 * of enemy spawning or timed actions each step pauses. The remaining tests cover language lookup,
 * the editor-side level and skill data, and the debug buttons. Hit, Win, TimerPaused and
 * AssertStep are shared by several tests. Saved progress lasts across loads inside one test,
 * because only GameTest's constructor clears PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Winning, leaving a level, screenshot, tutorial, languages, editor data, small parts.</summary>
public class FlowTests : GameTest
{
    /// <summary>
    /// Wraps the amount in a Damage component on a new GameObject, the form ApplyDamage takes; each
    /// call leaves another "Hit" object in the scene.
    /// </summary>
    static Damage Hit(float damage)
    {
        var hit = new GameObject("Hit").AddComponent<Damage>();
        hit.Damage = damage;
        return hit;
    }

    /// <summary>Brings the base to hp (of 100), spawns both waves at once (debug button) and kills each enemy as it comes.</summary>
    internal static void Win(float hp = 100)
    {
        // Lowers the base before the enemies come, so the level ends with the base at hp. For
        // example, hp 60 applies a 40 hit, and the star count is read from what is left.
        if (hp < 100) Find<PlayerBuild>().ApplyDamage(Hit(100 - hp));
        // One 1000-damage hit object is reused for every enemy on every frame.
        var hit = Hit(1000);
        Run("click TestDebug3", "click TestDebug3");
        // Capped at 1000 frames so a level that never finishes still ends the loop; the assert
        // below then fails.
        for (int i = 0; i < 1000 && !GameManager.getInstance().FinishGame; i++)
        {
            // ToArray copies the list first, because a kill removes the enemy from Enemys while
            // the loop is still walking it.
            foreach (var enemy in GameManager.getInstance().Enemys.ToArray()) enemy.ApplyDamage(hit);
            Commands.Frames(1);
        }
        Assert.True(GameManager.getInstance().FinishGame);
    }

    /// <summary>
    /// Returns the tutorial step screen in the scene, or null when no step is shown.
    /// </summary>
    static HelperScreen Shown() => Find<HelperScreen>();

    [Fact]
    public void ClearingTheLastWaveWinsAndTheX2GiftDoublesIt()
    {
        Load("Level2");
        Win();
        // Gives the complete screen time to open after FinishGame is set.
        Run("wait 1.5");
        Assert.Equal(GameUI.EScreenMode.CompleteScreen, GameUI.getInstance().ScreenMode);
        Assert.Equal("Star3", Find<CompleteScreen>().StarAnimator.lastTrigger);
        Assert.False(GameScreen.getInstance().isShowing());
        // Level2's gift at full hp is 200 $ and 100 XP; the money is already in the saved progress
        // before the X2 button is used.
        Assert.Equal("200 $", TextNamed("GiftDolar").text);
        Assert.Equal("100 XP", TextNamed("GiftXP").text);
        var pref = new GamePref();
        Assert.True(pref.getQuest(2).Completed);
        Assert.False(pref.getQuest(3).Locked);
        Assert.Equal(200, pref.Money);

        // The X2 gift doubles both labels and the saved money, 200 to 400. Its button then hides
        // so it can be used only once, and ADLoadingScreen is closed again.
        Run("click X2GiftButton", "wait 1.5");
        Assert.Equal(400, new GamePref().Money);
        Assert.Equal("400 $", TextNamed("GiftDolar").text);
        Assert.Equal("200 XP", TextNamed("GiftXP").text);
        Assert.False(ButtonNamed("X2GiftButton").gameObject.activeInHierarchy);
        Assert.False(Find<GameUI>().ADLoadingScreen.activeSelf);
    }

    [Fact]
    public void StarsFollowTheBaseHpTheBestIsKeptAndEachGiftIsAdded()
    {
        // Each case is (base hp, stars shown, best stars saved). 60 gives 2; 30 shows 1 but the
        // saved best stays 2; 70 raises it to 3.
        foreach (var (hp, stars, best) in new[] { (60f, 2, 2), (30f, 1, 2), (70f, 3, 3) })
        {
            Load("Level2");
            Win(hp);
            Run("wait 1.1");
            Assert.Equal("Star" + stars, Find<CompleteScreen>().StarAnimator.lastTrigger);
            Assert.Equal(best, new GamePref().getQuest(2).StarCount);
        }
        // Each of the three wins adds Level2's 200 gift to the saved money: 3 × 200 = 600.
        Assert.Equal(600, new GamePref().Money);
    }

    [Fact]
    public void NextLevelReloadAndMainMenuLeaveTheLevel()
    {
        Load("Level1");
        // Marks every tutorial step done, so no step screen is shown or pauses anything while the
        // test clicks through Level1.
        foreach (HelperManager.ESteps step in Enum.GetValues(typeof(HelperManager.ESteps)))
            HelperManager.instance.CompleteStep(step);
        Win();
        Run("click NextLevelButton");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);

        // One debug click starts a wave, so the wave label has text; the menu button then pauses
        // with timeScale 0.
        Run("wait 0.1", "click TestDebug3", "click MenuButton");
        var before = GameManager.getInstance();
        Assert.Equal(0, Time.timeScale);
        // A restart reloads the same scene with a new GameManager, turns time back on and clears
        // the wave label.
        Run("click RestartButton");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.NotSame(before, GameManager.getInstance());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("", TextNamed("WaweLabel").text);

        // X2 speed is still on when the level is left; the check after PlayButton shows timeScale
        // and fixedDeltaTime are back to 1 and 0.02 in the next level.
        Run("wait 0.1", "toggle X2Speed", "click MenuButton", "click MainMenuButton");
        // The loading screen shows at once, and the scene switches only after the following wait.
        Assert.True(Find<GameUI>().LoadingScreen.activeSelf);
        Run("wait 0.1");
        Assert.Equal("_MainMenu2", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find<MapManager>());

        Run("click PlayButton", "wait 0.1");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        Win();
        // Console output is caught while leaving Level2. The finally puts the old writer back even
        // if Run throws, so later output still prints.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try { Run("click NextLevelButton", "wait 0.1"); }
        finally { Console.SetOut(console); }
        // No Level3 scene can be loaded. The game logs exactly one "Error: Scene 'Level3'" line
        // with no exception and stays on Level2's complete screen.
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(GameUI.EScreenMode.CompleteScreen, GameUI.getInstance().ScreenMode);
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Error: Scene 'Level3'"));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void SpaceWritesAPngScreenshot()
    {
        Load("Level2");
        // The folder sits next to the project's data folder. Files already there are listed first,
        // so the new shot is the single added one; a missing folder counts as empty.
        var dir = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "ScreenShoots"));
        var before = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
        Run("key Space");
        var shot = Directory.GetFiles(dir).Except(before).Single();
        var bytes = File.ReadAllBytes(shot);
        // Deleted before the asserts so a failing check does not leave the file behind.
        File.Delete(shot);
        // The first four bytes must equal this fixed file signature, and the size rules out an
        // empty file.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, bytes.Take(4));
        Assert.True(bytes.Length > 1000);
    }

    /// <summary>
    /// Queues an action on WTimer and runs two frames. It returns true when the action has not run,
    /// meaning timed actions are paused.
    /// </summary>
    static bool TimerPaused()
    {
        bool ran = false;
        WTimer.AddAction(() => ran = true);
        Commands.Frames(2);
        return !ran;
    }

    /// <summary>The shown step is <paramref name="step"/> alone and pauses what its screen says.</summary>
    static void AssertStep(HelperManager.ESteps step)
    {
        // Every step screen in the scene is gathered, so the check fails if two steps show at
        // once.
        var shown = UnityEngine.Object.FindObjectsOfType<HelperScreen>();
        Assert.Equal(new[] { step }, shown.Select(s => s.Step));
        // The spawner is paused exactly when the screen's PauseType is Spawn, and timed actions
        // exactly when it is Time; a step pausing one leaves the other running.
        Assert.Equal(shown[0].PauseType == HelperScreen.EPauseType.Spawn, EnemySpawner.getInstance().Paused);
        Assert.Equal(shown[0].PauseType == HelperScreen.EPauseType.Time, TimerPaused());
        // Escape while a step shows must not open the pause screen.
        Run("key Escape");
        Assert.False(PauseScreen.getInstance().isPaused());
    }

    [Fact]
    public void TutorialLeadsThroughShopAndBuildOnce()
    {
        Load("Level1");
        AssertStep(HelperManager.ESteps.Click_StoreButton);
        // The pointer inside the step screen must move over 0.2 seconds to show it is animated.
        var pointer = Shown().GetComponentInChildren<HelperAnimation>().GetComponent<RectTransform>();
        var start = pointer.anchoredPosition3D;
        Run("wait 0.2");
        Assert.NotEqual(start, pointer.anchoredPosition3D);

        Run("click ShopButton");
        // Opening the shop closes the first step at once; the next step shows only after the
        // shop's 0.5 second wait.
        Assert.Null(Shown());
        Run("wait 0.5");
        AssertStep(HelperManager.ESteps.Select_TurretInStore);
        Run("click BuyBulleter", "wait 0.2");
        AssertStep(HelperManager.ESteps.Click_ConfirmBuildOkeyButton);
        Run("click ConfirmButton");
        Assert.Null(Shown());
        Assert.False(EnemySpawner.getInstance().Paused);

        // Reloading Level1 in the same test keeps the completed steps. No step shows, spawning
        // runs, and Escape opens the pause screen again.
        Load("Level1");
        Assert.Null(Shown());
        Assert.False(EnemySpawner.getInstance().Paused);
        Run("key Escape");
        Assert.True(PauseScreen.getInstance().isPaused());
    }

    [Fact]
    public void TutorialUpgradeStepsFollowTheTurretsFullXp()
    {
        Load("Level1");
        var turret = BuildTurret();
        Run("click TestDebug3");
        // Waits up to 1500 frames for the wave to give the turret enough XP for the level-up step
        // to appear.
        for (int i = 0; i < 1500 && Shown() == null; i++) Commands.Frames(1);
        AssertStep(HelperManager.ESteps.Select_LevelUpTarret);
        // The step waits for this turret's object to be selected.
        Assert.Same(turret.gameObject, HelperManager.instance.WaitingSelectObject);

        // Tapping the turret's spot selects it and moves on to the upgrade-button step; the
        // upgrade then ends the tutorial.
        Run("tap 640 360");
        AssertStep(HelperManager.ESteps.Click_TurretUpgradeButton);
        Run("click UpgradeButton");
        Assert.Null(Shown());
        Assert.False(HelperManager.isActive());
    }

    [Fact]
    public void LosingWhileAStepShowsClosesItAndOpensTheFailScreen()
    {
        Load("Level1");
        BuildTurret();
        Run("click TestDebug3");
        for (int i = 0; i < 1500 && Shown() == null; i++) Commands.Frames(1);
        Assert.Equal(HelperManager.ESteps.Select_LevelUpTarret, Shown().Step);
        // A 100 hit breaks the base while the level-up step is still showing.
        Find<PlayerBuild>().ApplyDamage(Hit(100));
        Run("wait 1");
        Assert.Equal(GameUI.EScreenMode.UnCompleteScreen, GameUI.getInstance().ScreenMode);
        Assert.Null(Shown());
        // The step closed by the loss is not marked completed.
        Assert.False(HelperManager.instance.isCompletedStep(HelperManager.ESteps.Select_LevelUpTarret));
    }

    [Fact]
    public void LabelsShowTheChosenLanguage()
    {
        // The saved language index is read when the level loads. It applies both to HUD labels and
        // to the pause screen opened later.
        PlayerPrefs.SetInt("game_lang", 2);
        Load("Level2");
        Assert.Equal("Mağaza", TextNamed("ShopLabel").text);
        Run("click MenuButton");
        Assert.Equal("Duraklat", TextNamed("PauseTitle").text);
    }

    [Fact]
    public void LanguageFallsBackToEnglishAndFillsValues()
    {
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // Language picks its table from the UI culture when it is built. A culture with no
            // table of its own, here fr-FR, gets English. The finally restores the culture.
            CultureInfo.CurrentUICulture = new CultureInfo("tr-TR");
            Assert.Equal("Oyna", new Language()["play"]);
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            Assert.Equal("Play", new Language()["play"]);
        }
        finally { CultureInfo.CurrentUICulture = culture; }
        // A missing key returns the text "null", not an exception.
        Assert.Equal("null", Language.Get("no_such_key"));
        Language.getInstance().Collection.Add("score", "%value1 of %value2");
        // %value1 and %value2 are replaced by the arguments in order: 3 and 5 give "3 of 5".
        Assert.Equal("3 of 5", Language.Get("score", 3, 5));
    }

    [Fact]
    public void FindLanguageNameFindsALabelsKeyFromItsText()
    {
        Load("Level2");
        var label = new GameObject("Label", typeof(RectTransform)).AddComponent<Text>();
        label.text = "ana menü";
        // Adding LanguageText to a label finds the key whose text matches the label's text.
        // FindLanguageName sets the key from a given text instead.
        var lang = label.gameObject.AddComponent<LanguageText>();
        Assert.Equal("main_menu", lang.LangText.KeyName);
        lang.FindLanguageName("Yukselt");
        Assert.Equal("upgrade", lang.LangText.KeyName);
    }

    [Fact]
    public void EditorButtonsFillLevelAndSkillData()
    {
        var levels = ScriptableObject.CreateInstance<LevelManager>();
        // Two adds make Levels[1], which is numbered 2 in its info text.
        levels.add();
        levels.add();
        var level = levels.Levels[1];
        level.InsertWawe();
        var wave = level.Enemys[0];
        wave.EnemyInfo = new EnemyInfo { Name = "Big tank", EnemyType = Enemy.EEnemyType.Tank, Level = 2 };
        // EditorGetNative fills the wave from its type and level: damage 8, range 10, name "Tank
        // 2" and the preview from Enemys/Tanks/Tank2. ToString gives EnemyInfo.Name.
        wave.EditorGetNative();
        Assert.Equal("LEVEL 2 [ Enemy Count : 1 ]", level.info);
        Assert.Equal((8f, 10f, "Tank 2"), (wave.Special_Damage, wave.Special_AttackRange, wave.WaweName));
        Assert.Same(Resources.Load("Enemys/Tanks/Tank2"), wave.Preview);
        Assert.Equal("Big tank", wave.ToString());

        // Reads the project's TurretSkills asset, so these values follow that asset's data.
        var skills = Resources.Load<TurretSkills>("TurretSkills");
        Assert.Equal(15, skills.Bulleter_2.Damage);
        Assert.Equal(5, skills.Total3.Damage);
    }

    [Fact]
    public void LevelsDropNullsAndAreNumberedInOrder()
    {
        var levels = ScriptableObject.CreateInstance<LevelManager>();
        GameLevel a = new GameLevel(), b = new GameLevel(), c = new GameLevel();
        // Setting Levels drops the nulls and numbers the rest 1, 2, 3 in list order. getLevel
        // looks a level up by that number and returns null past the end.
        levels.Levels = new List<GameLevel> { null, a, null, null, b, c };
        Assert.Equal(new[] { a, b, c }, levels.Levels);
        Assert.Equal(new[] { 1, 2, 3 }, levels.Levels.Select(l => l.Level));
        Assert.Same(b, levels.getLevel(2));
        Assert.Null(levels.getLevel(4));
    }

    [Fact]
    public void SkillLevelsSumTheFirstEntries()
    {
        var skills = ScriptableObject.CreateInstance<TurretSkills>();
        skills.AddItem3();
        skills.AddItem3();
        skills.AddItem3();
        var list = skills.RocketerSkills;
        (list[0].Damage, list[0].AttackRange, list[0].Money) = (10, 2, 100);
        (list[1].Damage, list[1].Money) = (5, 250);
        (list[2].Damage, list[2].Money) = (5, 400);

        // getSkill(level n) sums Damage and AttackRange over the first n entries but takes Money
        // and Level from entry n. Level 2 gives 10+5 = 15 damage, 2+0 = 2 range and 250 money.
        var two = skills.getSkill(Turret.ETurret.Rocketer, 2);
        Assert.Equal((15f, 2f, 250, 2), (two.Damage, two.AttackRange, two.Money, two.Level));
        // Level 0 sums no entries, so every value is zero.
        var zero = skills.getSkill(Turret.ETurret.Rocketer, 0);
        Assert.Equal((0f, 0f, 0), (zero.Damage, zero.AttackRange, zero.Level));
        Assert.Equal(20f, skills.getSkill(Turret.ETurret.Rocketer, 3).Damage);
        // Past the last entry, or with no level given for Radar, it returns null.
        Assert.Null(skills.getSkill(Turret.ETurret.Rocketer, 4));
        Assert.Null(skills.getSkill(Turret.ETurret.Radar));
        // Total3 holds the level-3 sum: 10+5+5 = 20 damage, with the third entry's 400 money and
        // level 3.
        Assert.Equal((20f, 400, 3), (skills.Total3.Damage, skills.Total3.Money, skills.Total3.Level));
    }

    [Fact]
    public void SkillListsDropNullsRenumberAndCopyTheLastEntry()
    {
        var skills = ScriptableObject.CreateInstance<TurretSkills>();
        // Each row reads, replaces and extends one of the four skill lists, so all four follow the
        // same rules.
        var lists = new (Func<List<TurretSkill>> get, Action<List<TurretSkill>> set, Action add)[] {
            (() => skills.BulleterSkills, l => skills.BulleterSkills = l, skills.AddItem1),
            (() => skills.VulleterSkills, l => skills.VulleterSkills = l, skills.AddItem2),
            (() => skills.RocketerSkills, l => skills.RocketerSkills = l, skills.AddItem3),
            (() => skills.SonicSkills, l => skills.SonicSkills = l, skills.AddItem4) };
        foreach (var (get, set, add) in lists)
        {
            TurretSkill a = new TurretSkill(), b = new TurretSkill { Level = 9, Damage = 7, HopCount = 2, Money = 300 };
            set(new List<TurretSkill> { a, null, null, b });
            Assert.Equal(new[] { a, b }, get());
            Assert.Equal(2, b.Level);
            // Each AddItem appends a copy of the last entry's values with the next level, 3.
            add();
            var copy = get()[2];
            Assert.Equal((7f, 2, 300, 3), (copy.Damage, copy.HopCount, copy.Money, copy.Level));
        }
    }

    [Fact]
    public void DebugButtonsBackgroundAndDebugText()
    {
        Load("_MainMenu2");
        // Real time must pass so the seconds-online count written by the background command at the
        // end is at least 1.
        System.Threading.Thread.Sleep(1500);
        Load("Level2");
        var turret = BuildTurret();
        Run("click TestDebug3");
        // Waits for the turret's level-up marker, which appears once the wave has given it full
        // XP.
        for (int i = 0; i < 1500 && !turret.LevelUPGO.activeSelf; i++) Commands.Frames(1);
        // TestDebug1 toggles the level-up marker off, then on again. TestDebug2 removes every
        // turret base.
        Run("click TestDebug1");
        Assert.False(turret.LevelUPGO.activeSelf);
        Run("click TestDebug1");
        Assert.True(turret.LevelUPGO.activeSelf);
        Run("click TestDebug2");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TurretBase>());

        WDebug.Log("hello");
        // WDebug.Log adds the message and "\r\n" to the on-screen DebugText.
        Assert.Equal("hello\r\n", TextNamed("DebugText").text);
        Assert.Equal(RenderMode.ScreenSpaceCamera, Find<Canvas>().renderMode);
        Load("_MainMenu2");
        Run("background");
        Assert.True(PlayerPrefs.GetInt("online_second") >= 1); // since the game started, not since this map load
    }
}
