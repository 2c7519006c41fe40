using UnityEngine;
using System.Collections.Generic;
using BitBenderGames;
using Sirenix.OdinInspector;
using System;

public class Turret : MonoBehaviour {

	/// <summary>
	/// Turret types which is following the game design
	/// </summary>
	public enum ETurret
	{
		Bulleter = 0,
		Vulleter = 1,
		Rocketer = 2,
		Sonic = 3,
		Radar = 4
	}

	public enum ETurretStatus
	{
		BuildMove,Building,Ready,Downing
	};

	[Header("Turret Info")]
	public Turret.ETurret TurretType;
	public bool PreviewMode = false;

	[Header("Prefabs & Transforms")]
	public Transform XAxis;
	public Transform YAxis;
	public Transform Target;
	public TurretSkills Skills;

	[Header("Fire Settings")]
	[HideIf("_propertyRadarTurret")]
	public BulletSettings BulletSettings = new BulletSettings();

	[Header("Radar Settings")]
	[ShowIf("_propertyRadarTurret")]
	public RadarSettings RadarSettings = new RadarSettings();

	/// <summary>
	/// Money to build
	/// </summary>
	public int Money = 300;

	/// <summary>
	/// The xp for the next level
	/// </summary>
	public int MaximumXP = 1000;

	/// <summary>
	/// The level of the turret
	/// </summary>
	public int Level = 1;

	/// <summary>
	/// The maximum level
	/// </summary>
	public int MaximumLevel = 6;

	/// <summary>
	/// In game search interval
	/// </summary>
	public float NextSearchTime = 0.3f;

	/// <summary>
	/// Give exp for every shoot. Select amout of each turret and mergecell
	/// </summary>
	public int FireExp = 10;

	/// <summary>
	/// X axis, horzantal damping speed
	/// </summary>
	[Range(1,10)]
	public float XDambing = 8;

	/// <summary>
	/// Y axis, vertical damping speed
	/// </summary>
	[Range(1,10)]
	public float YDambing = 8;

	private float _nextSearchTime = 0;
	private int _currentXP = 0;
	private Quaternion _YAxis_StartRotation;
	private TurretBase _base;
	private bool _readyNextLevel = false;
	private ETurretStatus _status = ETurretStatus.BuildMove;
	private AudioSource _fireSound;
	private float buildPerc = 0f;

	private bool _propertySonicTurret()
	{
		return this.TurretType == ETurret.Sonic;
	}

	private bool _propertyRadarTurret()
	{
		return this.TurretType == ETurret.Radar;
	}

	// Use this for initialization
	void Start()
	{
		if (Skills == null)
		{
			Debug.LogError("Skills null");
		}

		if (PreviewMode)
		{
			setStatus(ETurretStatus.Ready);
		}

		LoadSkill();

		this.BulletSettings.OnAttack += BulletSettings_OnAttack;
		this.BulletSettings.Start();

		if (YAxis != null)
		{
			_YAxis_StartRotation = Quaternion.Euler(-this.YAxis.transform.localEulerAngles.x, -this.YAxis.transform.localEulerAngles.y, -this.YAxis.transform.localEulerAngles.z);
		}

		_fireSound = GetComponent<AudioSource>();
	}

	public void LoadSkill()
	{
		this.BulletSettings.Skill = Skills.getSkill(TurretType);

	}

	/// <summary>
	/// When the turret shot
	/// </summary>
	/// <param name="bullet"></param>
	private void BulletSettings_OnAttack(GameObject bullet)
	{
		GiveExp(FireExp);
		//if fire with rocket
		if (this.BulletSettings.BulletType == Enemy.EAttackType.Rocket)
		{
			var rocket = bullet.GetComponent<MoverMissile>();
			//give target the missile
			rocket.SetTarget(this.Target.gameObject);
		}

		if (_fireSound != null)
		{
			_fireSound.Play();
		}
	}

	public ETurretStatus getStatus()
	{
		return _status;
	}

