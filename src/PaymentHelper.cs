/*
 * Runs one payment at a time. PayPostFunc sets a busy flag, shows the wait overlay, keeps the
 * success callback and starts billing through UC_PayFunc. PayBackReceive later turns the result
 * string into success or failure, runs and clears the callback on success, then clears the flag
 * and hides the overlay. Calls to PayPostFunc made before PayBackReceive runs are ignored.
 */
using UnityEngine;

public class PaymentHelper : MonoBehaviour {

    //首先初始化平台
    public static PaymentType PayType = PaymentType.cmgame;
    public static PaymentHelper Instance;
    private static System.Action thisAction;
    private static bool IsPayPosting=false;

    public GameObject PayWaiBg;

	// Use this for initialization
	void Awake () {
        Instance = this;
        DontDestroyOnLoad(this);
        // PayWaiBg must already be assigned here, since Awake hides it at once.
        ShowBGForWaitForPay(false);
    }





	
    /// <summary>
    /// 通过支付接口调起支付通道
    /// </summary>
    /// <param name="ProId"></param>
    /// <param name="ActionFunc"></param>
    public void PayPostFunc(int ProId, System.Action ActionFunc)
    {
        if (IsPayPosting) return;// 有支付接口正在运行时跳出，禁止连续点击

        IsPayPosting = true;
        ShowBGForWaitForPay(IsPayPosting);

        Debug.Log("支付开始");


        //计费再一次保存
        thisAction = null;
        thisAction = ActionFunc;

        UC_PayFunc.Billing(ProId);

    }

    /// <summary>
    /// UC回调函数
    /// </summary>
    /// <param name="result"></param>
    public void PayBackReceive(string result)
    {
        
        Debug.Log("支付回调开始");
        if (ResultFunc(result))
        {//true

            // 执行支付成功后的回调
            if (thisAction != null)
            {
                // Cleared after running so that a later result cannot run it again; the success
                // message appears only when a callback was stored.
                thisAction();
                thisAction = null;

                //把成功购买信息抛出来
                CommonMessage.ShowMessage("购买成功!");


            }
        }
        else
        {//false
            CommonMessage.ShowMessage("购买失败!");
        }

        IsPayPosting = false;
        ShowBGForWaitForPay(IsPayPosting);



    }

    private bool ResultFunc(string result)
    {
        return UC_PayFunc.OnBillingResult(result);
    }

    // 显示黑色遮罩
    private void ShowBGForWaitForPay(bool show)
    {

        PayWaiBg.SetActive(show);

    }
}
