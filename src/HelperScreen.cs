/*
 * While a tutorial screen is enabled it pauses either WTimer actions or enemy spawning, depending
 * on PauseType, and resumes the same one when disabled; None pauses nothing.
 */
using UnityEngine;

public class HelperScreen : MonoBehaviour
{
    public enum EPauseType
    {
        None, Time, Spawn
    }

    public HelperManager.ESteps Step;
    public EPauseType PauseType = EPauseType.Time;

    void OnEnable()
    {
        if (PauseType == EPauseType.Time)
        {
            WTimer.Pause();
        }

        if (PauseType == EPauseType.Spawn)
        {
            HelperManager.instance.SpawnEnemyPause(true);
        }
    }

    private void OnDisable()
    {
        if (PauseType == EPauseType.Time)
        {
            WTimer.Play();
        }

        if (PauseType == EPauseType.Spawn)
        {
            HelperManager.instance.SpawnEnemyPause(false);
        }
    }
}
