/*
 * Holds serializable per-level turret stats grouped in Odin boxes; Level defaults to 1 and Money
 * to 100.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class TurretSkill
{
    [BoxGroup()]
    public float Damage;
    [BoxGroup()]
    public float AttackRange;
    [BoxGroup()]
    public float MinAttackTime;
    [BoxGroup()]
    public float MaxAttackTime;
    [BoxGroup()]
    public float SlowPower;
    [BoxGroup()]
    public int HopCount;
    [BoxGroup()]
    public int Level = 1;
    [BoxGroup()]
    public int Money = 100;
}
