/*
 * Loads boss drop tables from a JSON text resource and holds a fixed skill description and name
 * for each boss id, all looked up by the current battle's boss type. After a boss fight,
 * GetBossDropItem rolls each drop row once. SendBossDropItemToInventory then adds the rolled items
 * to the inventory, doubled for a super boss, and clears the super-boss flag. The Instance getter
 * builds the object and its data on first access, so every lookup goes through it.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class BossDataManager
{

    #region 基本信息
    /// <summary>
    /// Created lazily by Instance; nothing here resets it.
    /// </summary>
    static BossDataManager instance = null;// 单例

    /// <summary>
    /// Guards Init so the resource is parsed and the descriptions are added only once; a second Add
    /// with the same key would throw.
    /// </summary>
    private bool DataInit = false;

    /// <summary>
    /// Maps a boss id to every drop row for that boss, in file order.
    /// </summary>
    public Dictionary<int, List<BossDrop>> BossDropItemDIc;// BOSS掉落，我改成了list集合
    public Dictionary<int, string[]> BossDesStr;
    #endregion BossManager的基本信息


    public BossDataManager()
    {
        BossDropItemDIc = new Dictionary<int, List<BossDrop>>();
        BossDesStr = new Dictionary<int, string[]>();
    }

    public static BossDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BossDataManager();
                instance.Init();
            }
            return instance;
        }
    }

    /// <summary>
    /// 当前战斗的BOSS ID
    /// </summary>
    public int CurrChoseBossId
    {
        // Read on each access, so it follows whatever battle SceneManager currently holds.
        get { return (int)Singleton<SceneManager>.GetInstance.CurrentBattleInfo.bossType; }
    }

    private void Init()
    {
        if (!DataInit)
        {
            DataInit = true;

            // 初始化数据的方法
            TextAsset txtAsset = (TextAsset)Resources.Load("txt/bossdrop");
            List<object> go = MiniJSON.Json.Deserialize(txtAsset.text) as List<object>;
            
            if (go != null)
            {
                // Starts at index 1, so the first row of the file is never turned into a BossDrop.
                for (int i = 1, GoLenth = go.Count; i < GoLenth; i++)
                {
                    BossDrop Data = new BossDrop(go[i]);
                    // instance is this object here, because Init runs only from the Instance
                    // getter after the assignment.
                    if (instance.BossDropItemDIc.ContainsKey(Data.BossId))
                    {
                        instance.BossDropItemDIc[Data.BossId].Add(Data);
                    }
                    else
                    {
                        instance.BossDropItemDIc[Data.BossId] = new List<BossDrop>();
                        instance.BossDropItemDIc[Data.BossId].Add(Data);
                    }
                }
            }


            // 描述信息
            BossDesStr.Add(101, new string[2] { "持续回血，燃烧效果可以阻止其恢复生命", "对眼红怪" });
            BossDesStr.Add(102, new string[2] { "在飞弹击中你之前使用手指快速划掉", "铁球幽灵" });
            BossDesStr.Add(103, new string[2] { "没玩没了的召唤小怪，狗海战术", "独眼僵尸" });
            BossDesStr.Add(104, new string[2] { "不只是普通的冲锋，会撞晕哦，天黑黑", "呆萌兽人" });
            BossDesStr.Add(105, new string[2] { "按照提示点选正确的数字，否则等死吧", "聪聪骷髅" });
            BossDesStr.Add(106, new string[2] { "灵巧的快速移动，范围伤害道具为首选", "白毛蓝狮" });
            BossDesStr.Add(107, new string[2] { "按照箭头提示的方向滑动手指", "毒毒僵尸" });
        }
    }

    /// <summary>
    /// BOSS结束后，在END界面调用此方法，计算掉了哪些道具，返回一个集合。
    /// </summary>
    /// <returns></returns>
    public List<BossDrop> GetBossDropItem()
    {
        List<BossDrop> RandomBossList = new List<BossDrop>();
        // A boss with no rows yields an empty list, not null.
        if (instance.BossDropItemDIc.ContainsKey(CurrChoseBossId))
        {
            List<BossDrop> tempList = instance.BossDropItemDIc[CurrChoseBossId];
            // Each row is rolled on its own, so any number of drops, from none to all, can come
            // back.
            for (int i = 0, Lenth = tempList.Count; i < Lenth; i++)
            {
                if (ReturnDropItem(tempList[i]))
                {
                    RandomBossList.Add(tempList[i]);
                }
            }
        }
        return RandomBossList;
    }

    /// <summary>
    /// 获取未经随机的BOSS数据
    /// </summary>
    /// <returns></returns>
    public List<BossDrop> GetAllBossDropItem()
    {
        if (instance.BossDropItemDIc.ContainsKey(CurrChoseBossId))
        {
            // Returns the stored list itself, so a caller that modifies it changes the table.
            return instance.BossDropItemDIc[CurrChoseBossId];
        }
        return null;
    }


    /// <summary>
    /// 返回是否随机到某个道具
    /// </summary>
    /// <param name="_bossDrop"></param>
    /// <returns></returns>
    private bool ReturnDropItem(BossDrop _bossDrop)
    {
        // Integer Random.Range returns 0 to 99, so Probability acts as a percent: 30 succeeds on
        // rolls 0 to 29, which is 30 of 100. A value of 0 never drops, and 100 or more always
        // drops.
        if (_bossDrop.Probability > Random.Range(0, 100))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 将击杀BOSS奖励的道具放入背包
    /// </summary>
    public void SendBossDropItemToInventory(List<BossDrop> bossDropItem)
    {
        // Returns before the flag reset below, so a non-positive boss id leaves the super-boss
        // flag as it was.
        if (CurrChoseBossId <= 0)
        {
            return;
        }

        if (bossDropItem.Count > 0)
        {
            //超级Boss双倍
            int SuperBossSpeBonus = 1;
            // Example: a row with DropItemNums 3 gives 6 items when the flag is 1.
            if (KeychainPrefs.GetInt("SupperBossLevelBattle", 0) == 1)
            {
                SuperBossSpeBonus = 2;
            }
            InventoryManager.TransactionType myTransType =
                InventoryManager.TransactionType.EarnedBossLevel;
            for (int i = 0, Count = bossDropItem.Count; i < Count; i++)
            {
                // DropItemId is cast straight to GrenadeType, so drop ids must be values of that
                // enum.
                InventoryManager.instance.AddItemCount(
                    (GrenadeManager.GrenadeType)bossDropItem[i].DropItemId,
                    bossDropItem[i].DropItemNums * SuperBossSpeBonus,
                    myTransType,
                    0);
            }
        }

        // 超级BOSS置为0
        KeychainPrefs.SetInt("SupperBossLevelBattle", 0);
    }

    #region GetBossSkillDes
    // 以枚举做Key的方法
    public string GetBossSkillDesByKey(int key)
    {
        // Index 0 of each entry is the skill description and index 1 the name; an unknown id gives
        // an empty string.
        if (BossDesStr.ContainsKey(key))
        {
            return BossDesStr[key][0];
        }
        return string.Empty;
    }

    /// <summary>
    /// BOSS技能描述
    /// </summary>
    /// <returns></returns>
    public string GetBossSkillDes()
    {
        if (BossDesStr.ContainsKey(CurrChoseBossId))
        {
            return BossDesStr[CurrChoseBossId][0];
        }
        return string.Empty;
    }

    /// <summary>
    /// BOSS名称
    /// </summary>
    /// <returns></returns>
    public string GetBossName()
    {
        if (BossDesStr.ContainsKey(CurrChoseBossId))
        {
            return BossDesStr[CurrChoseBossId][1];
        }
        return string.Empty;
    }

    #endregion

}
