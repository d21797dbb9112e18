/// <summary>
/// Enemy kinds counted by DestroyedEnemyMission. The boss kinds keep BossType's values, since
/// BossBear.BossTypeToEnemyType casts one into the other.
/// </summary>
public enum EnemyKindType
{
	EnemyKindType_Rhino = 1,
	EnemyKindType_BossDragon = (int)BossType.BossBear_Dragon,
	EnemyKindType_BossGhost = (int)BossType.BossBear_Ghost,
	EnemyKindType_BossMummy = (int)BossType.BossBear_Mummy,
	EnemyKindType_BossOrc = (int)BossType.BossBear_Orc,
	EnemyKindType_BossSkeleton = (int)BossType.BossBear_Skeleton,
	EnemyKindType_BossWerewolf = (int)BossType.BossBear_Werewolf,
	EnemyKindType_BossZombie = (int)BossType.BossBear_Zombie,
}
