/*
 * Plain static fields, unlike GameParameters' CloudSettings, holding side-step timing, boss skill,
 * blood recovery and TiLi limits; BossSkillHitPoints has the same value, 3, as
 * GameParameters.bossSkillHitPoints.
 */
using UnityEngine;

public class SYNONIAGameParameters
{
	public static int SideStepMinTime = 0;
	public static int SideStepMaxTime = 2;
	
	public static float BossSkillSpeed = 1f;

	public static float BossSkillRoationSpeed = 15f;
	public static float MaxDestroyNum = 8f;
	public static int BossSkillHitPoints = 3;
	public static int EnemyCarHitPoints = 1;
	public static int BossRecoverBlood = 10;
	public static float RecoverBloodInterval = 1.0f;
	
	public static float BossCreateMaxNum = 5f;
	public static int BossNumSkillTime = 4;

	public static int BossTouchSkillTime = 2;
	public static int MaxTiLi = 20;
	public static int RecoverTiLiTime = 10;
}
