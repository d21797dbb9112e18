// Stand-in for the DataEye analytics SDK (DCAgent, DCCoin, DCItem, DCLevels, DCVirtualCurrency): each event is only written to the log, nothing is sent.
using UnityEngine;

public class DCAgent
{
    private static DCAgent instance;
    private string appId;
    private string channelId;

    public static DCAgent getInstance()
    {
        if (instance == null)
        {
            instance = new DCAgent();
        }
        return instance;
    }

    public void initWithAppIdAndChannelId(string appId, string channelId)
    {
        this.appId = appId;
        this.channelId = channelId;
        Debug.Log("DCAgent.initWithAppIdAndChannelId appId=" + this.appId + " channel=" + this.channelId);
    }
}

public static class DCCoin
{
    public static void gain(string reason, string coinType, int amount, int total)
    {
        Debug.Log("DCCoin.gain reason=" + reason + " type=" + coinType + " amount=" + amount + " total=" + total);
    }

    public static void lost(string reason, string coinType, int amount, int total)
    {
        Debug.Log("DCCoin.lost reason=" + reason + " type=" + coinType + " amount=" + amount + " total=" + total);
    }
}

public static class DCItem
{
    public static void buy(string item, string itemType, int count, int price, string currency, string reason)
    {
        Debug.Log("DCItem.buy item=" + item + " type=" + itemType + " count=" + count + " price=" + price + " currency=" + currency + " reason=" + reason);
    }

    public static void consume(string item, string itemType, int count, string reason)
    {
        Debug.Log("DCItem.consume item=" + item + " type=" + itemType + " count=" + count + " reason=" + reason);
    }

    public static void get(string item, string itemType, int count, string reason)
    {
        Debug.Log("DCItem.get item=" + item + " type=" + itemType + " count=" + count + " reason=" + reason);
    }
}

public static class DCLevels
{
    public static void begin(string levelId)
    {
        Debug.Log("DCLevels.begin level=" + levelId);
    }

    public static void complete(string levelId)
    {
        Debug.Log("DCLevels.complete level=" + levelId);
    }

    public static void fail(string levelId, string failPoint)
    {
        Debug.Log("DCLevels.fail level=" + levelId + " point=" + failPoint);
    }
}

public static class DCVirtualCurrency
{
    public static void paymentSuccess(string orderId, string iapId, double amount, string currency, string payType)
    {
        Debug.Log("DCVirtualCurrency.paymentSuccess order=" + orderId + " iap=" + iapId + " amount=" + amount + " currency=" + currency + " payType=" + payType);
    }
}
