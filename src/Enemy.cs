/*
 * Drives one enemy: it walks its waypoints, stops to fire when the player's base is within attack
 * range, and takes hits shield first, with optional slowing. Start needs EnemyInfo, ShieldGO and a
 * child named UI holding MainProp, and it adds the enemy to GameManager.Enemys; PreviewMode skips
 * all of this. A kill pays Money and removes the enemy from that list, and OnDestroy removes it
 * again whenever it is destroyed any other way.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	public enum EAttackType
	{
		Bullet, Rocket, Lighting
	}

	public enum EEnemyType
	{
		Tank, Car, Helicopter, Robot, RobotTank
	}

	public EnemyInfo EnemyInfo;
	public WayPoint Way;
	public BulletSettings BulletSettings = new BulletSettings();
	public GameObject ShieldGO;
	public bool PreviewMode = false;

	public float MaximumHP = 100;
	public float Speed = 5;
	/// <summary>
	/// Reward paid when it is killed
	/// </summary>
	public int Money = 10;

	// Seconds a hit with SlowSpeed slows it
	const float SlowTime = 1;

	private float _hp;
	private float _shield;
	private int _wayIndex = 0;
	private float _slowPower;
	private float _slowUntil;
	private PlayerBuild _player;
	private MainProp _prop;

	void Start ()
	{
		if (PreviewMode)
			return;

		_hp = MaximumHP;
		_shield = EnemyInfo.MaximumShield;
		ShieldGO.SetActive(_shield > 0);
		GameManager.getInstance().Enemys.Add(this);

		BulletSettings.OwnerGO = gameObject;
		BulletSettings.Start();

		_player = FindObjectOfType<PlayerBuild>();
		_prop = transform.Find("UI").GetComponent<MainProp>();
		_prop.SetCount(EnemyInfo.MaximumShield > 0 ? 2 : 1);
		UpdateProp();
	}

	void Update ()
	{
		if (PreviewMode || GameManager.getInstance().FinishGame)
			return;

		// In range of the base: stop, aim and fire
		if (_player != null && Vector3.Distance(_player.transform.position, transform.position) <= BulletSettings.getAttackRange())
		{
			Vector3 target = _player.GetComponent<Collider>().bounds.center;
			foreach (Transform spawn in BulletSettings.BulletSpawns)
				spawn.LookAt(target);

			BulletSettings.Fire();
			return;
		}

		if (Way == null || _wayIndex >= Way.getCount())
			return;

		Vector3 point = Way.GetPoint(_wayIndex).position;
		// A slowing hit of 0.5 turns speed 3 into 1.5 until one second after the latest such hit.
		float speed = Speed * (Time.time < _slowUntil ? 1 - _slowPower : 1);

		Vector3 direction = point - transform.position;
		direction.y = 0;
		if (direction != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(direction);

		transform.position = Vector3.MoveTowards(transform.position, point, speed * Time.deltaTime);
		// MoveTowards returns the point itself once it lies within one step, so exact equality
		// advances the index.
		if (transform.position == point)
			_wayIndex++;
	}

	public void ApplyDamage(Damage dmg)
	{
		// Destroy takes effect only at the end of the frame, so this guard stops a second hit in
		// the same frame from paying the reward twice.
		if (PreviewMode || _hp <= 0)
			return;

		float damage = dmg.getDamage();

		// The shield takes the damage first
		if (_shield > 0)
		{
			// Shield 30 against 25 damage leaves shield 5 and HP untouched; the next 25 takes
			// those 5 and passes 20 on to HP.
			float taken = Mathf.Min(_shield, damage);
			_shield -= taken;
			damage -= taken;
			if (_shield <= 0)
				ShieldGO.SetActive(false);
		}
		_hp -= damage;

		if (dmg.SlowSpeed > 0)
		{
			_slowPower = dmg.SlowSpeed;
			_slowUntil = Time.time + SlowTime;
		}

		UpdateProp();

		if (_hp <= 0)
		{
			GameManager.getInstance().GiveMoney(Money);
			GameManager.getInstance().Enemys.Remove(this);
			Destroy(gameObject);
		}
	}

	void UpdateProp()
	{
		_prop.SetVal(Mathf.Max(_hp, 0) / MaximumHP);
		if (EnemyInfo.MaximumShield > 0)
			_prop.SetVal2(_shield, EnemyInfo.MaximumShield);
	}

	void OnDestroy()
	{
		GameManager gm = GameManager.getInstance();
		if (gm != null)
			gm.Enemys.Remove(this);
	}
}
