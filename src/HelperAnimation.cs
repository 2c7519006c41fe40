/*
 * Moves a UI element's anchored position through a list of recorded points, easing from the last
 * point reached toward the next one over Time seconds per leg and looping back to the first point.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class HelperAnimation : MonoBehaviour
{
    public List<Vector3> Positions = new List<Vector3>();
    private int wayIndex = 0;
    private Vector3 startPosition;
    public float Time;
    private float _time = 0;
    private RectTransform _rect;

    private void Start()
    {
        _rect = GetComponent<RectTransform>();
        startPosition = _rect.anchoredPosition3D;
    }

    private void Update()
    {
        if (Positions.Count > 0)
        {
            var target = Positions[wayIndex];

            if (Vector3.Distance(target, _rect.anchoredPosition3D) > 0.1f)
            {
                _rect.anchoredPosition3D = Vector3.Lerp(startPosition, target, _time);
                // Time is the number of seconds per leg: with Time 2, _time grows by deltaTime/2
                // and reaches 1 after 2 seconds.
                _time += UnityEngine.Time.deltaTime / Time;
            }
            else
            {
                wayIndex++;

                if (Positions.Count == wayIndex)
                {
                    wayIndex = 0;
                }
                else
                {
                    startPosition = _rect.anchoredPosition3D;
                    _time = 0;
                }
            }
        }
    }

    [Button]
    public void addCurrentPosition()
    {
        // The rect is fetched here too because the button can be used in the editor before Start
        // runs.
        if (_rect == null)
        {
            _rect = GetComponent<RectTransform>();
        }

        Positions.Add(_rect.anchoredPosition3D);
    }
}
