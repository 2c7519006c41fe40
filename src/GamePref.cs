/*
 * The constructor reads the player's progress from PlayerPrefs as XML, or starts from empty data
 * when the key is absent. The properties expose that data, and Save writes all of it back. Each
 * instance holds its own copy, so changes, including quests added by getQuest, persist only once
 * Save is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The player's saved progress: read from PlayerPrefs when made, written back by Save.
/// </summary>
public class GamePref
{
	const string PrefKey = "game_pref";

	private GamePrefData _data = new GamePrefData();

	public int Money { get { return _data.Money; } set { _data.Money = value; } }
	public List<QuestData> QuestLevels { get { return _data.QuestLevels; } }
	public int BulleterSkillLevel { get { return _data.BulleterSkillLevel; } }
	public int VulleterSkillLevel { get { return _data.VulleterSkillLevel; } }
	public int RocketerSkillLevel { get { return _data.RocketerSkillLevel; } }
	public int SonicSkillLevel { get { return _data.SonicSkillLevel; } }

	public GamePref()
	{
		if (PlayerPrefs.HasKey(PrefKey))
			_data = (GamePrefData)new XmlSerializer(typeof(GamePrefData)).Deserialize(new StringReader(PlayerPrefs.GetString(PrefKey)));
	}

	/// <summary>
	/// The saved quest of the level, else a new default one (only level 1 open)
	/// </summary>
	public QuestData getQuest(int level)
	{
		QuestData quest = QuestLevels.FirstOrDefault(x => x.Level == level);
		if (quest == null)
		{
			// For level 3 this gives a locked quest with 300 gift money and 150 XP.
			quest = new QuestData { Level = level, Locked = level != 1, Completed = false, StarCount = 0, GiftMoney = 100 * level, GiftXP = 50 * level };
			QuestLevels.Add(quest);
		}
		return quest;
	}

	public void Save()
	{
		StringWriter writer = new StringWriter();
		new XmlSerializer(typeof(GamePrefData)).Serialize(writer, _data);
		// Replaces the whole stored XML under the one key.
		PlayerPrefs.SetString(PrefKey, writer.ToString());
		PlayerPrefs.Save();
	}
}

[Serializable]
public class GamePrefData
{
	public int Money;
	public List<QuestData> QuestLevels = new List<QuestData>();
	public int BulleterSkillLevel;
	public int VulleterSkillLevel;
	public int RocketerSkillLevel;
	public int SonicSkillLevel;
}
