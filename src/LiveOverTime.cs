/*
 * Keeps one persistent object that records when it was created and, on each application pause,
 * stores the whole seconds elapsed since then in the online_second pref.
 */
using System;
using UnityEngine;

public class LiveOverTime : MonoBehaviour
{
    DateTime startTime;
    bool first = false;

    private void Awake()
    {
        init();
    }

    void init()
    {
        if (!first)
        {
            first = true;
            DontDestroyOnLoad(gameObject);
            startTime = DateTime.Now;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        init();

        if (pause)
        {
            int sec = Convert.ToInt32((DateTime.Now - startTime).TotalSeconds);
            PlayerPrefs.SetInt("online_second", sec);
        }
    }
}
