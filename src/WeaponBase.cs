/*
 * Holds the tags a weapon aims at and the tags it ignores.
 */
using UnityEngine;

public class WeaponBase : MonoBehaviour {

	public string[] TargetTag;
	public string[] IgnoreTag;
}
