/*
 * Runs the level's enemy waves. Update alternates between a countdown before a wave and waiting
 * for that wave to be spawned and cleared. When the countdown ends, StartWawe queues the wave's
 * enemies in _pending with their spawn times. Update spawns each one once _time reaches its time
 * and keeps it in _spawned. When both lists are empty, the next countdown starts, or Finished is
 * set after the last wave.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemySpawner : MonoBehaviour {

	/// <summary>
	/// Seconds counted down before each wave
	/// </summary>
	public float CountdownTime = 5;

	/// <summary>
	/// Stops the countdown and the spawns (tutorial)
	/// </summary>
	public bool Paused = false;

	/// <summary>
	/// Every wave is out and its enemies are gone
	/// </summary>
	public bool Finished = false;

	private List<EnemySpawnData> _wawes;
	private WayPoint[] _wayPoints;
	private Image _picture;
	/// <summary>
	/// -1 before any wave, so the first countdown is for wave 0.
	/// </summary>
	private int _waweIndex = -1;
	private bool _counting = false;
	private float _countdown;
	/// <summary>
	/// Seconds of unpaused play; the spawn times in _pending are measured on this clock.
	/// </summary>
	private float _time;
	private List<KeyValuePair<float, EnemySpawnData>> _pending = new List<KeyValuePair<float, EnemySpawnData>>();
	private List<GameObject> _spawned = new List<GameObject>();

	private static EnemySpawner _instance;

	void Start ()
	{
		_instance = this;
		_wawes = LevelManager.instance.getLevel(GameManager.getInstance().Level).Enemys;
		_wayPoints = FindObjectsOfType<WayPoint>();
		_picture = GameUI.getInstance().CountPictureParent.GetComponentInChildren<EnemyPicture>(true).GetComponent<Image>();
	}

	void Update ()
	{
		if (Paused || GameManager.getInstance().FinishGame)
			return;

		_time += Time.deltaTime;

		// FindAll returns a new list, so removing from _pending inside the loop is allowed.
		foreach (var spawn in _pending.FindAll(x => x.Key <= _time))
		{
			_pending.Remove(spawn);
			_spawned.Add(spawn.Value.Spawn(_wayPoints));
		}

		if (_counting)
		{
			_countdown -= Time.deltaTime;
			// The ring empties from 1 to 0; with CountdownTime 5 and 2 s left it is 0.4.
			GameUI.getInstance().CRing.fillAmount = Mathf.Max(_countdown, 0) / CountdownTime;
			if (_countdown <= 0)
				StartWawe();
			return;
		}

		// The wave is out and its enemies are gone
		_spawned.RemoveAll(x => x == null);
		// Enemies drop out of _spawned only when their objects are destroyed, since the RemoveAll
		// above keeps only those that do not test equal to null.
		if (_pending.Count == 0 && _spawned.Count == 0)
		{
			if (_waweIndex + 1 < _wawes.Count)
				StartCountdown(_waweIndex + 1);
			else
				Finished = true;
		}
	}

	void StartCountdown(int index)
	{
		_waweIndex = index;
		_counting = true;
		_countdown = CountdownTime;

		GameUI ui = GameUI.getInstance();
		ui.CountRingGO.SetActive(true);
		ui.CRing.fillAmount = 1;

		Texture2D image = FindObjectOfType<ScreenShot>().Shoot(_wawes[index]);
		_picture.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
	}

	void StartWawe()
	{
		_counting = false;

		GameUI ui = GameUI.getInstance();
		ui.CountRingGO.SetActive(false);

		// With SpawnCount 4 and SpawnTimeRange 8, spawns come at _time plus 0, 2, 4 and 6.
		EnemySpawnData wawe = _wawes[_waweIndex];
		ui.SetWaweText(wawe.WaweName + " " + (_waweIndex + 1) + "/" + _wawes.Count);

		// Spread the enemies over the wave's time range
		for (int i = 0; i < wawe.SpawnCount; i++)
			_pending.Add(new KeyValuePair<float, EnemySpawnData>(_time + wawe.SpawnTimeRange * i / wawe.SpawnCount, wawe));
	}

	/// <summary>
	/// Spawns the next wave now, without the countdown
	/// </summary>
	public void ManuelSpawn()
	{
		// During a countdown the index is already set, so that wave starts at once; otherwise the
		// next wave is taken, and nothing happens after the last one.
		if (!_counting)
		{
			if (_waweIndex + 1 >= _wawes.Count)
				return;
			_waweIndex++;
		}
		StartWawe();
	}

	public int getWaweIndex()
	{
		return _waweIndex;
	}

	public static EnemySpawner getInstance()
	{
		if (_instance == null)
			_instance = FindObjectOfType<EnemySpawner>();

		return _instance;
	}
}
