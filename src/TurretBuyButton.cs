/*
 * Drives the shop button for one turret type. Start shows its price and wires the click to
 * TurretBuilder.CreateTurret with TurretID. Each frame, Update disables the button, shows the grey
 * sprite and halves the icon's alpha while GameManager's money is below that price.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretBuyButton : MonoBehaviour
{
    public Turret Turret;
    public int TurretID;
    public Text MoneyText;
    public Image TurretIcon;

    public Sprite OrangeImage;
    public Sprite GrayImage;
    Button _button;

    GameManager _gm;

    Image _image;

    void Start()
    {
        _button = GetComponent<Button>();
        _gm = GameManager.getInstance();
        MoneyText.text = Turret.Money + " $";
        _image = GetComponent<Image>();
        // Existing listeners are removed first, so the single handler added next is the only one
        // that runs.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() => { TurretBuilder.getInstance().CreateTurret(TurretID); });
    }

    // Update is called once per frame
    void Update()
    {

        if (_gm.Money < Turret.Money)
        {
            _button.interactable = false;
            _image.sprite = GrayImage;
            Color color = TurretIcon.color;
            color.a = 0.5f;
            TurretIcon.color = color;
        }
        else
        {
            _button.interactable = true;
            _image.sprite = OrangeImage;
            Color color = TurretIcon.color;
            color.a = 1f;
            TurretIcon.color = color;
        }
    }
}
