/*
 * An empty serializable settings holder. The Turret inspector shows it only for radar turrets.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class RadarSettings
{

}
