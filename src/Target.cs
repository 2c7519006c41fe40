/*
 * An empty component with no fields or behaviour, useful only as a type to look up.
 */
using UnityEngine;

public class Target : MonoBehaviour {
}
