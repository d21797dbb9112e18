/*
 * Picks a random treasure reward. The Instance getter loads rows from the third row on of a JSON
 * text resource into TreasureData, whose Percent values serve as ascending cumulative thresholds.
 * GetRandomItem rolls 1 to 100 and binary-searches for the first entry whose Percent is at least
 * the roll, so each entry's chance is its Percent minus the one before it.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


public class TreasureDataManager {


    public static TreasureDataManager instance;

    private bool DataInit = false;

    private List<TreasureData> TreasureDataList = new List<TreasureData>();



    // 单例
    public static TreasureDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TreasureDataManager();
                instance.Init();
            }
            return instance;
        }
    }


    /// <summary>
    /// 初始化函数
    /// </summary>
    public void Init()
    {
        if (!DataInit)
        {
            DataInit = true;
            // 初始化数据的方法
            TextAsset txtAsset = (TextAsset)Resources.Load("txt/treasure");
            // 读出来的数据是一个巨大的List集合
            List<object> go = MiniJSON.Json.Deserialize(txtAsset.text) as
                List<object>;
            // 如果List集合不为null，对他们进行分机赋值处理
            if (go != null)
            {
                for (int i = 2, GoLenth = go.Count; i < GoLenth; i++)
                {
                    TreasureData Data = new TreasureData(go[i]);
                    TreasureDataList.Add(Data);
                }
            }

        }
    }


    /// <summary>
    /// 获取随机道具
    /// </summary>
    /// <returns></returns>
    public TreasureData GetRandomItem()
    {
        // Integer Range excludes the upper bound, so rolls run from 1 to 100.
        int range= UnityEngine.Random.Range(1, 101);//取1～100之间的数
        range = SeachRange(TreasureDataList.Count,range);

        return TreasureDataList[range];
    }

    // 前提是我们的数据要有序，从小到大
    private int SeachRange(int len, int goal)
    {
        // Example with Percents 20, 50, 100: a roll of 35 returns 1, a roll of 20 returns 0, and a
        // roll of 80 returns 2. An empty list, or a roll above every Percent, returns -1, so the
        // last Percent should be at least 100.
        int left = 0, right = len - 1;
        while (left <= right)
        {
            int mid = (left + right) / 2;

            if (TreasureDataList[mid].Percent == goal)
            {
                return mid ;
            }
            else if (TreasureDataList[mid].Percent > goal)
            {
                //第一个判断是为了避免进入死循环
                if (mid != 0 && TreasureDataList[mid-1].Percent < goal)
                {
                    return mid;
                }
                else if(mid==0)
                {
                    return 0;
                }
                else
                {
                    right = mid - 1;
                }
            }
            else
            {
                left = mid + 1;
                // Checks the next entry right away and returns it as soon as its Percent reaches
                // goal.
                if (left < len && TreasureDataList[left].Percent >= goal)
                {
                    return left;

                }
            }
        }
        return -1;
    }

}
