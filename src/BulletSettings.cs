/*
 * Serializable weapon settings for one attack type, Lighting, Rocket or Bullet. The Odin ShowIf
 * predicates hide the fields that don't apply to the chosen type. Start must run before Fire: it
 * stores negated spawn rotations and configures the lightning beam and its Damage. Fire either
 * runs the beam's on/off cycle or spawns a pooled projectile. It then configures the projectile's
 * mover and Damage, steps round-robin indices over spawns and animations, schedules the next shot
 * and raises OnAttack. Each get* method adds the matching TurretSkill bonus when Skill is set.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using Forge3D;

[Serializable]
public class BulletSettings   {
	
	
	
	[Header("Fire Settings")]
	public Enemy.EAttackType BulletType;
	public EBulletLayer BulletLayer;
	public float Damage;
	public float DamageDiffrencePercent;
	public float AttackRange;
	public float MinFireAngle = 5;
	/// <summary>
	/// AttackSpeedMin and AttackSpeedMax bound the random delay in seconds between shots, before
	/// skill bonuses.
	/// </summary>
	[Range(0,5)]
	public float AttackSpeedMin;
	[Range(0,5)]
	public float AttackSpeedMax;
	[ShowIf("_propertyRocketOrBullet")]
	public bool Explosive;
	[ShowIf("_propertyRocketOrBullet")]
	public float ExplosiveRadius = 1;
	[ShowIf("_propertyRocketOrBullet")]
	public float MuzzleFlashTime = 0.2f;
	[ShowIf("_propertyLighting")]
	[Range(0,1)]
	public float SlowSpeed = 0;
		
	[Header("Prefabs")]
	[ShowIf("_propertyLighting")]
	public GameObject LazerGO;
	
			
	public MuzzleFlash MuzzleFlash;

	//Rotations when shoting 
	public Animation[] FireAnimations;
	public Animator[] FireAnimators;
	
	//Bullet // Missile Spawner
	[ShowIf("_propertyRocketOrBullet")]
	public Transform[] BulletSpawns;
	
	//Effects on the object hit
	[ShowIf("_propertyRocketOrBullet")]
	public GameObject[] HitEffects;
	
	[ShowIf("_propertyLighting")]
	public float LazerTime = 1;
	
	// Shooting area lazer
	[ShowIf("_propertyLighting")]
	public float HopRange = 25;
	[ShowIf("_propertyLighting")]
	public int HopCount = 1;
	
	[ShowIf("_propertyRocket")]
	public bool BulletSeeker;
	
	
	/// <summary>
	/// These tag arrays are handed to every spawned projectile's mover and Damage components.
	/// </summary>
	public string[] TargetTags = new string[]{"Enemy"};
	public string[] IgnoreTags = new string[0];
	
	public TurretSkill Skill;
	
	// Hiden General Settings
	[HideInInspector]
	public GameObject OwnerGO;
	[HideInInspector]
	public float NextAttackTime;
	
	//Rocket Only
	[Header("Bullet Settings")]
	[ShowIf("_propertyRocket")]
	public Vector3 BulletNoice = Vector3.zero;
	
	//Bullet Rocket Settings
	[ShowIf("_propertyRocketOrBullet")]
	public float BulletLifeTime = 5;
	/// <summary>
	/// Forwarded unchanged to the missile or bullet mover.
	/// </summary>
	public float Speed = 4000;
	public float SpeedMax = 5000;
	public float SpeedMult = 500;
	
	//Index For the Spawn Arrays
	private int _spawnIndex = 0; 
	private int _fireAnimIndex = 0;
	private int _fireAnimatorIndex = 0;
	
	public delegate void DonAttack(GameObject bullet);
	
	
	bool _propertyLighting()
	{
		return BulletType == Enemy.EAttackType.Lighting;
	}
	
	bool _propertyRocket()
	{
		return BulletType == Enemy.EAttackType.Rocket;
	}
	
	/// <summary>
	/// With Damage 10 and Skill.Damage 5 this returns 15. With no Skill it returns 10.
	/// </summary>
	public float getDamage()
	{
		return Damage + (Skill == null? 0 : Skill.Damage);
	}
	
	public float getAttackRange()
	{
		return AttackRange + (Skill == null? 0 : Skill.AttackRange);
	}
	
	public int getHopCount()
	{
		return HopCount + (Skill == null? 0 : Skill.HopCount);
	}
	
	
	public float getMinAttackTime()
	{
		return AttackSpeedMin + (Skill == null? 0 : Skill.MinAttackTime);
	}
	
	public float getMaxAttackTime()
	{
		return AttackSpeedMax + (Skill == null? 0 : Skill.MaxAttackTime);
	}
	
	public float getSlowPower()
	{
		return SlowSpeed + (Skill == null? 0 : Skill.SlowPower);
	}
	
	//LAZER START SETTINGS
	private Forge3D.F3DLightning _lazer;
	private Forge3D.F3DLightning _subLazer;
	/// <summary>
	/// Remaining beam time. It starts at zero, so the first attackLazer call takes the reset branch
	/// and schedules the first beam.
	/// </summary>
	private float _lazerTime;
	//END 
	
	// Use this for initialization
	public void Start () {
		
			// Each spawn's local Euler angles are negated component-wise, giving one entry per
			// spawn, or a single entry for LazerGO.
			if(BulletType == Enemy.EAttackType.Lighting)
				_bulletSpawnLocalStartRotation.Add(Quaternion.Euler(- LazerGO.transform.localEulerAngles.x, - LazerGO.transform.localEulerAngles.y, - LazerGO.transform.localEulerAngles.z));
			else
				foreach(Transform t in BulletSpawns)
					_bulletSpawnLocalStartRotation.Add(Quaternion.Euler(- t.localEulerAngles.x, - t.localEulerAngles.y, - t.localEulerAngles.z));
			
			//StartLazer
			if(BulletType == Enemy.EAttackType.Lighting && LazerGO){
				_lazer = LazerGO.GetComponent<F3DLightning>();	
				if(_lazer != null)
				{
					_lazer.MaxBeamLength = getAttackRange();
					_lazer.HopCount = getHopCount();
					_lazer.HopRange = HopRange;
					
					
					// The secondary beam comes from the lazer object's first child and gets the
					// same range and hop settings.
					_subLazer = _lazer.gameObject.transform.GetChild(0).GetComponent<F3DLightning>();
					
					if(_subLazer != null)
					{
						_subLazer.MaxBeamLength = getAttackRange();
						_subLazer.HopCount = getHopCount();
						_subLazer.HopRange = HopRange;
						
					}
				}
				
				//Damage
				Damage	d = LazerGO.GetComponent<Damage>();
				if(d != null)
				{
					// Damage and slow are written only here, so skill changes made after Start
					// don't reach the beam.
					d.Damage = getDamage();
					d.SlowSpeed = getSlowPower();
				}
			}	
	}
	
	bool _propertyRocketOrBullet()
	{
		return BulletType == Enemy.EAttackType.Rocket || BulletType == Enemy.EAttackType.Bullet;
	}
	
	void attackLazer()
	{
		// When beam time runs out, the beam clears its hop targets, schedules the next attack,
		// hides, resets its vertices and refills its time. With LazerTime 1 and attack times 2–3,
		// the beam shows for about 1s and then hides for 2–3s.
		if(_lazerTime <= 0)
		{
			_lazer.ClearHopTargets();
			_subLazer.ClearHopTargets();
			
			NextAttackTime = Time.time + UnityEngine.Random.Range(getMinAttackTime(),getMaxAttackTime());
			LazerGO.SetActive(false);
			ResetLazerVertext();
			
			_lazerTime = LazerTime;
			return;
		}
		
		// Time counts down only while the attack is due. OnAttack fires only on the frame the beam
		// switches on.
		if(NextAttackTime <= Time.time)
		{
			_lazerTime -= Time.deltaTime; 
			if(LazerGO.activeSelf == false)
			{
				LazerGO.SetActive(true);
				if(OnAttack != null)
					OnAttack(LazerGO);
			}
		}
	}
	
	
	public List<Quaternion> _bulletSpawnLocalStartRotation;
	
	/// <summary>
	/// For Lighting there is one entry, and _spawnIndex only advances on the projectile path, so
	/// index 0 is used.
	/// </summary>
	public Quaternion getSpawnEulerRotation()
	{
		return _bulletSpawnLocalStartRotation[_spawnIndex];
	}
	
	public Transform getBulletSpawn()
	{
		if(BulletType == Enemy.EAttackType.Lighting)
			return LazerGO.transform;
		
		return BulletSpawns[_spawnIndex];
	}
	
	
	
	public event DonAttack OnAttack;

	
	
	//RESET LAZER VERTEXT
	private void ResetLazerVertext()
	{
		if(_lazer != null)
			_lazer.ResetVertext();
		
		if(_subLazer != null)
			_subLazer.ResetVertext();
	}
	
	/// <summary>
	/// Hides the beam and refills its time, but leaves hop targets and NextAttackTime as they are.
	/// </summary>
	public void StopLazer()
	{
		if(BulletType == Enemy.EAttackType.Lighting)
		{
			LazerGO.SetActive(false);
			_lazerTime = LazerTime;
		}
	}
	
	
	public enum EBulletLayer{
		Bullet = 0,
		EnemyBullet = 1
	}
	
	public void Fire()
	{
		//Is Lazer ?
		if(BulletType == Enemy.EAttackType.Lighting)
		{
			attackLazer();
			return;
		}
		 
		//Is not
		if(NextAttackTime > Time.time)
			return;
		
		
		GameObject BulletPrefab = null;
		
		//Get Manager
		GameManager gm = GameManager.getInstance();
		
		
		
		//Check Bullet Type
		
		
		if(BulletType == Enemy.EAttackType.Bullet)
			BulletPrefab = gm.BulletPrefab;
		
		if(BulletType == Enemy.EAttackType.Rocket)
			BulletPrefab = gm.RocketPrefab;
		
		
		// The prefab comes from GameManager by type and spawns at the current spawn point's
		// position and rotation.
		GameObject newBullet = WPool.Spawn(BulletPrefab,getBulletSpawn().position,getBulletSpawn().rotation);
		// The collision layer is chosen by name from BulletLayer.
		string layerName = (BulletLayer == EBulletLayer.Bullet)? "Bullet" : "EnemyBullet";
		newBullet.layer = LayerMask.NameToLayer(layerName);
		
		//If Is Missile
		if(BulletType == Enemy.EAttackType.Rocket)
		{
			// Rockets also get seeking and noise settings that plain bullets don't.
			MoverMissile missile = newBullet.GetComponent<MoverMissile>();
			
			missile.TargetTag = TargetTags;
			missile.IgnoreTag = IgnoreTags;
			missile.Seeker = BulletSeeker;
			missile.Noise = BulletNoice;
			missile.Speed = Speed;
			missile.SpeedMax = SpeedMax;
			missile.SpeedMult = SpeedMult;
		}
		
		//If Is Bullet
		if(BulletType == Enemy.EAttackType.Bullet)
		{
			MoverBullet bullet = newBullet.GetComponent<MoverBullet>();		
			
			bullet.TargetTag = TargetTags;
			bullet.IgnoreTag = IgnoreTags;

			bullet.Speed = Speed;
			bullet.SpeedMax = SpeedMax;
			bullet.SpeedMult = SpeedMult;
		}
			
			Damage d = newBullet.GetComponent<Damage>();
			
			d.Effects = HitEffects;
			d.Damage = getDamage();
			d.IgnoreTag = IgnoreTags;
			d.TargetTag = TargetTags;
			d.OwnerGO = OwnerGO;
			
			// The projectile is handed back to WPool together with BulletLifeTime.
			WPool.Unspawn(newBullet,BulletLifeTime);
			
			//Check Animation For Fire
			if(FireAnimations != null && FireAnimations.Length > 0)		//Array Of Animations				
				FireAnimations[_fireAnimIndex].Play();
		

			if(FireAnimators != null && FireAnimators.Length > 0)		//Array Of Animators				
				FireAnimators[_fireAnimatorIndex].SetTrigger("Fire");
		
				
			//Spawn Index Ended ?
			_spawnIndex ++;
			
			if(_spawnIndex == BulletSpawns.Length)
				_spawnIndex = 0;
				
			//Fire Animation Index Ended ?
			_fireAnimIndex ++;
			
			if(FireAnimations != null && _fireAnimIndex == FireAnimations.Length)
				_fireAnimIndex = 0;
			
			//Fire Animator Index Ended ?
			_fireAnimatorIndex ++;
			
			if(FireAnimators != null && _fireAnimatorIndex == FireAnimators.Length)
				_fireAnimatorIndex = 0;
			
			//Set Next Attack
			NextAttackTime = Time.time + UnityEngine.Random.Range(getMinAttackTime(),getMaxAttackTime());
			
			
			//Handle The MuzzleFlash
			if(OnAttack != null)
				OnAttack(newBullet);
		
			
			//Let This In Last, Dont know why, but the e.Muzzle.Flash not work when used after result.Timerindex per spawn
			if(MuzzleFlash != null)
				MuzzleFlash.Flash(MuzzleFlashTime);
	}
	
}
