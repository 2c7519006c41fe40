/*
 * Shows the level-complete window. Show hides the game screen, activates and stretches this panel,
 * triggers its Open animation, and queues the star trigger through WTimer with a delay of 1. Init
 * finds the animator lazily, and getInstance falls back to WUtils.Find before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompleteScreen : MonoBehaviour {

	Animator _animator;
	public Animator StarAnimator;
	
	public Text Title;
	public Text GiftDolar;
	public Text GiftXP;
	public Button X2GiftButton;
	
	private bool _init = false;
	private static CompleteScreen _instance;

	void Start()
	{
		_instance = this;
	}
	
	private void Init()
	{
		_animator = transform.Find("WindowBackground").GetComponent<Animator>();
		_init = true;
	}
	
	public void Show(int Star)
	{
		if(!_init)
			Init();
		
		GameScreen.getInstance().Hide();
		
		if(!gameObject.activeSelf)
			this.gameObject.SetActive(true);
		
		RectTransform myTransform = GetComponent<RectTransform> ();
		// Zero offsets make the panel fill its anchors.
		myTransform.offsetMin = Vector3.zero;
		myTransform.offsetMax = Vector3.zero;
		
		
		_animator.SetTrigger("Open");
		
		WTimer.AddAction(() => {
			
			// With Star 3 this fires the trigger "Star3".
			StarAnimator.SetTrigger("Star" + Star);
			
		}, 1);
	}
	
	public void Hide()
	{
		if(!_init)
			Init();
		
		_animator.SetTrigger("Close");		
	}

	public static CompleteScreen getInstance()
	{
		if(_instance == null)
			_instance = WUtils.Find<CompleteScreen>();
		
		return _instance;
	}
}
