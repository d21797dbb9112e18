/*
 * When it wakes, picks the scene-info prefab that matches the current battle's level type and adds
 * a copy of it as a child of this object, so the scene data for the running level sits under this
 * object.
 */
using UnityEngine;

public class SceneInfoManager : MonoBehaviour {

    public GameObject endlessSceneInfo;
    public GameObject bossSceneInfo;
    public GameObject caoyuanSceneInfo;
    public GameObject chengshiSceneInfo;
    public GameObject erweiSceneInfo;
    public GameObject kuangDongSceneInfo;
    public GameObject senlinSceneInfo;
    public GameObject shamoSceneInfo;
    public GameObject shatanSceneInfo;
    public GameObject tiankongSceneInfo;
    public GameObject xuanyaSceneInfo;
    public GameObject xuediSceneInfo;
    
    // Use this for initialization
    void Awake () {
        
        // Reads the type from the SceneManager singleton, so its current battle info must already
        // be set when this Awake runs.
        GameObject sceneInfo = GetSceneInfoByType(Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type);
        // NGUITools.AddChild instantiates a copy of the prefab under this object rather than
        // moving the prefab itself.
        NGUITools.AddChild(this.gameObject, sceneInfo);
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    /// <summary>
    /// A plain mapping with one case per listed level type; each case only reassigns the local and
    /// breaks.
    /// </summary>
    GameObject GetSceneInfoByType(LevelSceneType type) {
        // Starts as the endless prefab, so any level type not listed in the switch falls back to
        // the endless scene.
        GameObject info = endlessSceneInfo;
        
        switch (type) {
        case LevelSceneType.LevelScene_Endless:
            info = endlessSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_Boss:
            info = bossSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_SenLin:
            info = senlinSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_ShaTan:
            info = shatanSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_XueDi:
            info = xuediSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_CaoYuan:
            info = caoyuanSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_ChengShi:
            info = chengshiSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_ErWei:
            info = erweiSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_KuangDong:
            info = kuangDongSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_ShaMo:
            info = shamoSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_TianKong:
            info = tiankongSceneInfo;
            break;
            
        case LevelSceneType.LevelScene_XuanYa:
            info = xuanyaSceneInfo;
            break;
        }
        return info;
    }
}
