/*
 * Builds the level map from this object's children, in child order. The first child becomes level
 * 1, the next level 2, and so on, and each gets its quest data from GamePref. The first quest that
 * is neither completed nor locked is selected through MainUI, and later uncompleted quests are
 * dimmed. If no level can be selected, the locked quest with the lowest level is selected instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapManager : MonoBehaviour {
	
	static MapManager _instance;
	/// <summary>
	/// Finds the scene instance lazily on first access and caches it.
	/// </summary>
	public static MapManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<MapManager>();
			}
			return _instance;
		}
	}

	void Start()
	{
		LoadLevelButtons();
	}

	public void LoadLevelButtons()
	{
		int level = 1;
		LevelButton.allLevelButtons = null;
		GamePref GamePref = new GamePref();
		bool selectedLevel = false;
		foreach (Transform question in transform)
		{
			QuestData data = GamePref.getQuest(level);
			var button = question.GetComponent<LevelButton>();
			button.QuestData = data;

			// Example: children marked completed, completed, open give level 3 as the selection. A
			// completed button skips both branches, so its Inactive flag is left as it was.
			if (!selectedLevel && !button.QuestData.Completed && button.QuestData.Completed != true && button.QuestData.Locked != true)
			{
				selectedLevel = true;
				button.Inactive = false;
				
				MainUI.getInstance().onMapLevelClick(button);
			}
			else if (!button.QuestData.Completed)
			{
				button.Inactive = true;
			}
			button.Render();
			level++;
		}

		// This is reached when every quest is completed or locked.
		if (!selectedLevel)
		{
			List<LevelButton> list = transform.GetComponentsInChildren<LevelButton>().ToList();
			LevelButton levelButton = list.Where(x => x.QuestData.Locked == true).OrderBy(x => x.QuestData.Level).FirstOrDefault();

			if (levelButton != null)
			{
				MainUI.getInstance().onMapLevelClick(levelButton);
				levelButton.Render();
			}
		}
	}
}
