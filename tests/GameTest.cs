using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test plays the game as the start does: the same scenes, the same commands and frames, from fresh
/// saved progress. Posts go to a closed local port unless a test starts the stats server.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Scenes.Register();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        Host.PointerOverUI = false;
        PlayerPrefs.DeleteAll();
        Language.setInstance(null);
    }

    protected static string Run(params string[] commands) => string.Join("\n", commands.Select(Commands.Run));

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Commands.Frames(2);
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static Button ButtonNamed(string name)
        => UnityEngine.Object.FindObjectsOfType<Button>(true).First(b => b.name == name);

    protected static Text TextNamed(string name)
        => UnityEngine.Object.FindObjectsOfType<Text>(true).First(t => t.name == name);

    /// <summary>Builds a bullet turret on the area in the middle of the screen and waits until it stands.</summary>
    protected static TurretBase BuildTurret(string buyButton = "BuyBulleter")
    {
        Run("click ShopButton", "wait 0.5", "click " + buyButton, "wait 0.5", "click ConfirmButton", "wait 1.5");
        return UnityEngine.Object.FindObjectsOfType<TurretBase>().Last();
    }
}
