/*
 * Thin front that passes each logging call to DataEyeIns.Instance, so that component must have
 * woken first. Awake sets the static Instance and keeps this object across scene loads. Payment
 * logging adds the static PaymentHelper.PayType.
 */
using UnityEngine;

public class DataLogSDK : MonoBehaviour
{
    public static DataLogSDK Instance;

    void Awake()
    {
        DontDestroyOnLoad(this);
        Instance = this;
    }

    public void LogFuncForSDK(InventoryManager.ComsumableType inventoryItemType,
        InventoryManager.TransactionType Trtype, int count, int TotalCount, int vituralCurrency, string AnotherStr = "")
    {
        DataEyeIns.Instance.LogFuncForSDK(inventoryItemType, Trtype, count, TotalCount, vituralCurrency, AnotherStr);
    }

    public void PaymentLogFuncForSDK(string OrderId, string IAPId,double Nums)
    {
        //新版本不需要判断平台了
        PaymentType PayType = PaymentHelper.PayType;
        DataEyeIns.Instance.PaymentLogFuncForSDK(OrderId, IAPId, Nums, PayType);
    }

    public void ChapterLevelLogFuncForSDK(string LevelId, ChapterLevelStatus status, string failPoint = "")
    {
        DataEyeIns.Instance.ChapterLevelLogFuncForSDK(LevelId, status, failPoint);
    }

}
