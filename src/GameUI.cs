/*
 * Drives the in-game HUD through a ScreenMode property whose setter switches the shop button,
 * build confirm bar, turret build areas and pause, shop or failure screens. It also handles the
 * menu and Escape keys, the speed toggle, shop, upgrade and gift buttons. The turret upgrade bar
 * is refreshed from the next turret level, the turret's XP and the player's money. Other scripts
 * reach the component through getInstance, which searches the scene until Start stores this
 * instance and puts the screen into GameUI mode. Scene changes reset the time scale before
 * reloading, or show async progress when returning to the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BE;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    public enum EScreenMode
    {
        GameUI,
        BuildMode,
        Pause,
        BuyingScreen,
        CompleteScreen,
        UnCompleteScreen,
    }

    public GameObject ShopButton;
    public GameObject BottomConfirmButtons;
    public GameObject BottomUpgradeButton;
    public Button BottomBuildConfirmButton;
    public Button BottomBuildCancelButton;
    public Image UpgradeButtonProgressValue;
    public Text UpgradeButtonMoneyText;
    public Button UpgradeButton;
    public Toggle X2Speed;
    /// <summary>
    /// Turret that the upgrade button acts on; while null, onUpgradeButton and RedrawUpgradeButton
    /// return without doing anything.
    /// </summary>
    public TurretBase SelectedTurret;

    public Button Build_ConfirmButton;
    public Button Build_CancelButton;

    public Text MoneyText;
    public Text WaweLabel;
    public Text HeatText;
    public Text HPProgressText;
    public Text GiftDolarText;
    public Text GiftXPText;
    public GameObject GiftX2ButtonParent;

    public GameObject CountRingGO;
    public Transform CountPictureParent;
    public Image CRing;
    public GameObject LoadingScreen;
    public GameObject ADLoadingScreen;

    /// <summary>
    /// Created on the first onX2Gift call and reused on later ones.
    /// </summary>
    private XKODAD x2GiftAd;

    /// <summary>
    /// Setting the mode applies side effects for GameUI, BuildMode, Pause, BuyingScreen and
    /// UnCompleteScreen, while CompleteScreen only stores the value. Assigning the current mode
    /// again reruns its effects.
    /// </summary>
    public EScreenMode ScreenMode
    {
        get => _screenMode;
        set
        {
            _screenMode = value;

            if (_screenMode == EScreenMode.GameUI)
            {
                ShopButton.SetActive(true);
                // The confirm bar slides to (0, -400) over 0.2 and is deactivated only in
                // onFinish, so it stays visible during the slide.
                BottomConfirmButtons.anchoredPosition(.2f, new Vector2(0, -400))
                    .onFinish = () => { BottomConfirmButtons.SetActive(false); };
                TurretBuilder.getInstance().HideAreas();
                // Leaving a pause for play or build mode also closes the pause screen.
                if (PauseScreen.getInstance().isPaused())
                {
                    PauseScreen.getInstance().Hide();
                }
            }

            if (_screenMode == EScreenMode.BuildMode)
            {
                ShopButton.SetActive(false);
                BottomConfirmButtons.SetActive(true);
                // The bar is activated before the slide between (0, -400) and (0, -100), so the
                // movement is visible.
                BottomConfirmButtons.anchoredPosition(.2f, new Vector2(0, -400), new Vector2(0, -100));
                TurretBuilder.getInstance().ShowAreas();
                if (PauseScreen.getInstance().isPaused())
                {
                    PauseScreen.getInstance().Hide();
                }
            }

            if (_screenMode == EScreenMode.Pause)
            {
                PauseScreen.getInstance().Show();
            }

            if (_screenMode == EScreenMode.BuyingScreen)
            {
                UIPanelShop.Show();
            }

            if (_screenMode == EScreenMode.UnCompleteScreen)
            {
                UnCompleteScreen.getInstance().Show();
            }
        }
    }

    public void LoadLevel(int level)
    {
        // Scene names are Level followed by the number; for example, 3 loads Level3.
        SceneManager.LoadScene("Level" + level);
    }

    private EScreenMode _screenMode;
    private static GameUI _instance;

    /// <summary>
    /// In build mode the pending build is cancelled first and then the game pauses. Pause, shop and
    /// end screens ignore the button.
    /// </summary>
    public void onMenuButtonClick()
    {
        if (ScreenMode == EScreenMode.BuildMode)
        {
            TurretBuilder.getInstance().TurretBuildConfirm(false);
        }

        if (ScreenMode == EScreenMode.BuildMode || ScreenMode == EScreenMode.GameUI)
            ScreenMode = EScreenMode.Pause;
    }

    private void Update()
    {
        // Space saves a 2560x1440 screenshot into a ScreenShoots folder next to the data folder,
        // named by the current timestamp.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SaveScreenshotToFile(Application.dataPath + "/../ScreenShoots/screenshot_" +
                                 DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png");
            Debug.Log(Application.dataPath + "/../ScreenShoots/screenshot_" +
                      DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png kaydedildi");
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does nothing once the game is finished.
            if (GameManager.getInstance().FinishGame) return;

            // Continues when no helper is active, or when the active helper's passiveEscape
            // returns false.
            if (HelperManager.isActive() && HelperManager.instance.passiveEscape() == false || !HelperManager.isActive())
            {
                PauseScreen pauseScreen = PauseScreen.getInstance();
                // Build mode only cancels the pending build through TurretBuildConfirm(false).
                // GameUI pauses, the shop closes back to GameUI, and Pause or the end screens
                // return to GameUI.
                if (ScreenMode == EScreenMode.BuildMode)
                {
                    TurretBuilder.getInstance().TurretBuildConfirm(false);
                }
                else if (ScreenMode == EScreenMode.BuildMode || ScreenMode == EScreenMode.GameUI)
                    ScreenMode = EScreenMode.Pause;
                else if (ScreenMode == EScreenMode.BuyingScreen)
                {
                    UIPanelShop.getInstance().Hide();
                    ScreenMode = EScreenMode.GameUI;
                }
                else
                    ScreenMode = EScreenMode.GameUI;
            }
        }
    }

    public static void SaveScreenshotToFile(string filename)
    {
        var resWidth = 2560; var resHeight = 1440;
        // Renders the main camera off-screen at a fixed 2560x1440 with a 24-bit depth buffer,
        // whatever the window size.
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        Camera.main.targetTexture = rt;
        TextureFormat tFormat = TextureFormat.RGB24;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, tFormat, false);
        Camera.main.Render();
        // ReadPixels copies from the active render texture, so that texture must be set after
        // Render and before the read.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        // Points the camera back at the screen and clears the active target before the temporary
        // textures are destroyed.
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(rt);
        Destroy(screenShot);
        // Creates the folder if it is missing, writes the PNG and then opens the file with
        // Application.OpenURL.
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filename));
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
        Application.OpenURL(filename);
    }



    public void SetWaweText(string text)
    {
        WaweLabel.text = text;
    }

    /// <summary>
    /// Returns the cached instance and searches the scene only while none is stored. Start
    /// overwrites the cache with this component.
    /// </summary>
    public static GameUI getInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(GameUI)) as GameUI;
        }

        return _instance;
    }

    private void Start()
    {
        _instance = this;
        // Entering GameUI mode at start hides the confirm bar and the build areas.
        ScreenMode = EScreenMode.GameUI;

        // The bottom bar buttons confirm or cancel the pending turret build.
        BottomBuildConfirmButton.onClick.AddListener(() => { TurretBuilder.getInstance().TurretBuildConfirm(true); });
        BottomBuildCancelButton.onClick.AddListener(() => { TurretBuilder.getInstance().TurretBuildConfirm(false); });
    }


    public void ShowShopPanel()
    {
        if (HelperManager.isActive())
        {
            HelperManager.instance.CompleteStep(HelperManager.ESteps.Click_StoreButton);
        }

        // BuyingScreen mode opens the shop panel through the setter.
        ScreenMode = EScreenMode.BuyingScreen;

        if (HelperManager.isActive())
        {
            // If the tutorial has not yet finished the store selection step, that step is started
            // 0.4 later through WTimer, once the shop has opened.
            if (!HelperManager.instance.isCompletedStep(HelperManager.ESteps.Select_TurretInStore))
            {
                WTimer.AddAction(
                    () => { HelperManager.instance.PlayStep(HelperManager.ESteps.Select_TurretInStore); }, 0.4f);
            }
        }
    }

    public void onToggleCheckX2(bool x2)
    {
        // Reads the toggle rather than the argument. At 2x the fixed step doubles to 0.04, so
        // physics still runs 50 steps per real second: 2 / 0.04 = 50, the same as 1 / 0.02.
        Time.timeScale = X2Speed.isOn ? 2 : 1;
        Time.fixedDeltaTime = X2Speed.isOn ? 0.04f : 0.02f;

        if (X2Speed.isOn)
        {
            // Switching to 2x also halves the velocity of every Rigidbody in the scene.
            Rigidbody[] rbList = GameObject.FindObjectsOfType<Rigidbody>();
            foreach (var rb in rbList)
            {
                rb.velocity = rb.velocity / 2f;
            }
        }
    }

    public void onUpgradeButton()
    {
        if (SelectedTurret == null) return;

        // The tutorial step is completed only the first time the upgrade button is used.
        if (HelperManager.isActive() &&
            !HelperManager.instance.isCompletedStep(HelperManager.ESteps.Click_TurretUpgradeButton))
        {
            HelperManager.instance.CompleteStep(HelperManager.ESteps.Click_TurretUpgradeButton);
        }

        SelectedTurret.UpgradeNextLevel();
    }

    public void onReloadGame()
    {
        // Time.timeScale and fixedDeltaTime persist across scene loads, so they are set back to
        // normal speed before reloading.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }

    public void LoadMainMenu()
    {
        StartCoroutine(IELoadMainMenu());
    }

    IEnumerator IELoadMainMenu()
    {
        // Shows the loading screen and fills its Value image with the async load progress each
        // frame until the main menu scene is done.
        var asyc = SceneManager.LoadSceneAsync("_MainMenu2");
        LoadingScreen.SetActive(true);
        var value = LoadingScreen.transform.Find("Value").GetComponent<Image>();
        value.fillAmount = 0f;
        while (!asyc.isDone)
        {
            value.fillAmount = asyc.progress;
            yield return null;
        }
    }

    public void ShowUpgradeButton(Turret turret)
    {
        // A turret at its last level hides the upgrade bar instead.
        if (turret.getNextLevelTurret() == null)
        {
            BottomUpgradeButton.SetActive(false);
            return;
        }

        BottomUpgradeButton.SetActive(true);
        BottomUpgradeButton.anchoredPosition(.2f, new Vector2(0, -400), new Vector2(0, -100));
        UpdateUpgradeButtonProgress(turret);
    }

    public void UpdateUpgradeButtonProgress(Turret turret)
    {
        var next = turret.getNextLevelTurret();

        if (next != null)
        {
            UpgradeButtonMoneyText.text = next.Money + " $";
            // The fill shows XP progress toward the maximum; for example, 30 of 120 XP fills a
            // quarter.
            UpgradeButtonProgressValue.fillAmount = (float) turret.getCurrentXP() / turret.MaximumXP;

            // The button is clickable only when the next level is affordable and the turret
            // reports that it is ready.
            if (next.Money <= GameManager.getInstance().Money && turret.ReadyNextLevel())
                UpgradeButton.interactable = true;
            else
                UpgradeButton.interactable = false;

            // The money text stays white when the upgrade is affordable; otherwise it takes the
            // colour parsed from the hex string.
            Color textColor = Color.white;
            if (next.Money <= GameManager.getInstance().Money)
            {
                textColor = Color.white;
            }
            else
            {
                ColorUtility.TryParseHtmlString("#5E0000FF", out textColor);
            }

            UpgradeButtonMoneyText.color = textColor;
        }
        else
        {
            BottomUpgradeButton.SetActive(false);
            return;
        }

        // Runs after the affordability check, so a turret that is Downing or Building always has
        // the button disabled.
        if (turret.getStatus() == Turret.ETurretStatus.Downing || turret.getStatus() == Turret.ETurretStatus.Building)
        {
            UpgradeButton.interactable = false;
        }
    }

    public void RedrawUpgradeButton()
    {
        if (SelectedTurret == null) return;
        UpdateUpgradeButtonProgress(SelectedTurret.GetTurret());
    }

    public void HideUpgradeButton()
    {
        BottomUpgradeButton.anchoredPosition(.2f, new Vector2(0, -400))
            .onFinish = () => { BottomUpgradeButton.SetActive(false); };
    }

    public void CloseShopPanel()
    {
        UIPanelShop.getInstance().Hide();
        ScreenMode = EScreenMode.GameUI;
    }

    /// <summary>
    /// Billboards collected on the first TestDebug1 call; later calls toggle these same objects.
    /// </summary>
    private List<GameObject> levelups;

    public void TestDebug1()
    {
        if (levelups == null)
        {
            levelups = FindObjectsOfType<BEBillboard3D>().Select(x => x.gameObject).ToList();
        }

        foreach (var com in levelups)
        {
            com.SetActive(!com.activeSelf);
        }
    }

    public void TestDebug2()
    {
        // Destroys the GameObject of every TurretBase in the scene.
        var turs = FindObjectsOfType<TurretBase>();
        for (int i = 0; i < turs.Length; i++)
        {
            Destroy(turs[i].gameObject);
        }
    }

    public void TestDebug3()
    {
        EnemySpawner spawner = EnemySpawner.getInstance();
        spawner.ManuelSpawn();
    }

    public void onX2Gift()
    {
        if (x2GiftAd == null)
        {
            x2GiftAd = new XKODAD(this, ADLoadingScreen);
        }

        // The reward callback hides the x2 button and adds the current level's GiftMoney to the
        // saved money once more. It then animates the dollar and XP texts from the gift amount to
        // twice that amount.
        x2GiftAd.RequestX2Gift(() =>
        {
            GiftX2ButtonParent.SetActive(false);

            var gm = GameManager.getInstance();
            var gamePref = new GamePref();
            // Takes the first quest entry whose Level matches the game's current level.
            var qd = gamePref.QuestLevels.Where(x => x.Level == gm.Level).FirstOrDefault();
            gamePref.Money += qd.GiftMoney;
            gamePref.Save();

            var gUI = getInstance();
            gUI.GiftDolarText.GetComponent<AnimText>().Play(qd.GiftMoney, qd.GiftMoney * 2);
            gUI.GiftXPText.GetComponent<AnimText>().Play(qd.GiftXP, qd.GiftXP * 2);
        });
    }
}
