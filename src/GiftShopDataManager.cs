/*
 * Loads gift shop bundles from a JSON text resource and grants a bundle's contents to the
 * inventory. The file also defines the task and treasure row types, and DataHelper, which parses
 * table cells for those rows and for BossDrop. The Instance getter creates the manager and parses
 * the resource once, skipping the first two rows. Cells are read by position, and the literal text
 * "null" becomes -1.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System;

public class GiftShopData
{
    public GiftShopData(object go)
    {
        List<object> ss = go as List<object>;
        if (ss != null)
        {
            this.GiftId = DataHelper.GetSafeInt(ss[0]);
            this.GiftName = ss[1].ToString();
            this.GiftIconName = ss[2].ToString();
            this.GiftList = new Dictionary<int, int>();
            // GiftList maps item id to count. Pairs 3/4 and 5/6 are always stored, 7/8 only when
            // cell 7 is not -1, and a repeated item id keeps the later count. Example: cells
            // 101,500,102,10,null,null give {101:500, 102:10}.
            this.GiftList[DataHelper.GetSafeInt(ss[3])] = DataHelper.GetSafeInt(ss[4]);
            this.GiftList[DataHelper.GetSafeInt(ss[5])] = DataHelper.GetSafeInt(ss[6]);
            if(DataHelper.GetSafeInt(ss[7])!=-1){
                this.GiftList[DataHelper.GetSafeInt(ss[7])] = DataHelper.GetSafeInt(ss[8]);
            }
            this.MaxPurchaseCount = DataHelper.GetSafeInt(ss[9]);
            this.Price = DataHelper.GetSafeFloat(ss[10]);
        }
    }
    /// <summary>
    /// 礼物ID
    /// </summary>
    public int GiftId { get; set; }

    /// <summary>
    /// 礼物name
    /// </summary>
    public string GiftName { get; set; }

    /// <summary>
    /// 礼物icon
    /// </summary>
    public string GiftIconName { get; set; }


    /// <summary>
    /// 赠送的道具和数量
    /// </summary>
    public Dictionary<int, int> GiftList { get; set; }


    /// <summary>
    /// 每天限购次数
    /// </summary>
    public int MaxPurchaseCount { get; set; }


    /// <summary>
    /// 价格
    /// </summary>
    public float Price { get; set; }
}

/// <summary>
/// Task row read by position from cells 0 to 5; input that is not a list leaves all properties at
/// their defaults.
/// </summary>
public class TaskClass
{
    public TaskClass(object go)
    {
        List<object> ss = go as List<object>;
        if (ss != null)
        {
            this.ID = DataHelper.GetSafeInt(ss[0]);
            this.Day = DataHelper.GetSafeInt(ss[1]);
            this.ItemId = DataHelper.GetSafeInt(ss[2]);
            this.Nums = DataHelper.GetSafeInt(ss[3]);
            this.Des = ss[4].ToString();
            this.Loops = DataHelper.GetSafeInt(ss[5]);
        }
    }
    public int ID { get; set; }
    public int Day { get; set; }
    public int ItemId { get; set; }
    public int Nums { get; set; }
    public string Des { get; set; }
    public int Loops { get; set; }
}


/// <summary>
/// Treasure row holding the item id, count and Percent from cells 0 to 2; TreasureDataManager
/// treats Percent as a cumulative threshold.
/// </summary>
public class TreasureData
{
    public TreasureData(object  go)
    {
        List<object> ss = go as List<object>;
        if (go != null)
        {
            this.ItemId = DataHelper.GetSafeInt(ss[0]);
            this.Nums = DataHelper.GetSafeInt(ss[1]);
            this.Percent = DataHelper.GetSafeInt(ss[2]);
        }
    }

    public int ItemId { get; set; }
    public int Nums { get; set; }
    public int Percent { get; set; }
}

public class DataHelper
{
    public static int GetSafeInt(object obj){
        int i=-1;
        // Only the exact text "null" maps to -1; any other text must parse as an integer, or
        // int.Parse throws.
        if (obj.ToString()!="null") {
            i = int.Parse(obj.ToString());
        }
        return i;
    }
    
    public static float GetSafeFloat(object obj)
    {
        float i = -1;
        if (obj.ToString() != "null")
        {
            // Convert.ToSingle on a string uses the current culture's number format.
            i = System.Convert.ToSingle(obj.ToString());
        }
        return i;
    }
}

public class GiftShopDataManager
{
    #region 基本数据
    static GiftShopDataManager instance = null;// 单例

    private bool DataInit = false;

    public List<GiftShopData> GiftShopList = new List<GiftShopData>();
    #endregion

    //实例化
    public static GiftShopDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GiftShopDataManager();
                instance.Init();
            }
            return instance;
        }
    }


    //初始化
    public void Init()
    {
        if (!DataInit)
        {
            DataInit = true;
            // 初始化数据的方法
            TextAsset txtAsset = (TextAsset)Resources.Load("txt/giftshop");
            
            // 读出来的数据是一个巨大的List集合
            List<object> go = MiniJSON.Json.Deserialize(txtAsset.text) as
                List<object>;
            
            // 如果List集合不为null，对他们进行分集赋值处理
            if (go != null)
            {
                for (int i = 2, GoLenth = go.Count; i < GoLenth; i++)
                {
                    GiftShopData Data = new GiftShopData(go[i]);
                    GiftShopList.Add(Data);
                }
            }
        }
    }


    /// <summary>
    /// 发送道具
    /// </summary>
    /// <param name="gift"></param>
    public void SendItemToPlayer(GiftShopData gift)
    {
        foreach (KeyValuePair<int, int> item in gift.GiftList)
        {
            // Each key is cast straight to GrenadeType, so gift item ids must be values of that
            // enum. Grants are recorded as Gift transactions with no virtual currency.
            InventoryManager.instance.AddItemCount((GrenadeManager.GrenadeType)item.Key, item.Value,
                InventoryManager.TransactionType.Gift, 0);
            
        }
       
    }





}
