/*
 * Bridges billing to the current Android activity through the Unity player class. Billing calls
 * the activity's EgamePay_Pay with the product id, and UC_EXIT calls its Egame_Exit.
 * OnBillingResult maps the result string to success or failure.
 */
using UnityEngine;

public class UC_PayFunc {

    /// <summary>
    /// 支付函数
    /// </summary>
    /// <param name="ProId"></param>
    public static void Billing(int ProId){
        //调用java代码的支付方法
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (unityPlayer == null)
        {
            Debug.LogError("unityPlayer is null");
        }

        //调用java的代码进行充值
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");


        if (currentActivity == null)
        {
            Debug.LogError("curActivity is null");
        }
        // Passes the product id as the only argument; this call returns nothing.
        currentActivity.Call("EgamePay_Pay", ProId);

    }

    /// <summary>
    /// 支付回调函数
    /// </summary>
    /// <param name="result"></param>
    public static bool OnBillingResult(string result){
        // The comparison is exact and case-sensitive: only "ok" returns true, so "fail", "canel",
        // "OK" or any other text gives false.
        if(result == "ok"){
            // 成功
            return true;
        }else if(result == "fail"){
            // 失败
            return false;
        }else if(result == "canel"){
            // 取消
            return false;
        }else{
            // 未知
            return false;
        }
    }

    public static void UC_EXIT(){
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("Egame_Exit");
    }
}
