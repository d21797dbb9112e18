/// <summary>
/// The seven boss bears, numbered as BossDataManager's boss keys (101-107) and the "bossskill_N"
/// sprites. EnemyKindType carries the same values.
/// </summary>
public enum BossType
{
	BossBear_Dragon = 101,
	BossBear_Ghost = 102,
	BossBear_Mummy = 103,
	BossBear_Orc = 104,
	BossBear_Skeleton = 105,
	BossBear_Werewolf = 106,
	BossBear_Zombie = 107,
}
