/*
 * Each physics step, sets the Rigidbody's velocity along the object's forward axis and raises
 * Speed toward SpeedMax.
 */
using UnityEngine;

public class MoverBullet : WeaponBase {
	Rigidbody _rigidbody;
	public float Speed       = 80;
	public float SpeedMax    = 80;
	public float SpeedMult   = 1;

	private void Start() {
		_rigidbody = GetComponent<Rigidbody>();
	}

	public void onSpawn() {
		if(_rigidbody) _rigidbody.velocity = Vector3.zero;
	}

	void FixedUpdate() {
		if(!_rigidbody) return;
		_rigidbody.velocity = transform.forward * Speed;
		// The check comes before the add, so Speed can pass SpeedMax by up to one step's
		// increment.
		if(Speed < SpeedMax)
			Speed += SpeedMult * Time.fixedDeltaTime;
	}


}
