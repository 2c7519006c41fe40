using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs actions on the main thread after a delay of game time. The runner lives in the scene, so a
/// scene load drops the actions still pending.
/// </summary>
public class WTimer : MonoBehaviour
{
	class TimerAction
	{
		public Action Action;
		public float Delay;
	}

	static readonly List<TimerAction> _actions = new List<TimerAction>();
	static WTimer _instance;
	static bool _paused = false;
	static bool _everyScene = false;

	/// <summary>
	/// Safe from any thread. The first call makes the runner, and from then on every loaded scene
	/// gets one on the main thread, so later calls never make objects.
	/// </summary>
	public static void AddAction(Action action, float delay = 0)
	{
		lock (_actions)
			_actions.Add(new TimerAction { Action = action, Delay = delay });

		if (!_everyScene)
		{
			_everyScene = true;
			SceneManager.sceneLoaded += (scene, mode) => CreateRunner();
			CreateRunner();
		}
	}

	static void CreateRunner()
	{
		if (_instance == null)
			_instance = new GameObject("WTimer").AddComponent<WTimer>();
	}

	public static void Pause()
	{
		_paused = true;
	}

	public static void Play()
	{
		_paused = false;
	}

	void Update()
	{
		if (_paused)
			return;

		List<TimerAction> due;
		lock (_actions)
		{
			foreach (TimerAction a in _actions)
				a.Delay -= Time.deltaTime;
			due = _actions.FindAll(a => a.Delay <= 0);
			_actions.RemoveAll(a => a.Delay <= 0);
		}

		foreach (TimerAction a in due)
			a.Action();
	}

	void OnDestroy()
	{
		lock (_actions)
			_actions.Clear();
		_paused = false;
	}
}
