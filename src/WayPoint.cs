/*
 * The children of this object, in sibling order, are a path's points.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour {

	public Transform GetPoint(int index)
	{
		return transform.GetChild(index);
	}

	public int getCount()
	{
		return transform.childCount;
	}
}
