/*
 * Sends game economy, payment and level events to the DC analytics classes. LogFuncForSDK first
 * fetches the descriptive records for the item type and the transaction type from the
 * reflection-built tables, so both helpers' InitData must run beforehand. It then picks a call:
 * coins and bucks become currency gains or losses, spent or skin transactions on other items
 * become purchases, and everything else becomes an item consume or get. Awake sets the static
 * Instance and keeps the object across scene loads.
 */
using UnityEngine;

public class DataEyeIns : MonoBehaviour {


    /// <summary>
    /// Set in Awake, so the last object to wake holds it.
    /// </summary>
    public static DataEyeIns Instance;

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(this);

        Instance = this;

        //这个appid只用于测试
        DCAgent.getInstance().initWithAppIdAndChannelId("YOUR_DATAEYE_APP_ID", "ceshi01");
    }

    /// <summary>
    /// 游戏商店购买道具
    /// </summary>
    /// <param name="inventoryItemType"></param>
    public void LogFuncForSDK(InventoryManager.ComsumableType inventoryItemType,
        InventoryManager.TransactionType Trtype, int count, int TotalCount, int vituralCurrency,string AnotherStr="")
    {
        // None transactions are dropped without logging anything.
        if (Trtype != InventoryManager.TransactionType.None)
        {
            string proNameForLog = inventoryItemType.ToString();// 物品类型名称

            // 获取所在获取物品类型的名称
            TransactionTemp transactionIns = TransactionAttHelper.GetTransactionAtt(Trtype);
            // 获取所获取的物品类型的信息
            ComsumableTemp comsumeIns = ComsumableAttHelper.GetComsumabeAtt(inventoryItemType);

            // If either lookup fails, an error is logged and the event is skipped.
            if (comsumeIns == null)
            {
                Debug.LogError("can't find ComsumableType ref");
                return;
            }
            if (transactionIns == null)
            {
                Debug.LogError("can't find TransactionType ref");
                return;
            }

            if (inventoryItemType == InventoryManager.ComsumableType.Coins
                || inventoryItemType == InventoryManager.ComsumableType.Bucks)
            {
                // A negative count means currency was removed; amounts are sent as absolute
                // values, so -50 logs 50.
                if (count < 0)
                {
                    // The reason falls back to the transaction description and is used for the
                    // loss record and for the UpGrade purchase name.
                    if (string.IsNullOrEmpty(AnotherStr)) { AnotherStr = transactionIns.DesriptionStr; }
                    // Only these four transaction types add a purchase record; any other loss logs
                    // just the currency loss.
                    if (Trtype == InventoryManager.TransactionType.UpGrade)
                    {
                        DCItem.buy(AnotherStr, comsumeIns.DataType, 1, Mathf.Abs(count), comsumeIns.DataType, transactionIns.DesriptionStr);

                    }
                    else if (Trtype == InventoryManager.TransactionType.BossDoubleDrop)
                    {
                        DCItem.buy(transactionIns.DesriptionStr, comsumeIns.DataType, 1, Mathf.Abs(count), comsumeIns.DataType, transactionIns.DesriptionStr);
                    }
                    else if (Trtype == InventoryManager.TransactionType.SkipLevel)
                    {
                        DCItem.buy(transactionIns.DesriptionStr, comsumeIns.DataType, 1, Mathf.Abs(count), comsumeIns.DataType, transactionIns.DesriptionStr);
                    }
                    else if (Trtype == InventoryManager.TransactionType.Treasure)
                    {
                        DCItem.buy(transactionIns.DesriptionStr, comsumeIns.DataType, 1, Mathf.Abs(count), comsumeIns.DataType, transactionIns.DesriptionStr);
                    }

                    DCCoin.lost(AnotherStr, comsumeIns.ProName, Mathf.Abs(count), TotalCount);
                }
                else
                {
                    // A count of zero or more is logged as a gain.
                    DCCoin.gain(transactionIns.DesriptionStr, comsumeIns.ProName, Mathf.Abs(count), TotalCount);

                    // Coins gained through Spent also log a coin pack purchase priced at
                    // vituralCurrency.
                    if (inventoryItemType == InventoryManager.ComsumableType.Coins && Trtype == InventoryManager.TransactionType.Spent)
                    {
                        DCItem.buy("购买" + comsumeIns.ProName + "+" + Mathf.Abs(count), "钻石", 1, vituralCurrency, "钻石", transactionIns.DesriptionStr);
                    }
                }

            }
            else if (Trtype == InventoryManager.TransactionType.Spent)
            {
                // Tili puts the amount into the item name with a quantity of 1, while other items
                // send the amount as the quantity.
                if (inventoryItemType == InventoryManager.ComsumableType.Tili)
                {
                    DCItem.buy("购买" + comsumeIns.ProName + "+" + Mathf.Abs(count), comsumeIns.DataType, 1, vituralCurrency, "钻石", transactionIns.DesriptionStr);

                }
                else
                {
                    DCItem.buy("购买" + comsumeIns.ProName, comsumeIns.DataType, Mathf.Abs(count), vituralCurrency, comsumeIns.DataType, transactionIns.DesriptionStr);
                }
            }
            else if (Trtype == InventoryManager.TransactionType.Skins)
            {
                // 用劳基装买东西
                DCItem.buy("购买" + comsumeIns.ProName, comsumeIns.DataType, Mathf.Abs(count), vituralCurrency, comsumeIns.DataType, transactionIns.DesriptionStr);
            }
            else
            {
                // A negative count is logged as consumption; zero or more is logged as items
                // received.
                if (count < 0)
                {
                    DCItem.consume("消耗" + comsumeIns.ProName, comsumeIns.DataType, Mathf.Abs(count), transactionIns.DesriptionStr);
                }
                else
                {
                    DCItem.get("获得" + comsumeIns.ProName, comsumeIns.DataType, Mathf.Abs(count), transactionIns.DesriptionStr);
                }
            }

        }
    }

    /// <summary>
    /// 支付API
    /// </summary>
    public void PaymentLogFuncForSDK(string OrderId, string IAPId, double Nums, PaymentType PayType)
    {
        // The amount is reported in CNY, with the payment type's enum name as the last argument.
        DCVirtualCurrency.paymentSuccess(OrderId, IAPId, Nums, "CNY", PayType.ToString());
    }

    /// <summary>
    /// 关卡统计
    /// </summary>
    public void ChapterLevelLogFuncForSDK(string LevelId,ChapterLevelStatus status,string failPoint="")
    {
        // Any other status sends nothing, but still reaches the debug log below.
        if (status == ChapterLevelStatus.Begin)
        {
            DCLevels.begin(LevelId);// 开始关卡
        }
        else if (status == ChapterLevelStatus.Complete)
        {
            DCLevels.complete(LevelId);//完成关卡
        }
        else if (status == ChapterLevelStatus.Fail) 
        {
            DCLevels.fail(LevelId, failPoint);
        }


        Debug.Log(LevelId + "---chapter--" + status);
    }


}
