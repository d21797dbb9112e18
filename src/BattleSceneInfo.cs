/*
 * Holds the scene type, gate id and level id that pick a battle scene; the constructor sets these
 * three, and bossType keeps its default.
 */
using UnityEngine;

public class BattleSceneInfo {
    public int gateId = 0;
    public int levelId = 0;
    public LevelSceneType type = LevelSceneType.LevelScene_SenLin;
    public BossType bossType = BossType.BossBear_Ghost;

    public BattleSceneInfo(LevelSceneType type, int gateId, int levelId) {
        this.type = type;
        this.gateId = gateId;
        this.levelId = levelId;
    }
}
