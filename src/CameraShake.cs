/*
 * Jitters this object's local position inside a sphere of radius up to shakeAmount. Every
 * RandomTime seconds a coin flip turns the shake on or off.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;

public class CameraShake : MonoBehaviour {

	private float _time;
	
	public float RandomTime = 1;
	
	public float shakeAmount = 0.7f;



	bool shake;

	// Use this for initialization
	void Start () {
		shake = true;
	}

	// Update is called once per frame
	void Update () {
		

		if(shake)
		{
			// Lerp clamps Time.time to 1, so after the first second the radius is shakeAmount.
			float _current = Mathf.Lerp(0,shakeAmount,Time.time);
			transform.localPosition = Random.insideUnitSphere * _current;
		}
		else
			transform.localPosition = Vector3.zero;
		
		if(Time.time > _time)
		{
			_time = Time.time + RandomTime;
			
			shake = random();
		}
	}

	public bool random()
	{
		return Random.Range(0,2) == 1;
	}
	

}
