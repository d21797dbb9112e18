using UnityEngine;

/// <summary>
/// One level of the level table (Resources/Levels/LevelTable): its task missions, the enemy
/// settings EnemyManager and BossBear read, and the first-clear reward.
/// </summary>
public class LevelTask : MonoBehaviour
{
	/// <summary>
	/// Objects carrying the Mission components that must all be finished to win the level.
	/// </summary>
	public Component[] tasks;
	public GrenadeManager.GrenadeType DropItemType = GrenadeManager.GrenadeType.Coins;
	public int DropItemNums;
	/// <summary>
	/// Bear health; on a boss level (index 9) the boss's hit points.
	/// </summary>
	public int EnemyBlood = 20;
	/// <summary>
	/// Speed bears get on top of the truck's.
	/// </summary>
	public float EnemyMoveSpeed = 1f;
	/// <summary>
	/// Seconds between bear spawns.
	/// </summary>
	public float EnemySpawnSpeed = 1f;
	public string levelTaskDes;
	public string levelTaskDes_short;
}
