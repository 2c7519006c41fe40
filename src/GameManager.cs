/*
 * Holds the level-wide state: level number, money, live enemies and FinishGame. Update shows the
 * money each frame and calls Win once the spawner is finished and no enemy is left. Win sets
 * FinishGame first, so it runs only once. It rates stars by the player build's progress, saves the
 * quest result and gift money, shows the complete screen and reports FinishLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

	public int Level = 1;
	public GameObject BulletPrefab;
	public GameObject RocketPrefab;
	public bool FinishGame = false;
	public int Money;

	/// <summary>
	/// The enemies alive in the level
	/// </summary>
	public List<Enemy> Enemys = new List<Enemy>();

	private static GameManager _instance;

	void Start ()
	{
		_instance = this;
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		Money = LevelManager.instance.getLevel(Level).StartMoney;
	}

	void Update ()
	{
		GameUI.getInstance().MoneyText.text = Money + " $";

		if (!FinishGame && EnemySpawner.getInstance().Finished && Enemys.Count == 0)
			Win();
	}

	/// <summary>
	/// Gives the player money, a negative amount pays; the shown upgrade button follows it
	/// </summary>
	public void GiveMoney(int money)
	{
		Money += money;
		GameUI.getInstance().RedrawUpgradeButton();
	}

	void Win()
	{
		FinishGame = true;

		float hp = FindObjectOfType<PlayerBuild>().getProgress();
		// The comparisons are strict: progress 0.5 gives 2 stars, exactly 2/3 also gives 2.
		int stars = hp > 2f / 3 ? 3 : hp > 1f / 3 ? 2 : 1;

		GamePref pref = new GamePref();
		QuestData quest = pref.getQuest(Level);
		quest.Completed = true;
		// Max keeps a better earlier rating.
		quest.StarCount = Mathf.Max(quest.StarCount, stars);
		// getQuest creates the next level's quest if it has none yet, so unlocking works for a new
		// save.
		pref.getQuest(Level + 1).Locked = false;
		pref.Money += quest.GiftMoney;
		pref.Save();

		GameUI ui = GameUI.getInstance();
		ui.ScreenMode = GameUI.EScreenMode.CompleteScreen;
		CompleteScreen.getInstance().Show(stars);
		ui.GiftDolarText.GetComponent<AnimText>().Play(0, quest.GiftMoney);
		ui.GiftXPText.GetComponent<AnimText>().Play(0, quest.GiftXP);
		ui.GiftX2ButtonParent.SetActive(true);

		var jalneBexProc = new JALNEBEXProc(this, true);
		jalneBexProc.SendProc(EProcType.FinishLevel, Level.ToString(), stars.ToString());
	}

	public static GameManager getInstance()
	{
		if (_instance == null)
			_instance = FindObjectOfType<GameManager>();

		return _instance;
	}
}
