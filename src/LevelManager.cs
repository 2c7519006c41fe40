/*
 * Holds the ordered list of GameLevel definitions in a ScriptableObject loaded from Resources,
 * with an Odin button for adding levels.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelManager", menuName = "Level/LevelManager", order = 2)]
public class LevelManager : ScriptableObject
{
    [ShowInInspector, TabGroup("Levels")]
    public List<GameLevel> Levels
    {
        get
        {
            // Reading Levels drops null entries and renumbers levels by position; for example, [A,
            // null, B] becomes A=1 and B=2.
            if (_levels.Count > 0)
            {
                for (var i = 0; i < _levels.Count; i++)
                {
                    if (_levels[i] == null)
                    {
                        _levels.RemoveAt(i);
                        i--;
                        continue;
                    }

                    _levels[i].Level = i + 1;
                }
            }

            return _levels;
        }
        set => _levels = value;
    }

    private static LevelManager _instance;
    [SerializeField, HideInInspector] private List<GameLevel> _levels = new List<GameLevel>();

    public static LevelManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Loaded once from a Resources asset named LevelManager and cached; the result is
                // null if no such asset exists.
                _instance = Resources.Load("LevelManager") as LevelManager;
            }

            return _instance;
        }
    }

    [Button("Insert New Level")]
    public void add()
    {
        GameLevel l = new GameLevel();
        Levels.Add(l);
    }

    public GameLevel getLevel(int level)
    {
        // Reads _levels directly, so it uses the numbers assigned by the last read of Levels.
        // Returns null when no level matches.
        return _levels.Where(x => x.Level == level).FirstOrDefault();
    }
}
