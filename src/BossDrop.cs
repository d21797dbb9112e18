/*
 * Holds one drop row for a boss, read by position from a JSON-decoded list. Cells 0 to 4 give the
 * id, boss id, item id, count and probability, and the text "null" becomes -1. Input that is not a
 * list leaves every property at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossDrop
{
    public BossDrop(object go)
    {
        List<object> ss = go as List<object>;
        if (ss != null)
        {
            this.Id = DataHelper.GetSafeInt(ss[0]);
            this.BossId = DataHelper.GetSafeInt(ss[1]);
            this.DropItemId = DataHelper.GetSafeInt(ss[2]);
            this.DropItemNums = DataHelper.GetSafeInt(ss[3]);
            this.Probability = DataHelper.GetSafeInt(ss[4]);
        }
    }


    /// <summary>
    /// Id是主键
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// xx号BossId,xx号BOSS会掉落某个道具
    /// </summary>
    public int BossId { get; set; }

    /// <summary>
    /// 掉落道具的id
    /// </summary>
    public int DropItemId { get; set; }

    /// <summary>
    /// 掉落道具的数量
    /// </summary>
    public int DropItemNums { get; set; }

    /// <summary>
    /// 掉落道具的几率，
    /// </summary>
    public int Probability { get; set; }
}
