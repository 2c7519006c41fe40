/*
 * Drives a stat panel with one or two progress bars, each with a text label, a base fill and a
 * separate added fill. The two-argument setters use val / maxVal as the fill, so 30 of 120 gives
 * 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainProp : MonoBehaviour
{
    public Text GO_Text;
    public Image GO_Val;
    public Image GO_ValAdd;

    public Text GO_Text2;
    public Image GO_Val2;
    public Image GO_ValAdd2;

    public RectTransform Progress1;
    public RectTransform Progress2;

    public RectTransform LineCenter;

    public void SetText(string text)
    {
        this.GO_Text.text = text;
    }

    public void SetVal(float val)
    {
        this.GO_Val.fillAmount = val;
    }
    public void SetVal(float val, float maxVal)
    {
        this.GO_Val.fillAmount = val / maxVal;
    }
    public void SetValAdd(float val)
    {
        this.GO_ValAdd.fillAmount = val;
    }
    public void SetValAdd(float val, float maxVal)
    {
        this.GO_ValAdd.fillAmount = val / maxVal;
    }

    public void SetText2(string text2)
    {
        this.GO_Text2.text = text2;
    }
    public void SetVal2(float val2, float maxVal2)
    {
        this.GO_Val2.fillAmount = val2 / maxVal2;
    }
    public void SetValAdd2(float val2, float maxVal2)
    {
        this.GO_ValAdd2.fillAmount = val2 / maxVal2;
    }
    
    /// <summary>
    /// A count of 1 hides the second bar, its label and the center line, and stretches the first
    /// bar to full width. Any other count shows them and narrows the first bar's right anchor to
    /// 0.483 of the panel.
    /// </summary>
    public void SetCount(int count)
    {
        if (count == 1)
        {            
            Progress2.gameObject.SetActive(false);
            LineCenter.gameObject.SetActive(false);
            GO_Text2.gameObject.SetActive(false);
            Progress1.anchorMax = new Vector2(1, 1);
            // Resetting the right offset to 0 puts the bar's right edge exactly on its anchor.
            Progress1.offsetMax = new Vector2(0, Progress1.offsetMax.y);
        }
        else
        {
            Progress2.gameObject.SetActive(true);
            LineCenter.gameObject.SetActive(true);
            GO_Text2.gameObject.SetActive(true);
            Progress1.anchorMax = new Vector2(0.483f, 1);
            Progress1.offsetMax = new Vector2(0, Progress1.offsetMax.y);
        }
    }

}
