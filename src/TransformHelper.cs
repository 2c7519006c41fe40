using Sirenix.OdinInspector;
using UnityEngine;

public class TransformHelper : MonoBehaviour
{
    [Button]
    public void SetCurrentAnchorPivot()
    {
        RectTransform rt = GetComponent<RectTransform>();

        RectTransform rtParent = rt.parent.GetComponent<RectTransform>();

        // turn relative anchors into global values:
        float parentXPos = rtParent.rect.width * rt.anchorMin.x;
        // in Unity, y pivot origin starts at bottom corner:
        float parentYPos = rtParent.rect.height * (1 - rt.anchorMin.y);

        float curXPos = parentXPos + rt.anchoredPosition.x;
        float curYpos = parentYPos - rt.anchoredPosition.y;

        // convert to new anchor origins:
        float normXpos = curXPos / rtParent.rect.width;
        float normYpos = 1 - curYpos / rtParent.rect.height;

        rt.anchorMin = new Vector2(normXpos, normYpos);
        rt.anchorMax = new Vector2(normXpos, normYpos);
        rt.anchoredPosition = Vector3.zero;
    }

    [Button]
    public void SetCurrentAnchorRect()
    {

        RectTransform rt = GetComponent<RectTransform>();

        RectTransform rtParent = rt.parent.GetComponent<RectTransform>();

        // turn relative anchors into global values:
        float parentBXPos = rtParent.rect.width * rt.anchorMax.x;
        // in Unity, y pivot origin starts at bottom corner:
        float parentBYPos = rtParent.rect.height * (1 - rt.anchorMax.y);

        // turn relative anchors into global values:
        float parentXPos = rtParent.rect.width * rt.anchorMin.x;
        // in Unity, y pivot origin starts at bottom corner:
        float parentYPos = rtParent.rect.height * (1 - rt.anchorMin.y);

        float curBXPos = parentBXPos + rt.anchoredPosition.x;
        float curBYpos = parentBYPos - rt.anchoredPosition.y;

        float curXPos = parentXPos + rt.anchoredPosition.x;
        float curYpos = parentYPos - rt.anchoredPosition.y;

        // convert to new anchor origins:
        float normXpos = ((curBXPos - rt.rect.width / 2)) / rtParent.rect.width;
        float normYpos = 1 - ((curBYpos - rt.rect.height / 2)) / rtParent.rect.height;

        float normBXpos = (curXPos + rt.rect.width / 2) / rtParent.rect.width;
        float normBYpos = 1 - (curYpos + rt.rect.height / 2) / rtParent.rect.height;
        rt.anchorMin = new Vector2(normXpos, normBYpos);
        rt.anchorMax = new Vector2(normBXpos, normYpos);

        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        rt.anchoredPosition = Vector3.zero;
    }
}
