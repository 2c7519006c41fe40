/*
 * Controls a screen that replaces the game screen and plays Open and Close animator triggers. The
 * animator is fetched lazily from the WindowBackground child on the first Show or Hide.
 */
using UnityEngine;

public class UnCompleteScreen : MonoBehaviour
{
    Animator _animator;
    bool _init = false;
    // Use this for initialization
    void Start()
    {
        _instance = this;
    }

    void Init()
    {
        _animator = transform.Find("WindowBackground").GetComponent<Animator>();
        _init = true;
    }

    public void Show()
    {
        if (!_init)
        {
            Init();
        }

        GameScreen.getInstance().Hide();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        RectTransform _rt = GetComponent<RectTransform>();
        // Zero offsets stretch the panel to fill its anchors.
        _rt.offsetMin = Vector3.zero;
        _rt.offsetMax = Vector3.zero;
        _animator.SetTrigger("Open");
        return;
    }

    public void Hide()
    {
        if (!_init)
        {
            Init();
        }
        // Hide only plays the Close animation; the object stays active.
        _animator.SetTrigger("Close");
    }
    static UnCompleteScreen _instance;
    public static UnCompleteScreen getInstance()
    {
        if (_instance == null)
        {
            _instance = WUtils.Find<UnCompleteScreen>();
        }
        return _instance;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
