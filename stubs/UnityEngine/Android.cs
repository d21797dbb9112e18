// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject). There is no Android here: the activity's
// pay call goes to a billing stand-in, which answers through UnitySendMessage as the carrier's SDK would: unpaid,
// unless a test itself sets the answer.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "EgamePay_Pay") Billing.Pay(Convert.ToInt32(args[0]));
            else if (methodName == "Egame_Exit") Application.Quit();
            else Debug.Log("Android call " + className + "." + methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            return default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The carrier billing stand-in: every payment answers "fail" unless a test sets another answer.</summary>
    public static class Billing
    {
        public static string Answer = "fail";
        public static string Receiver = "PaymentHelper";

        internal static void Pay(int productId)
        {
            Debug.Log("Billing: product " + productId + " answered " + Answer);
            GameObject go = GameObject.Find(Receiver);
            if (go != null) go.SendMessage("PayBackReceive", Answer);
        }
    }
}
