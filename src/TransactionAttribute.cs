/*
 * Builds a table from each transaction type to its description by reading TransactionAttribute
 * markers on the enum's fields. InitData must run before GetTransactionAtt, which returns null for
 * a type without a marker. DataEyeIns uses the description as the reason text in its analytics
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 这也是一个KEY
/// </summary>
public class TransactionAttribute : Attribute
{
    public TransactionTemp TransactionIns = new TransactionTemp();

    public TransactionAttribute(string _des,InventoryManager.TransactionType _type)
    {
        TransactionIns.DesriptionStr = _des;
        TransactionIns.myTransType = _type;
    }
}

// 此类作为值存在
public class TransactionTemp {
    public string DesriptionStr;
    public InventoryManager.TransactionType myTransType;
}


public class TransactionAttHelper {
    public static Dictionary<InventoryManager.TransactionType,TransactionTemp> transactionDic =new Dictionary<InventoryManager.TransactionType,TransactionTemp>();

    /// <summary>
    /// init函数。这是调用pack中在游戏刚开始时的调用。
    /// </summary>
    public static void InitData() {
        TransactionTypeInit(typeof(InventoryManager.TransactionType));
    }

    // 反射动态获取key
    protected static int TransactionTypeInit(Type types)
    {
        int sum = 0;

        // For an enum type this includes each member, so every marked member is visited once.
        FieldInfo[] fieldfiles = types.GetFields();

        foreach (FieldInfo field in fieldfiles)
        {
            TransactionAttribute[] temp = field.GetCustomAttributes(typeof(TransactionAttribute),
                                                 true) as TransactionAttribute[];



            if (temp.Length > 0)
            {
                sum++;
                // Keyed by the type named in the attribute; a repeated type, or a second InitData
                // call, makes Add throw.
                transactionDic.Add(temp[0].TransactionIns.myTransType,
                    temp[0].TransactionIns);
            }
        }

        return sum;
    }

    // 获取TransactionTemp
    public static TransactionTemp GetTransactionAtt(InventoryManager.TransactionType type)
    {
        if (transactionDic.ContainsKey(type))
        {
            return transactionDic[type];
        }
        else
        {
            return null;
        }
    }

}
