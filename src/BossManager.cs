/*
 * Builds the boss for the current battle. Awake stores itself as the static instance, reads the
 * bossType from the current battle info and adds the matching prefab as a child at a fixed local
 * position. GetBossType returns that type afterward.
 */
using UnityEngine;

public class BossManager : MonoBehaviour {
    public GameObject bossDragon;
    public GameObject bossGhost;
    public GameObject bossMummy;
    public GameObject bossOrc;
    public GameObject bossSkeleton;
    public GameObject bossWerewolf;
    public GameObject bossZombie;
    /// <summary>
    /// Set in Awake, so it is null before that, and a later Awake replaces it.
    /// </summary>
    private static BossManager m_instance = null;
    private BossType m_bossType;
    public static BossManager GetInstance()
    {
        return m_instance;
    }
    private void Awake()
    {
        m_instance = this;
        m_bossType = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.bossType;
        // NGUITools.AddChild instantiates the chosen prefab under this object.
        GameObject boss = NGUITools.AddChild(this.gameObject, GetBossByType(m_bossType));
        boss.transform.localPosition = new Vector3(23, 100, 0);
        boss.name = "thisisTestBoss";
    }
    public BossType GetBossType()
    {
        return m_bossType;
    }
    /// <summary>
    /// 获取对应的boss信息
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private GameObject GetBossByType(BossType type)
    {
        // Starts from the Dragon prefab, so a type with no case falls back to it.
        GameObject boss = bossDragon;
        switch(type)
        {
            case BossType.BossBear_Ghost:
                boss = bossGhost;
                break;
            case BossType.BossBear_Dragon:
                boss = bossDragon;
                break;
            case BossType.BossBear_Mummy:
                boss = bossMummy;
                break;
            case BossType.BossBear_Orc:
                boss = bossOrc;
                break;
            case BossType.BossBear_Werewolf:
                boss = bossWerewolf;
                break;
            case BossType.BossBear_Skeleton:
                boss = bossSkeleton;
                break;
            case BossType.BossBear_Zombie:
                boss = bossZombie;
                break;
        }
        return boss;
    }
}
