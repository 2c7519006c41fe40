/*
 * Holds per-level stat increments for four turret types as an editor asset and turns them into
 * cumulative stats. Each list getter drops null entries and renumbers Level from 1 in list order,
 * and the lookups and Add buttons read the lists through those getters, so levels match positions
 * when used. getSkill(type) reads the player's saved level and passes it to getSkill(type, level),
 * which sums the first entries, while getMaxSkill sums the whole list. The Add buttons extend a
 * list by copying its last entry, and the read-only Level properties load turret prefabs from
 * Resources to show their settings beside the lists in the Odin inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "TurretSkills", menuName = "Turret/GlobalSkills", order = 1)]
public class TurretSkills : ScriptableObject
{
    /// <summary>
    /// The backing lists are serialized but hidden, so the inspector edits them through the
    /// properties below and the null pruning and renumbering run on each redraw.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private List<TurretSkill> _bulleterSkills = new List<TurretSkill>();
    [SerializeField]
    [HideInInspector]
    private List<TurretSkill> _vulleterSkills = new List<TurretSkill>();
    [SerializeField]
    [HideInInspector]
    private List<TurretSkill> _rocketerSkills = new List<TurretSkill>();
    [SerializeField]
    [HideInInspector]
    private List<TurretSkill> _sonicSkills = new List<TurretSkill>();

    [TabGroup("Bulleter")]
    [ShowInInspector]
    public List<TurretSkill> BulleterSkills
    {
        get
        {
            if (_bulleterSkills.Count > 0)
            {
                // Reading changes the stored list: nulls are removed and each remaining entry gets
                // Level = index + 1. RemoveAt(i--) steps back so the entry that shifted into the
                // freed slot is checked too; for [A, null, B] the result is [A, B] with levels 1
                // and 2.
                for (int i = 0; i < _bulleterSkills.Count; i++)
                {
                    if (_bulleterSkills[i] == null)
                        _bulleterSkills.RemoveAt(i--);
                    else
                    {
                        _bulleterSkills[i].Level = i + 1;
                    }
                }
            }
            return _bulleterSkills;
        }
        // The setter stores the given list as is; its levels are renumbered on the next read.
        set { _bulleterSkills = value; }
    }

    [TabGroup("Bulleter")]
    [ShowInInspector]
    public TurretSkill Total1
    {
        get
        {
            // Shown in the Bulleter tab as the cumulative stats of the whole list.
            return getMaxSkill(Turret.ETurret.Bulleter);
        }
    }

    [TabGroup("Vulleter")]
    [ShowInInspector]
    public List<TurretSkill> VulleterSkills
    {
        get
        {
            // Same pruning and renumbering as BulleterSkills.
            if (_vulleterSkills.Count > 0)
            {
                for (int i = 0; i < _vulleterSkills.Count; i++)
                {
                    if (_vulleterSkills[i] == null)
                        _vulleterSkills.RemoveAt(i--);
                    else
                    {
                        _vulleterSkills[i].Level = i + 1;
                    }
                }
            }
            return _vulleterSkills;
        }
        set { _vulleterSkills = value; }
    }

    [TabGroup("Vulleter")]
    [ShowInInspector]
    public TurretSkill Total2
    {
        get
        {
            return getMaxSkill(Turret.ETurret.Vulleter);
        }
    }

    [TabGroup("Rocketer")]
    [ShowInInspector]
    public List<TurretSkill> RocketerSkills
    {
        get
        {
            // Same pruning and renumbering as BulleterSkills.
            if (_rocketerSkills.Count > 0)
            {
                for (int i = 0; i < _rocketerSkills.Count; i++)
                {
                    if (_rocketerSkills[i] == null)
                        _rocketerSkills.RemoveAt(i--);
                    else
                    {
                        _rocketerSkills[i].Level = i + 1;
                    }
                }
            }
            return _rocketerSkills;
        }
        set { _rocketerSkills = value; }
    }

    [TabGroup("Rocketer")]
    [ShowInInspector]
    public TurretSkill Total3
    {
        get
        {
            return getMaxSkill(Turret.ETurret.Rocketer);
        }
    }

    [TabGroup("Sonic")]
    [ShowInInspector]
    public List<TurretSkill> SonicSkills
    {
        get
        {
            // Same pruning and renumbering as BulleterSkills.
            if (_sonicSkills.Count > 0)
            {
                for (int i = 0; i < _sonicSkills.Count; i++)
                {
                    if (_sonicSkills[i] == null)
                        _sonicSkills.RemoveAt(i--);
                    else
                    {
                        _sonicSkills[i].Level = i + 1;
                    }
                }
            }
            return _sonicSkills;
        }
        set { _sonicSkills = value; }
    }

    [TabGroup("Sonic")]
    [ShowInInspector]
    public TurretSkill Total4
    {
        get
        {
            return getMaxSkill(Turret.ETurret.Sonic);
        }
    }

    [TabGroup("Bulleter")]
    [Button("Add New Item")]
    public void AddItem1()
    {
        TurretSkill newSkill = new TurretSkill();
        // A new level starts as a copy of the previous level's stats so it can be edited from
        // there; Level is not copied but assigned by the getter on the next read. An empty list
        // gets a default new TurretSkill.
        if (BulleterSkills.Count > 0)
        {
            TurretSkill last = BulleterSkills[BulleterSkills.Count - 1];
            newSkill.AttackRange = last.AttackRange;
            newSkill.Damage = last.Damage;
            newSkill.HopCount = last.HopCount;
            newSkill.MaxAttackTime = last.MaxAttackTime;
            newSkill.MinAttackTime = last.MinAttackTime;
            newSkill.Money = last.Money;
            newSkill.SlowPower = last.SlowPower;
        }
        BulleterSkills.Add(newSkill);
    }

    [TabGroup("Vulleter")]
    [Button("Add New Item")]
    public void AddItem2()
    {
        TurretSkill newSkill = new TurretSkill();
        // Same copy-the-last-entry logic as AddItem1, for the Vulleter list.
        if (VulleterSkills.Count > 0)
        {
            TurretSkill last = VulleterSkills[VulleterSkills.Count - 1];
            newSkill.AttackRange = last.AttackRange;
            newSkill.Damage = last.Damage;
            newSkill.HopCount = last.HopCount;
            newSkill.MaxAttackTime = last.MaxAttackTime;
            newSkill.MinAttackTime = last.MinAttackTime;
            newSkill.Money = last.Money;
            newSkill.SlowPower = last.SlowPower;
        }
        VulleterSkills.Add(newSkill);
    }

    [TabGroup("Rocketer")]
    [Button("Add New Item")]
    public void AddItem3()
    {
        TurretSkill newSkill = new TurretSkill();
        // Same copy-the-last-entry logic as AddItem1, for the Rocketer list.
        if (RocketerSkills.Count > 0)
        {
            TurretSkill last = RocketerSkills[RocketerSkills.Count - 1];
            newSkill.AttackRange = last.AttackRange;
            newSkill.Damage = last.Damage;
            newSkill.HopCount = last.HopCount;
            newSkill.MaxAttackTime = last.MaxAttackTime;
            newSkill.MinAttackTime = last.MinAttackTime;
            newSkill.Money = last.Money;
            newSkill.SlowPower = last.SlowPower;
        }
        RocketerSkills.Add(newSkill);
    }

    [TabGroup("Sonic")]
    [Button("Add New Item")]
    public void AddItem4()
    {
        TurretSkill newSkill = new TurretSkill();
        // Same copy-the-last-entry logic as AddItem1, for the Sonic list.
        if (SonicSkills.Count > 0)
        {
            TurretSkill last = SonicSkills[SonicSkills.Count - 1];
            newSkill.AttackRange = last.AttackRange;
            newSkill.Damage = last.Damage;
            newSkill.HopCount = last.HopCount;
            newSkill.MaxAttackTime = last.MaxAttackTime;
            newSkill.MinAttackTime = last.MinAttackTime;
            newSkill.Money = last.Money;
            newSkill.SlowPower = last.SlowPower;
        }
        SonicSkills.Add(newSkill);
    }

    public TurretSkill getSkill(Turret.ETurret _currentTurret)
    {
        // Reads the player's saved level for the given type from a fresh GamePref.
        GamePref _gp = new GamePref();
        int _SkillLevel = -1;
        if (_currentTurret == Turret.ETurret.Bulleter)
        {
            _SkillLevel = _gp.BulleterSkillLevel;
        }
        else if (_currentTurret == Turret.ETurret.Vulleter)
        {
            _SkillLevel = _gp.VulleterSkillLevel;
        }
        else if (_currentTurret == Turret.ETurret.Rocketer)
        {
            _SkillLevel = _gp.RocketerSkillLevel;
        }
        else if (_currentTurret == Turret.ETurret.Sonic)
        {
            _SkillLevel = _gp.SonicSkillLevel;
        }

        // -1 also remains when the type matches none of the four branches, and then no skill is
        // returned.
        if (_SkillLevel == -1)
            return null;
        return getSkill(_currentTurret, _SkillLevel);
    }
    public TurretSkill getSkill(Turret.ETurret turretType, int Level)
    {
        // An unmatched type leaves this empty list, so any Level above 0 returns null.
        List<TurretSkill> _skillList = new List<TurretSkill>();
        if (turretType == Turret.ETurret.Bulleter)
        {
            _skillList = BulleterSkills;
        }
        if (turretType == Turret.ETurret.Vulleter)
        {
            _skillList = VulleterSkills;
        }
        if (turretType == Turret.ETurret.Rocketer)
        {
            _skillList = RocketerSkills;
        }
        if (turretType == Turret.ETurret.Sonic)
        {
            _skillList = SonicSkills;
        }

        // Levels beyond the configured list give null. Level 0 or below skips the loop and returns
        // a fresh TurretSkill with only Level set.
        if (Level > _skillList.Count)
            return null;
        TurretSkill _retSkill = new TurretSkill();
        // Stats are cumulative, so the first Level entries are summed. Money is not summed but
        // taken from the last entry reached. Example: damages 10, 5, 3 with Level 2 give Damage 15
        // and the Money of the second entry.
        for (int i = 0; i < Level; i++)
        {
            TurretSkill _selectedItem = _skillList[i];
            _retSkill.AttackRange += _selectedItem.AttackRange;
            _retSkill.Damage += _selectedItem.Damage;
            _retSkill.HopCount += _selectedItem.HopCount;
            _retSkill.MaxAttackTime += _selectedItem.MaxAttackTime;
            _retSkill.MinAttackTime += _selectedItem.MinAttackTime;
            _retSkill.SlowPower += _selectedItem.SlowPower;
            _retSkill.Money = _selectedItem.Money;
        }
        _retSkill.Level = Level;
        return _retSkill;

    }
    public TurretSkill getMaxSkill(Turret.ETurret turretType)
    {
        // An unmatched type leaves this empty list.
        List<TurretSkill> _skillList = new List<TurretSkill>();
        if (turretType == Turret.ETurret.Bulleter)
        {
            _skillList = BulleterSkills;
        }
        if (turretType == Turret.ETurret.Vulleter)
        {
            _skillList = VulleterSkills;
        }
        if (turretType == Turret.ETurret.Rocketer)
        {
            _skillList = RocketerSkills;
        }
        if (turretType == Turret.ETurret.Sonic)
        {
            _skillList = SonicSkills;
        }

        // This sums every entry, like getSkill with Level equal to the list length. Level comes
        // from the last entry, which the getter has just set to the list count. An empty list
        // yields an untouched new TurretSkill.
        TurretSkill _retSkill = new TurretSkill();
        for (int i = 0; i < _skillList.Count; i++)
        {
            TurretSkill _selectedItem = _skillList[i];
            _retSkill.Level = _selectedItem.Level;
            _retSkill.AttackRange += _selectedItem.AttackRange;
            _retSkill.Damage += _selectedItem.Damage;
            _retSkill.HopCount += _selectedItem.HopCount;
            _retSkill.MaxAttackTime += _selectedItem.MaxAttackTime;
            _retSkill.MinAttackTime += _selectedItem.MinAttackTime;
            _retSkill.SlowPower += _selectedItem.SlowPower;
            _retSkill.Money = _selectedItem.Money;
        }

        return _retSkill;

    }

    private TurretSkill getTurretInfo(Turret.ETurret ttype, int level)
    {
        string tname = string.Empty;
        switch (ttype)
        {
            case Turret.ETurret.Bulleter:
                tname = "Bulleter";
                break;
            case Turret.ETurret.Vulleter:
                tname = "Vulleter";
                break;
            case Turret.ETurret.Rocketer:
                tname = "Rocketer";
                break;
            case Turret.ETurret.Sonic:
                tname = "Sonic";
                break;
            default:
                break;
        }
        // Unknown types leave the name empty, so the method logs and returns null.
        if (tname == string.Empty)
        {
            Debug.Log("TName null");
            return null;
        }
        // The prefab path is Turrets/<name>_<level>; for example, Bulleter with 2 gives
        // Turrets/Bulleter_2. The prefab is loaded on every call, and each inspector property
        // below calls this on every read.
        GameObject _go = Resources.Load("Turrets/" + tname + "_" + level) as GameObject;
        Turret _turret = _go.GetComponent<Turret>();
        TurretSkill _skill = new TurretSkill();
        // Bullet settings map onto skill fields: AttackSpeedMax and AttackSpeedMin become
        // MaxAttackTime and MinAttackTime, and SlowSpeed becomes SlowPower. Money and Level are
        // not filled.
        _skill.AttackRange = _turret.BulletSettings.AttackRange;
        _skill.Damage = _turret.BulletSettings.Damage;
        _skill.HopCount = _turret.BulletSettings.HopCount;
        _skill.MaxAttackTime = _turret.BulletSettings.AttackSpeedMax;
        _skill.MinAttackTime = _turret.BulletSettings.AttackSpeedMin;
        _skill.SlowPower = _turret.BulletSettings.SlowSpeed;
        return _skill;
    }
    /// <summary>
    /// Read-only views of each level's prefab values, shown in the matching tab beside the editable
    /// increments; Sonic has only level 1.
    /// </summary>
    [TabGroup("Bulleter")]
    [LabelText("Level 1")]
    public TurretSkill Bulleter_1 { get { return getTurretInfo(Turret.ETurret.Bulleter, 1); } }
    [TabGroup("Bulleter")]
    [LabelText("Level 2")]
    public TurretSkill Bulleter_2 { get { return getTurretInfo(Turret.ETurret.Bulleter, 2); } }
    [TabGroup("Bulleter")]
    [LabelText("Level 3")]
    public TurretSkill Bulleter_3 { get { return getTurretInfo(Turret.ETurret.Bulleter, 3); } }
    [TabGroup("Bulleter")]
    [LabelText("Level 4")]
    public TurretSkill Bulleter_4 { get { return getTurretInfo(Turret.ETurret.Bulleter, 4); } }

    [TabGroup("Rocketer")]
    [LabelText("Level 1")]
    public TurretSkill Rocketer_1 { get { return getTurretInfo(Turret.ETurret.Rocketer, 1); } }
    [TabGroup("Rocketer")]
    [LabelText("Level 2")]
    public TurretSkill Rocketer_2 { get { return getTurretInfo(Turret.ETurret.Rocketer, 2); } }
    [TabGroup("Rocketer")]
    [LabelText("Level 3")]
    public TurretSkill Rocketer_3 { get { return getTurretInfo(Turret.ETurret.Rocketer, 3); } }
    [TabGroup("Rocketer")]
    [LabelText("Level 4")]
    public TurretSkill Rocketer_4 { get { return getTurretInfo(Turret.ETurret.Rocketer, 4); } }

    [TabGroup("Vulleter")]
    [LabelText("Level 1")]
    public TurretSkill Vulleter_1 { get { return getTurretInfo(Turret.ETurret.Vulleter, 1); } }
    [TabGroup("Vulleter")]
    [LabelText("Level 2")]
    public TurretSkill Vulleter_2 { get { return getTurretInfo(Turret.ETurret.Vulleter, 2); } }
    [TabGroup("Vulleter")]
    [LabelText("Level 3")]
    public TurretSkill Vulleter_3 { get { return getTurretInfo(Turret.ETurret.Vulleter, 3); } }
    [TabGroup("Vulleter")]
    [LabelText("Level 4")]
    public TurretSkill Vulleter_4 { get { return getTurretInfo(Turret.ETurret.Vulleter, 4); } }

    [TabGroup("Sonic")]
    [LabelText("Level 1")]
    public TurretSkill Sonic_1 { get { return getTurretInfo(Turret.ETurret.Sonic, 1); } }
}
