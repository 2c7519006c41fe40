/*
 * Moves a projectile through its Rigidbody each physics step. A seeker turns gradually toward a
 * target that is still active, Noise adds a random turn, and velocity is set along the forward
 * axis while Speed grows toward SpeedMax. onSpawn clears velocity and target when a copy is
 * reused.
 */
using UnityEngine;

public class MoverMissile : WeaponBase {
	Rigidbody _rigidbody;
	GameObject _target;
	public bool Seeker;
	public Vector3 Noise = Vector3.zero;
	public float Speed       = 80;
	public float SpeedMax    = 80;
	public float SpeedMult   = 1;

	// How fast a seeker turns toward its target
	const float Damping = 3;

	private void Start() {
		_rigidbody = GetComponent<Rigidbody>();
	}

	public void onSpawn() {
		if(_rigidbody) _rigidbody.velocity = Vector3.zero;
		_target = null;
	}

	public void SetTarget(GameObject target) {
		_target = target;
	}

	void FixedUpdate() {
		if(!_rigidbody) return;

		if(Seeker && _target != null && _target.activeInHierarchy)
		{
			Quaternion look = Quaternion.LookRotation(_target.transform.position - transform.position);
			// With a 0.02 s step the missile turns 0.06 of the way toward the target each step.
			transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.fixedDeltaTime * Damping);
		}

		if(Noise != Vector3.zero)
			transform.rotation = transform.rotation * Quaternion.Euler(Random.Range(-Noise.x, Noise.x), Random.Range(-Noise.y, Noise.y), Random.Range(-Noise.z, Noise.z));

		_rigidbody.velocity = transform.forward * Speed;
		// Speed can pass SpeedMax by up to one step's increase; with the defaults, which are
		// equal, it never grows.
		if(Speed < SpeedMax)
			Speed += SpeedMult * Time.fixedDeltaTime;
	}
}
