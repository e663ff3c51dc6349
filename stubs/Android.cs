// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject) and for the Android side of
// the game (billing, ads, SDK switches, toasts, store, share, gift codes, analytics): the activity
// prints each call as "[android] NAME ARGS" and answers as shared/DESIGN.md says. Billing answers
// unpaid, a gift code is refused, the store reports no rating, a rewarded video plays to its end.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public virtual T Call<T>(string methodName, params object[] args) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) => (T)(object)UnityPlayerActivity.current;
    }

    /// <summary>The host app's activity; a test may put its own in its place.</summary>
    public class UnityPlayerActivity : AndroidJavaObject
    {
        public static AndroidJavaObject current = new UnityPlayerActivity();
        public const float NoAdsAmount = 30;

        static bool Switch(string name) =>
            (Environment.GetEnvironmentVariable("ANDROID_SWITCHES") ?? "").Split(',').Contains(name);

        protected static void UnitySendMessage(string gameObject, string method, string message = null)
        {
            var g = GameObject.Find(gameObject);
            if (message == null) g.SendMessage(method); else g.SendMessage(method, message);
        }

        public override T Call<T>(string methodName, params object[] args)
        {
            Console.WriteLine(("[android] " + methodName + " " + string.Join(" ", args)).TrimEnd());
            object answer = null;
            switch (methodName)
            {
                case "Purchase": UnitySendMessage("IAPHelper", "RequestFailed"); break;
                case "useGiftCode": UnitySendMessage("IAPHelper", "giftFail"); break;
                case "showAdsJili": UnitySendMessage("IAPHelper", "watchVideoSucc"); break;
                case "getSDKSwitch": answer = Switch((string)args[0]); break;
                case "isAdsPackage": case "hasAdsJili": case "isShowNoAds": answer = Switch(methodName); break;
                case "getPayAmount": answer = 0f; break;
                case "getNoAdsAmount": answer = NoAdsAmount; break;
                case "getChannelAndVersion": answer = "standin 1.0.0"; break;
            }
            return answer is T t ? t : default;
        }
    }
}