	public void setStatus(ETurretStatus s)
	{
		_status = s;

		if (s == ETurretStatus.Building)
		{
			var loc = transform.position;
			loc.y = -9;
			transform.position = loc;
		}

		if (s == ETurretStatus.Downing)
		{
			buildPerc = 0;
		}
	}

	public float WLerp(float start, float finish, float percentage)
	{
		return (start + (finish - start) * percentage);
	}

	// Update is called once per frame
	void Update()
	{

		if (!PreviewMode && GameManager.getInstance().FinishGame)
			return;
		
		if (_status == ETurretStatus.Building)
		{
			var loc = transform.position;
			loc.y = WLerp(-10, _base.transform.position.y, buildPerc);
			transform.position = loc;
			buildPerc += Time.deltaTime;
			if (buildPerc >= 1)
			{
				_status = ETurretStatus.Ready;
				_base.CrackBuild.SetActive(false);
			}
			return;
		}


		if (_status == ETurretStatus.Downing)
		{
			var loc = transform.position;
			loc.y = WLerp(_base.transform.position.y, _base.transform.position.y - 10, buildPerc);
			transform.position = loc;
			buildPerc += Time.deltaTime;
			if (buildPerc >= 1)
			{
				_status = ETurretStatus.Ready;
				_base.CompleteDawning();
			}
			return;
		}

		if (_status != ETurretStatus.Ready)
			return;

		//testing purposes. search nearby enemies
		if(PreviewMode && Target == null)
		{
			Target = GameObject.FindGameObjectWithTag("Enemy").transform;
		}

		//search for targets
		if (!PreviewMode && _nextSearchTime < Time.time)
		{
			if (Target == null || (Target && Vector3.Distance(Target.transform.position, this.transform.position) > BulletSettings.getAttackRange()))
			{
				Target = null;
				float closestDistance = 0;
				List<Enemy> allEnemys = GameManager.getInstance().Enemys;
				foreach (Enemy nearbyTarget in allEnemys)
				{
					if (nearbyTarget == null)
						continue;

					float distance = Vector3.Distance(nearbyTarget.transform.position, this.transform.position);
					if (distance < BulletSettings.getAttackRange())
					{
						if (closestDistance == 0)
						{
							Target = nearbyTarget.transform;
							Transform center = Target.transform.Find("Center");
							if (center != null)
								Target = center;
							closestDistance = distance;
						}
						else if (distance < closestDistance)
						{
							Target = nearbyTarget.transform;
							Transform center = Target.transform.Find("Center");
							if (center != null)
								Target = center;
							closestDistance = distance;
						}
					}
				}

				_nextSearchTime = Time.time + NextSearchTime;
			}

		}

		bool angleTarget = false;
		//rotate x if has x position
		if (Target != null)
		{
			if (XAxis != null)
			{
				Quaternion lookDirection = Quaternion.LookRotation(this.Target.transform.position - this.BulletSettings.getBulletSpawn().position);
				Quaternion rot = Quaternion.Lerp(XAxis.rotation, lookDirection * this.BulletSettings.getSpawnEulerRotation(), Time.deltaTime * XDambing);
				rot.z = 0;
				rot.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, 0);
				XAxis.rotation = rot;
			}

			//rotate y if has y position
			if (YAxis != null)
			{

				//do specify stuff for missile-seeker type
				if (this.BulletSettings.BulletSeeker)
				{

					Vector3 rot = Target.position - this.YAxis.position;
					Quaternion targetRotation = Quaternion.LookRotation(rot);
					Quaternion rotation = Quaternion.Slerp(this.YAxis.rotation, targetRotation, Time.deltaTime * YDambing);
					YAxis.rotation = rotation;
				}
				else
				{
					//rotate to target to y
					Quaternion lookDirection = Quaternion.LookRotation(this.Target.transform.position - this.BulletSettings.getBulletSpawn().position);
					Quaternion rot = Quaternion.Lerp(YAxis.rotation, lookDirection * this.BulletSettings.getSpawnEulerRotation(), Time.deltaTime * YDambing);
					YAxis.rotation = rot;
				}
			}

			Vector3 relative = this.BulletSettings.getBulletSpawn().InverseTransformPoint(Target.position);
			float xAngle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
			float yAngle = Mathf.Atan2(relative.y, relative.z) * Mathf.Rad2Deg;

			if (System.Math.Abs(xAngle) < BulletSettings.MinFireAngle && System.Math.Abs(yAngle) < BulletSettings.MinFireAngle)
			{
				
				angleTarget = true;
			}
			else
			{
				angleTarget = false;
			}
		}
		
