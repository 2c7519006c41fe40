/*
 * Shows and hides the shop panel with tweens and exposes it as a static singleton. Start registers
 * the panel and deactivates it, Show slides it in and marks the town scene modal, and Hide or the
 * Escape key slides it out.
 */
using UnityEngine;

public class UIPanelShop : MonoBehaviour
{
	private static UIPanelShop _instance;
	public static UIPanelShop getInstance ()
	{
		if (_instance == null) {
			// Before Start has run, the lookup uses the default name below.
			_instance = GameObject.Find(_thisName).GetComponent<UIPanelShop>();
		}
		return _instance;
	}

	static string _thisName = "PanelShop";
	// Use this for initialization
	void Start ()
	{
		_thisName = gameObject.name;
		_instance = this;
		gameObject.SetActive (false);

	}
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
				Hide ();
		}
	}
	
	public GameObject ButtonViews;
	
	public void Hide ()
	{
			BE.BETween.anchoredPosition (ButtonViews, 0.3f, new Vector3 (0, -300)).method = BE.BETweenMethod.easeOut;
			BE.BETween.alpha (gameObject, 0.3f, 0.5f, 0).method = BE.BETweenMethod.easeOut;
			// Disabling waits 0.4 s so the 0.3 s fade and slide finish first.
			BE.BETween.enable (gameObject, 0.01f, false).delay = 0.4f;
	}

		public void _Show ()
	{
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.SetActive (true);
		BE.BETween.alpha (gameObject, 0.3f, 0, 0.5f).method = BE.BETweenMethod.easeOut;
				BE.SceneTown.isModalShow = true;
		BE.BETween.anchoredPosition (ButtonViews, 0.3f, new Vector3 (0f, -500f), new Vector3 (0f, 186f)).method = BE.BETweenMethod.easeOut;
	}

	public static void Show ()
	{
		getInstance ()._Show ();
	}
}
