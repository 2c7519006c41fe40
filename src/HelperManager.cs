using UnityEngine;

/// <summary>
/// The tutorial of the first level: each step shows its HelperScreen child until it is completed.
/// Completed steps are kept in PlayerPrefs and not shown again.
/// </summary>
public class HelperManager : MonoBehaviour
{
	public enum ESteps
	{
		Click_StoreButton,
		Select_TurretInStore,
		Click_ConfirmBuildOkeyButton,
		Select_LevelUpTarret,
		Click_TurretUpgradeButton
	}

	public static HelperManager instance;

	public ESteps WaitingSteps;
	public GameObject WaitingSelectObject;

	private HelperScreen[] _screens;

	void Awake()
	{
		instance = this;
		_screens = GetComponentsInChildren<HelperScreen>(true);
	}

	void Start()
	{
		PlayStep(ESteps.Click_StoreButton);
	}

	/// <summary>
	/// A step screen still showing closes when the level ends, won or lost; the step stays not completed
	/// </summary>
	void Update()
	{
		if (GameManager.getInstance().FinishGame)
			foreach (HelperScreen screen in _screens)
				screen.gameObject.SetActive(false);
	}

	/// <summary>
	/// Present, enabled and not finished
	/// </summary>
	public static bool isActive()
	{
		return instance != null && instance.enabled && !instance.isCompletedStep(ESteps.Click_TurretUpgradeButton);
	}

	public void PlayStep(ESteps step)
	{
		if (isCompletedStep(step))
			return;

		WaitingSteps = step;
		foreach (HelperScreen screen in _screens)
			screen.gameObject.SetActive(screen.Step == step);
	}

	public void CompleteStep(ESteps step)
	{
		PlayerPrefs.SetInt(stepKey(step), 1);
		PlayerPrefs.Save();

		foreach (HelperScreen screen in _screens)
			if (screen.Step == step)
				screen.gameObject.SetActive(false);
	}

	public bool isCompletedStep(ESteps step)
	{
		return PlayerPrefs.HasKey(stepKey(step));
	}

	/// <summary>
	/// Escape is ignored while a step screen is shown
	/// </summary>
	public bool passiveEscape()
	{
		foreach (HelperScreen screen in _screens)
			if (screen.gameObject.activeSelf)
				return true;

		return false;
	}

	public void SpawnEnemyPause(bool pause)
	{
		EnemySpawner spawner = EnemySpawner.getInstance();
		if (spawner != null)
			spawner.Paused = pause;
	}

	string stepKey(ESteps step)
	{
		return "helper_step_" + step;
	}
}
