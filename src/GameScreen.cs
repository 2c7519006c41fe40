/*
 * Shows and hides its own object; getInstance uses WUtils.Find, which also finds inactive objects,
 * so it works while the screen is hidden.
 */
using UnityEngine;

public class GameScreen : MonoBehaviour {

	private static GameScreen _instance;

	void Start ()
	{
		_instance = this;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public bool isShowing()
	{
		return gameObject.activeSelf;
	}

	public static GameScreen getInstance()
	{
		if (_instance == null)
			_instance = WUtils.Find<GameScreen>();

		return _instance;
	}
}
