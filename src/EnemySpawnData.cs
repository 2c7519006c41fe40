/*
 * Describes one enemy entry in a wave and spawns it. Every path to a prefab is built the same way
 * from the enemy type and level: a level 2 Robot gives "Enemys/Robots/Robot2", loaded through
 * Resources. Preview shows that prefab in the Odin inspector. EditorGetNative fills the Special_
 * fields and the wave name from a temporary copy of the prefab. The Spawn overloads choose a
 * waypoint and funnel into the three-argument Spawn, which instantiates the prefab and applies
 * EnemyInfo, the waypoint and any overrides.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class EnemySpawnData
{
    [BoxGroup]
    public EnemyInfo EnemyInfo;

    /// <summary>
    /// The Special_ values override the prefab's BulletSettings only when they are nonzero, so 0
    /// means "keep the prefab's own value".
    /// </summary>
    [BoxGroup]
    public float Special_Damage;
    [BoxGroup]
    public float Special_AttackRange;
    [BoxGroup]
    [Range(0f, 5f)]
    public float Special_AttackSpeedMin;
    [BoxGroup]
    [Range(0f, 5f)]
    public float Special_AttackSpeedMax;


    [BoxGroup]
    [Space(10)]
    public string WaweName = "Wawe";
    [BoxGroup]
    public int SpawnCount = 5;
    [BoxGroup]
    public float SpawnTimeRange = 5;
    [BoxGroup]
    public bool UseWayPoint = true;

    [ShowInInspector]
    [InlineEditor(InlineEditorModes.LargePreview, Expanded = true, PreviewHeight = 150, DrawHeader = false, DrawGUI = false)]
    public Object Preview
    {
        get
        {
            // Level 0 is treated as "no enemy chosen", so nothing is loaded and the preview stays
            // empty.
            if (EnemyInfo == null || EnemyInfo.Level == 0) return null;


            var path = string.Empty;
            var name = string.Empty;

            switch (EnemyInfo.EnemyType)
            {
                case Enemy.EEnemyType.Tank:
                    path = "Tanks";
                    name = "Tank";
                    break;
                case Enemy.EEnemyType.Car:
                    path = "Cars";
                    name = "Car";
                    break;
                case Enemy.EEnemyType.Helicopter:
                    path = "Helicopters";
                    name = "Helicopter";
                    break;
                case Enemy.EEnemyType.Robot:
                    path = "Robots";
                    name = "Robot";
                    break;
                case Enemy.EEnemyType.RobotTank:
                    path = "Robots";
                    name = "RobotTank";
                    break;
                // An unlisted type leaves path and name empty, so level 3 gives "Enemys//3"; no
                // such resource loads and the getter returns null.
                default:
                    break;
            }

            var p = "Enemys/" + path + "/" + name + EnemyInfo.Level;

            var prefab = Resources.Load(p) as GameObject;
            if (prefab == null) return null;


            var data = prefab.GetComponent<Enemy>();
            // The shield object is switched on the loaded prefab itself, not on a copy, so the
            // preview matches whether this entry has any MaximumShield.
            if (EnemyInfo.MaximumShield == 0)
            {
                data.ShieldGO.SetActive(false);
            }
            else
            {
                data.ShieldGO.SetActive(true);
            }
            return prefab;
        }
    }


    [Button("Get Enemy Properties")]
    public void EditorGetNative()
    {
        var path = string.Empty;
        var name = string.Empty;

        switch (EnemyInfo.EnemyType)
        {
            case Enemy.EEnemyType.Tank:
                path = "Tanks";
                name = "Tank";
                break;
            case Enemy.EEnemyType.Car:
                path = "Cars";
                name = "Car";
                break;
            case Enemy.EEnemyType.Helicopter:
                path = "Helicopters";
                name = "Helicopter";
                break;
            case Enemy.EEnemyType.Robot:
                path = "Robots";
                name = "Robot";
                break;
            case Enemy.EEnemyType.RobotTank:
                path = "Robots";
                name = "RobotTank";
                break;
            default:
                break;
        }

        var p = "Enemys/" + path + "/" + name + EnemyInfo.Level;

        var prefab = Resources.Load(p) as GameObject;
        
        // The prefab is instantiated at the origin only to read its Enemy component's defaults. It
        // is destroyed again before the method returns.
        var go = MonoBehaviour.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        var data = go.GetComponent<Enemy>();

        Special_Damage = data.BulletSettings.Damage;
        Special_AttackRange = data.BulletSettings.AttackRange;
        Special_AttackSpeedMin = data.BulletSettings.AttackSpeedMin;
        Special_AttackSpeedMax = data.BulletSettings.AttackSpeedMax;

        // The wave name becomes the enum name plus the level, for example "Tank 3".
        WaweName = System.Enum.GetName(typeof(Enemy.EEnemyType), EnemyInfo.EnemyType) + " " + EnemyInfo.Level;
        Object.DestroyImmediate(go);
    }
    public GameObject Spawn(Vector3 position, WayPoint[] WayPoints)
    {
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // Length-1 can be picked. The array must not be empty.
        var w = WayPoints[Random.Range(0, WayPoints.Length)];
        return Spawn(position, w, Quaternion.identity);
    }
    public GameObject Spawn(WayPoint[] WayPoints)
    {
        var w = WayPoints[Random.Range(0, WayPoints.Length)];
        // The enemy appears at the chosen waypoint's first point and takes that point's rotation,
        // so it starts on its route.
        return Spawn(w.GetPoint(0).position, w, w.GetPoint(0).rotation);
    }
    public GameObject Spawn(Vector3 position, WayPoint WayPoint, Quaternion rotation)
    {
        var path = string.Empty;
        var name = string.Empty;

        switch (EnemyInfo.EnemyType)
        {
            case Enemy.EEnemyType.Tank:
                path = "Tanks";
                name = "Tank";
                break;
            case Enemy.EEnemyType.Car:
                path = "Cars";
                name = "Car";
                break;
            case Enemy.EEnemyType.Helicopter:
                path = "Helicopters";
                name = "Helicopter";
                break;
            case Enemy.EEnemyType.Robot:
                path = "Robots";
                name = "Robot";
                break;
            case Enemy.EEnemyType.RobotTank:
                path = "Robots";
                name = "RobotTank";
                break;
            default:
                break;
        }

        var p = "Enemys/" + path + "/" + name + EnemyInfo.Level;

        var prefab = Resources.Load(p) as GameObject;

        var go = MonoBehaviour.Instantiate(prefab,position, rotation);
        var data = go.GetComponent<Enemy>();

        // The spawned Enemy shares this EnemyInfo reference rather than a separate instance.
        data.EnemyInfo = EnemyInfo;
        // With UseWayPoint off, or no waypoint given, Way keeps whatever the prefab already had.
        if (UseWayPoint && WayPoint != null)
        {
            data.Way = WayPoint;
        }

        // Each override is applied on its own, so an entry may change just the damage and keep the
        // prefab's range and speeds.
        if (Special_Damage != 0)
        {
            data.BulletSettings.Damage = Special_Damage;
        }

        if (Special_AttackRange != 0)
        {
            data.BulletSettings.AttackRange = Special_AttackRange;
        }

        if (Special_AttackSpeedMin != 0)
        {
            data.BulletSettings.AttackSpeedMin = Special_AttackSpeedMin;
        }

        if (Special_AttackSpeedMax != 0)
        {
           data.BulletSettings.AttackSpeedMax = Special_AttackSpeedMax;
        }

        if (Special_Damage != 0)
        {
            data.BulletSettings.Damage = Special_Damage;
        }
        return go;
    }


    /// <summary>
    /// Gives the enemy's name, or the literal "Null" when no EnemyInfo is set.
    /// </summary>
    public override string ToString()
    {
        if (EnemyInfo != null)
        {
            return EnemyInfo.Name;
        }
        return "Null";
    }
}
