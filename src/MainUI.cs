/*
 * Main map menu. Clicking a level button selects it and shows its number. Play loads the scene
 * "Level" plus that number, for example "Level3", unless the quest is locked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainUI : MonoBehaviour {

	/// <summary>
	/// Shows the selected level's number
	/// </summary>
	public Text LevelText;

	private LevelButton _selected;
	private static MainUI _instance;

	void Start ()
	{
		_instance = this;
	}

	public void onMapLevelClick(LevelButton button)
	{
		button.Selected = true;
		_selected = button;
		LevelText.text = button.QuestData.Level.ToString();
	}

	public void onPlayButtonClick()
	{
		if (_selected != null && !_selected.QuestData.Locked)
			SceneManager.LoadScene("Level" + _selected.QuestData.Level);
	}

	public static MainUI getInstance()
	{
		if (_instance == null)
			_instance = WUtils.Find<MainUI>();

		return _instance;
	}
}
