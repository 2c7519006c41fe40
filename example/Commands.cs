/*
 * Turns one text command into input for the running game and returns a one-line result, empty for
 * a blank line. Run switches on the first word: click and toggle act on active UI objects found by
 * name, key and pointer gestures go through Host, wait advances frames, and screen lists what the
 * canvases show. Start comes first, so that Scenes.Register hands Host its scene builder and
 * assets before the main menu loads.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A player's input, one command a line, forwarded to the engine stand-in as taps, keys and frames.
/// Every command but wait and screen runs one frame after it acts.
/// </summary>
public static class Commands
{
    public const float FrameTime = 0.02f;

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("_MainMenu2");
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame(FrameTime);
    }

    public static string Run(string line)
    {
        // Repeated spaces give no empty entries, so "  click   PlayButton " yields exactly [click,
        // PlayButton].
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        // Invariant culture reads "0.5" the same in every locale; a missing or malformed argument
        // throws here instead of returning a message.
        Func<int, float> f = i => float.Parse(a[i], CultureInfo.InvariantCulture);
        switch (a[0])
        {
            case "wait":
                // Seconds become frames: wait 0.5 gives 0.5 / 0.02 = 25 frames, and a negative
                // value runs none.
                Frames((int)Math.Round(f(1) / FrameTime));
                return "waited " + a[1] + " s";
            case "click":
                // FindObjectsOfType skips inactive objects, so the buttons of a hidden panel are
                // reported as missing; with duplicate names the first one found wins.
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == a[1]);
                if (button == null) return "no active button " + a[1];
                if (!button.interactable) return a[1] + " is not interactable";
                Host.PointerOverUI = true;
                Press(() => button.onClick.Invoke());
                Frames(1);
                return "clicked " + a[1];
            case "toggle":
                var toggle = UnityEngine.Object.FindObjectsOfType<Toggle>().FirstOrDefault(t => t.name == a[1]);
                if (toggle == null) return "no active toggle " + a[1];
                // Setting isOn raises onValueChanged, so listeners such as the X2Speed handler
                // run; unlike click, interactable is not checked here.
                Press(() => toggle.isOn = !toggle.isOn);
                Frames(1);
                return a[1] + " is " + (toggle.isOn ? "on" : "off");
            case "key":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
                Frames(1);
                return "pressed " + a[1];
            case "tap":
                // A tap is a drag with equal ends: one pressed frame, then the release frame.
                Drag(new Vector2(f(1), f(2)), new Vector2(f(1), f(2)));
                return "tapped " + a[1] + " " + a[2];
            case "drag":
                Drag(new Vector2(f(1), f(2)), new Vector2(f(3), f(4)));
                return "dragged";
            case "screen":
                return Screen();
            case "background":
                Host.ApplicationPause(true);
                return "sent to the background";
            default:
                return "unknown command " + a[0];
        }
    }

    /// <summary>As the event system does, what a UI handler throws is logged.</summary>
    static void Press(Action press)
    {
        try { press(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        Host.PointerOverUI = false;
        // Eleven samples at t = 0, 0.1 … 1 hold the pointer down for 11 frames, and the release
        // adds one more, 12 frames per drag.
        for (int i = 0; i <= 10; i++)
        {
            Host.SetPointer(Vector2.Lerp(from, to, i / 10f), true);
            Frames(1);
            if (from == to) break;
        }
        Host.SetPointer(to, false);
        Frames(1);
    }

    /// <summary>The scene name, then the active texts and buttons of its canvases.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name);
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(OnCanvas))
            sb.Append("\n  text ").Append(t.name).Append(": ").Append(t.text);
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Button>().Where(OnCanvas))
            sb.Append("\n  button ").Append(b.name).Append(b.interactable ? "" : " (disabled)");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Toggle>().Where(OnCanvas))
            sb.Append("\n  toggle ").Append(t.name).Append(t.isOn ? " on" : " off");
        return sb.ToString();
    }

    /// <summary>
    /// Only objects whose root carries a Canvas are listed, so the health bars under each enemy's
    /// UI child stay out of the screen dump.
    /// </summary>
    static bool OnCanvas(Component c) => c.transform.root.GetComponent<Canvas>() != null;
}
