using UnityEngine;

/// <summary>
/// Holds the Damage value: a member cannot carry its own class's name, so it lives in this base.
/// </summary>
public class DamageBase : WeaponBase {

	public float Damage;
}

public class Damage : DamageBase {

	public float SlowSpeed;
	public GameObject[] Effects;
	public GameObject OwnerGO;

	// Seconds a hit effect stays before it goes back to the pool
	const float EffectTime = 2;

	public float getDamage()
	{
		return Damage;
	}

	void OnTriggerEnter(Collider other)
	{
		GameObject target = other.gameObject;
		if (target == OwnerGO || System.Array.IndexOf(TargetTag, target.tag) < 0 || System.Array.IndexOf(IgnoreTag, target.tag) >= 0)
			return;

		target.SendMessage("ApplyDamage", this, SendMessageOptions.DontRequireReceiver);

		foreach (GameObject effect in Effects)
			WPool.Unspawn(WPool.Spawn(effect, transform.position, transform.rotation), EffectTime);

		WPool.Unspawn(gameObject, 0);
	}
}
