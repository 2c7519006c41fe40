/*
 * Draws one map level entry from its QuestData, either as a locked tile or as an unlocked tile
 * with up to three stars, and passes clicks to MainUI. Selection is exclusive: setting Selected to
 * true clears every other button in a shared static list, and each change redraws through Render.
 * Start draws the button once and wires both clickable objects to the same handler.
 * SetCurrentAnchor is an inspector tool that moves the anchor onto the element's current position.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using Sirenix.OdinInspector;

public class LevelButton : MonoBehaviour
{
    [HeaderAttribute("Level Info")]
    public QuestData QuestData;
    public bool Inactive;

    [HeaderAttribute("Transforms")]
    public GameObject UnlockGO;
    public GameObject LockedGO;
    public Button ButtonC;
    public Image RectBack;
    public GameObject StarBackground;
    public Image Star1;
    public Image Star2;
    public Image Star3;
    public Text LevelText;


    /// <summary>
    /// Filled on the first Selected assignment from the buttons found in the scene at that moment,
    /// then reused by every later assignment.
    /// </summary>
    public static List<LevelButton> allLevelButtons;
    private bool _selected;
    public bool Selected
    {
        get
        {
            return _selected;
        }
        set
        {
            if (allLevelButtons == null)
            {
                allLevelButtons = FindObjectsOfType<LevelButton>().ToList();
            }
            // Each cleared button goes through its own setter and redraws; because those buttons
            // receive false, the clearing does not recurse further.
            if (value == true && allLevelButtons != null && allLevelButtons.Count > 0)
            {
                foreach (var item in allLevelButtons)
                {
                    if (item != this)
                    {
                        item.Selected = false;
                    }
                }
            }
            _selected = value;
            Render();
        }
    }
    [ButtonAttribute("Render")]
    public void Render()
    {
        LevelText.text = QuestData.Level.ToString();

        // The locked branch only recolors the lock graphic by selection state and leaves the star
        // objects and the Inactive fade untouched.
        if (QuestData.Locked == true)
        {
            LockedGO.SetActive(true);
            UnlockGO.SetActive(false);
            Color HexColor = new Color();
            if (!_selected)
            {
                ColorUtility.TryParseHtmlString("#546069FF", out HexColor);
            }
            else
            {
                ColorUtility.TryParseHtmlString("#FF9602FF", out HexColor);
            }

            LockedGO.GetComponent<Image>().color = HexColor;

        }
        else
        {

            LockedGO.SetActive(false);
            UnlockGO.SetActive(true);


            Star1.gameObject.SetActive(false);
            Star2.gameObject.SetActive(false);
            Star3.gameObject.SetActive(false);
            // Only StarCount 1, 2 or 3 lights stars; 0, -1 or any other value leaves all three
            // hidden.
            if (QuestData.StarCount == 1)
            {
                Star1.gameObject.SetActive(true);
            }
            if (QuestData.StarCount == 2)
            {
                Star1.gameObject.SetActive(true);
                Star2.gameObject.SetActive(true);
            }
            if (QuestData.StarCount == 3)
            {
                Star1.gameObject.SetActive(true);
                Star2.gameObject.SetActive(true);
                Star3.gameObject.SetActive(true);
            }
            Color HexColor = new Color();
            if (!_selected)
            {
                ColorUtility.TryParseHtmlString("#546069FF", out HexColor);
            }
            else
            {
                ColorUtility.TryParseHtmlString("#FF9602FF", out HexColor);
            }
            if (Inactive)
            {
                HexColor.a = 0.3f;
            }
            else
            {
                HexColor.a = 1f;
            }
            RectBack.color = HexColor;
        }

        // The star background is hidden only for -1, so a count of 0 still shows an empty
        // background.
        if (QuestData.StarCount == -1)
        {
            StarBackground.SetActive(false);
        }
        else
        {
            StarBackground.SetActive(true);
        }
    }

    [ButtonAttribute]
    public void SetCurrentAnchor()
    {
        RectTransform rt = GetComponent<RectTransform>();
        RectTransform ParentUISizeT = rt.parent.GetComponent<RectTransform>();

        //원래 앵커 위치가 좌상 앵커가 있는 위치                                 
        float AnchorX = ParentUISizeT.rect.width * rt.anchorMin.x;
        // Y is measured down from the parent's top, so the anchor fraction is flipped, and only
        // anchorMin is read, treating the anchor as a single point. Example: a 1000x800 parent
        // with anchorMin (0.5,0.5) and anchoredPosition (100,80) gives 600 from the left and 320
        // from the top, so the new anchor is (0.6,0.6).
        float AnchorY = ParentUISizeT.rect.height * (1f - rt.anchorMin.y);

        //현재 앵커에서 얼마나 떨어져 있는가
        float anchorR_X = AnchorX + rt.anchoredPosition.x;
        float anchorR_Y = AnchorY - rt.anchoredPosition.y;

        //현재 앵커에서 떨어져 있는 양 + 앵커의 위치를 퍼센트로 나타낼때
        float setAnchorX = anchorR_X / ParentUISizeT.rect.width;
        float setAnchorY = 1 - anchorR_Y / ParentUISizeT.rect.height;

        rt.anchorMin = new Vector2(setAnchorX, setAnchorY);
        rt.anchorMax = new Vector2(setAnchorX, setAnchorY);
        // Zeroing the offset after moving the anchor onto the old position keeps the element where
        // it was on screen.
        rt.anchoredPosition = Vector3.zero;
    }
    void Start()
    {
        Render();
        ButtonC.onClick.AddListener(onClick);
        // The locked object's Button is wired too, so locked levels still report clicks.
        LockedGO.GetComponent<Button>().onClick.AddListener(onClick);
    }
    public void onClick()
    {
        MainUI.getInstance().onMapLevelClick(this);
    }
}