		//fire if has target
		if (Target != null && BulletSettings != null && angleTarget && !PreviewMode)
		{
			BulletSettings.Fire();
		}

		//if not has target or angle stop lazer
		if (BulletSettings.BulletType == Enemy.EAttackType.Lighting)
		{
			if (Target == null || !angleTarget)
			{
				BulletSettings.StopLazer();
			}
		}
		
	}

	/// <summary>
	/// Check the turret is ready for level up
	/// </summary>
	/// <returns></returns>
	public bool ReadyNextLevel()
	{
		return _readyNextLevel;
	}

	/// <summary>
	/// Returns the xp with current level.
	/// </summary>
	/// <returns></returns>
	public int getCurrentXP()
	{
		return _currentXP;
	}

	public void SetTurretBase(TurretBase tbase)
	{
		this._base = tbase;
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, this.BulletSettings.AttackRange);
	}

	/// <summary>
	/// Give the turret xp.
	/// </summary>
	/// <param name="giveXP"></param>
	public void GiveExp(int giveXP)
	{
		//if at maximum level just quit
		if (Level >= this.MaximumLevel)
			return;

		this._currentXP += giveXP;

		//if earned enough xp, level up button is active
		if (this._currentXP >= MaximumXP)
		{
			if (_base != null)
			{
				_base.LevelUPGO.SetActive(true);
			}

			_readyNextLevel = true;

			//do level up button tutorial
			if (HelperManager.isActive())
			{
				if (!HelperManager.instance.isCompletedStep(HelperManager.ESteps.Select_LevelUpTarret))
				{
					//if there is no waiting object as game start
					if (HelperManager.instance.WaitingSelectObject == null)
					{
						if (GameManager.getInstance().Money >= getNextLevelTurret().Money)
						{
							HelperManager.instance.WaitingSelectObject = _base.gameObject;

							HelperManager.instance.PlayStep(HelperManager.ESteps.Select_LevelUpTarret);

							TurretBuilder.getInstance().SetLookCameraPosition(_base.transform.position);
						}
					}
				}
			}
		}
		else
		{
			if (_base != null)
			{
				if (_base.LevelUPGO != null)
				{
					_base.LevelUPGO.SetActive(false);
				}
			}
			_readyNextLevel = false;
		}

		if (GameUI.getInstance().SelectedTurret == _base)
		{
			//update the upgrade button progress
			GameUI.getInstance().UpdateUpgradeButtonProgress(this);
		}
	}

	public void LevelUP()
	{
		this.Level++;
		_base.NameText.text = Enum.GetName(typeof(ETurret), _base.GetTurret()) + "\r\n<color=#FFB769FF>LEVEL " + this.Level + "</color>";
	}

	private Turret _nextTurret = null;
	public Turret getNextLevelTurret()
	{
		if (_nextTurret != null)
			return _nextTurret;

		if (this.Level == this.MaximumLevel)
		{
			return null;
		}

		string name = Enum.GetName(typeof(ETurret), this.TurretType) + "_" + (this.Level + 1);

		GameObject go = Resources.Load<GameObject>("Turrets/" + name);
		if (go == null)
		{
			return null;

		}
		_nextTurret = go.GetComponent<Turret>();
		return _nextTurret;
	}
}
