/*
 * Tracks whether this trigger overlaps a collider tagged CheckTagName while ignoring
 * IgnoreGameObject: OnTriggerStay sets the flag each physics step and OnTriggerExit clears it.
 */
using UnityEngine;

public class TurretBuilderCollider : MonoBehaviour
{
    public bool inTagCollider;
    public GameObject IgnoreGameObject;
    public string CheckTagName = "TurretArea";
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == IgnoreGameObject) return;
        if (other.tag == CheckTagName)
        {
            inTagCollider = false;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject == IgnoreGameObject) return;
        if (other.tag == CheckTagName)
        {
            inTagCollider = true;

        }
    }
}
