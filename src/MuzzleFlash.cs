/*
 * Shows its object for a set time: Flash sets the deadline, and Update hides the object once the
 * deadline has passed.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour {

	private float _hideTime = 0;
	
	void Update () {
	
		if (_hideTime < Time.time)
		{
			gameObject.SetActive(false);
		}
	}

	public void Flash(float time)
	{
		_hideTime = Time.time + time;	
		gameObject.SetActive(true);
	}
}
