using System;

[Serializable]
public class EnemyInfo
{
	public string Name;
	public Enemy.EEnemyType EnemyType;
	// 0 means no enemy is chosen
	public int Level;
	public float MaximumShield;
}
