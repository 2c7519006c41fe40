using UnityEngine;

public class CameraAnim : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
    }

    void Start()
    {
    }
}
