/*
 * Builds a table from each consumable type to its display name, id, data type label and type by
 * reading ComsumableAttribute markers on the enum's fields. InitData must run before any lookup.
 * GetComsumabeAtt returns null for a type without a marker, or for any type while the table is
 * still empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

// 获取道具的属性的特性类
public class ComsumableAttribute : Attribute
{
    /// <summary>
    /// Created with the attribute, so each marked field carries its own ComsumableTemp.
    /// </summary>
    public ComsumableTemp ComsumableIns = new ComsumableTemp();

    // 构造函数
    public ComsumableAttribute(string _proname, int _proid, string DataType, InventoryManager.ComsumableType _type)
    {
        ComsumableIns.ProName = _proname;
        ComsumableIns.ProId = _proid;
        ComsumableIns.DataType = DataType;
        ComsumableIns.comType = _type;

    }
}


// 这个是道具类型，是一个类
public class ComsumableTemp
{
    public string ProName;
    public int ProId;
    public string DataType;
    public InventoryManager.ComsumableType comType;
}

/// <summary>
/// 通过此类快速获取所要获取道具的信息
/// </summary>
public class ComsumableAttHelper
{
    // 将此属性当作DIC
    public static Dictionary<InventoryManager.ComsumableType,ComsumableTemp> ComsumableDic =new Dictionary<InventoryManager.ComsumableType,ComsumableTemp>();

    /// <summary>
    /// 这是一个初始化函数，相当于调用了Init函数
    /// </summary>
    public static void InitData() {
        ComsumableTypeInit(typeof(InventoryManager.ComsumableType));
    }

	/// <summary>
	/// Init函数，他通过反射去获取所有道具的信息
	/// </summary>
	/// <param name="types"></param>
	/// <returns></returns>
    protected static int ComsumableTypeInit(Type types)
    {
        int sum = 0;

        // For an enum type this includes its members, so each marked member is checked once.
        FieldInfo[] fieldfiles = types.GetFields();

        foreach (FieldInfo field in fieldfiles)
        {
            // 获取特性数组
            ComsumableAttribute[] temp = field.GetCustomAttributes(typeof(ComsumableAttribute),
                                                 true) as ComsumableAttribute[];



            // 如果数组不为0，加入键值对
            if (temp.Length > 0)
            {
                sum++;
                // The key is the type given in the attribute, not the field it sits on. Two
                // markers naming the same type, or a second InitData call, make Add throw.
                ComsumableDic.Add(temp[0].ComsumableIns.comType, 
                    temp[0].ComsumableIns);
            }
        }

        return sum;
    }

    // 是一个获取方法
    public static ComsumableTemp GetComsumabeAtt(InventoryManager.ComsumableType type)
    {
        if (ComsumableDic.ContainsKey(type))
        {
            return ComsumableDic[type];
        }
        else
        {
            return null;
        }
    }

}
