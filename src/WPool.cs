using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses inactive copies of a prefab instead of making new ones.
/// </summary>
public static class WPool
{
	static readonly Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();
	// How many times each copy was spawned, so a late Unspawn leaves a respawned copy alone
	static readonly Dictionary<GameObject, int> _spawns = new Dictionary<GameObject, int>();

	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> pool;
		if (!_pools.TryGetValue(prefab, out pool))
			_pools[prefab] = pool = new List<GameObject>();

		// Copies die with their scene
		foreach (GameObject dead in pool.FindAll(x => x == null))
		{
			pool.Remove(dead);
			_spawns.Remove(dead);
		}

		GameObject go = pool.Find(x => !x.activeSelf);
		if (go == null)
		{
			go = Object.Instantiate(prefab, position, rotation);
			pool.Add(go);
		}
		else
		{
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActive(true);
		}

		_spawns[go] = _spawns.GetValueOrDefault(go) + 1;
		go.SendMessage("onSpawn", SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public static void Unspawn(GameObject go, float delay)
	{
		if (delay <= 0)
		{
			go.SetActive(false);
			return;
		}

		int spawns = _spawns.GetValueOrDefault(go);
		WTimer.AddAction(() =>
		{
			if (go != null && _spawns.GetValueOrDefault(go) == spawns)
				go.SetActive(false);
		}, delay);
	}
}
