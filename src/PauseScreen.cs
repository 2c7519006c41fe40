/*
 * Show freezes the game by saving and then zeroing Time.timeScale and Time.fixedDeltaTime. It also
 * hides GameScreen and remembers whether it had been showing. Hide writes back the values saved by
 * the last Show, shows GameScreen again only if it was visible before, and returns GameUI to game
 * mode.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour {

	private bool _init = false;
    private float _fixedTime = 0;
    private float _scaleTime = 0;
    private bool paused = false;

    // Use this for initialization
    void Start () {
		 _instance = this;
	}

	private void Init()
	{
        _init = true;
	}

    public bool isPaused()
    {
        return paused;
    }

	public void Show()
	{
		if (!_init)
			Init();

        paused = true;
        // The saved values must be read before zeroing them, or Hide would restore 0 and leave the
        // game frozen.
        _fixedTime = Time.fixedDeltaTime;
        _scaleTime = Time.timeScale;

        Time.fixedDeltaTime = 0;
        Time.timeScale = 0;

		_tempGameScreen = GameScreen.getInstance().isShowing();
		GameScreen.getInstance().Hide();

		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

        
        var rt = GetComponent<RectTransform>();
        // Zero offsets stretch the panel to exactly fill its anchors.
        rt.offsetMin = Vector3.zero;
        rt.offsetMax = Vector3.zero;
    }

	public void Hide()
	{
		if (!_init)
			Init();

        paused = false;
        gameObject.SetActive(false);
        Time.fixedDeltaTime = _fixedTime;
        Time.timeScale = _scaleTime;

		if (_tempGameScreen)
			GameScreen.getInstance().Show();

		GameUI.getInstance().ScreenMode = GameUI.EScreenMode.GameUI;
    }

	private bool _tempGameScreen = false;
	private static PauseScreen _instance;
	/// <summary>
	/// Uses the instance set in Start, or searches the scene if Start has not run yet.
	/// </summary>
	public static PauseScreen getInstance()
	{
		if (_instance == null)
		{
			_instance = WUtils.Find<PauseScreen>(); 
		}

		return _instance;
	}

}
