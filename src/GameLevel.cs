/*
 * Serializable description of one level: its number, starting money and enemy spawn entries,
 * grouped for the Odin inspector, with a summary label and a button that appends an empty spawn
 * entry.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class GameLevel
{
    [BoxGroup("Level", showLabel: true, centerLabel: true, order: 1)] public int Level = 1;
    [BoxGroup("Level")] public int StartMoney = 300;

    [BoxGroup("Level")] [Space] public List<EnemySpawnData> Enemys = new List<EnemySpawnData>();

    [ShowInInspector]
    [HideLabel]
    [PropertyOrder(0)]
    public string info => $"LEVEL {Level} [ Enemy Count : {Enemys.Count} ]";

    [Button("Insert Wawe"), BoxGroup("Level", showLabel: false, order: 99999)]
    public void InsertWawe()
    {
        Enemys.Add(new EnemySpawnData());
    }
}
