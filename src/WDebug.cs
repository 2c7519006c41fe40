/*
 * Mirrors log lines into a Text component on this object through static calls. Log appends a line
 * with CRLF and SetText replaces the text, and both do nothing until a Text is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class WDebug : MonoBehaviour {
    static Text _Text;
    public Text DebugText;
	// Use this for initialization
	void Start () {
        _Text = GetComponent<Text>();
	}
    void Update()
    {
        if (_Text == null)
        {
            _Text = GetComponent<Text>();
        }
    }
    public static void Log(string line)
    {
        if (_Text == null)
        {
            return;
        }
        _Text.text += line + "\r\n";
    }

    public static void SetText(string line)
    {
        if (_Text == null)
            return;
        _Text.text = line;
    }

}
