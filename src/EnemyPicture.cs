using UnityEngine;

public class EnemyPicture : MonoBehaviour
{
    private RectTransform rc;
    // Start is called before the first frame update
    void Start()
    {
        rc = GetComponent<RectTransform>();
        rc.sizeDelta = new Vector2(rc.sizeDelta.y, rc.sizeDelta.y);
    }

    void FixedUpdate()
    {
        rc.sizeDelta = new Vector2(rc.sizeDelta.y, rc.sizeDelta.y);
    }
}
