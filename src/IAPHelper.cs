/*
 * Bridges the game to the Android activity through AndroidJavaClass calls for purchases, ads,
 * toasts, store rating and analytics. Purchased products are recorded in PlayerPrefs under
 * "KEY_PURCHASE_THEME_" followed by an ID from 1 to 6. One instance registers itself in Awake as
 * the static Helper and persists across scene loads. Its public handlers, such as
 * BuyProductCallback, RequestFailed, giftSucc, checkpay, rattingSucc and watchVideoSucc, update
 * saved state and the UI. BuyAProduct stores one pending callback, which the success or failure
 * handler invokes once and then clears. The static fields selectedTheme and videoType decide what
 * watchVideoSucc does, and Update watches for input to show an interstitial after idle time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;


public class IAPHelper : MonoBehaviour
{
    /// <summary>
    /// Receives true on success, or false on failure or when payments are switched off.
    /// </summary>
    public delegate void PurchaseCallback(bool successed);

    public static IAPHelper Helper => _helper;

    /// <summary>
    /// Stays -1 until a theme is chosen; watchVideoSucc copies it into curSceneType when videoType
    /// is 1.
    /// </summary>
    public static int selectedTheme = -1;

    public static int videoType = -1;

    /// <summary>
    /// watchVideoSucc sets this to true before it loads MapScene.
    /// </summary>
    public static bool watchVideoUnlock = false;

    /// <summary>
    /// The product ID is appended to this key, as in "KEY_PURCHASE_THEME_3"; a stored 1 means
    /// owned.
    /// </summary>
    private string PurchaseKey = "KEY_PURCHASE_THEME_";

    private readonly string KEY_RATED = "rated_game";

    private static IAPHelper _helper;

    /// <summary>
    /// Only one purchase can be pending; a new BuyAProduct call replaces any earlier callback.
    /// </summary>
    PurchaseCallback purchaseCallback;

    //用来记录上次点击屏幕的时间，初始化为当前时间
    System.DateTime lastTime = System.DateTime.Now;
    /// <summary>
    /// Helper points to the most recently awoken instance, and DontDestroyOnLoad keeps that
    /// instance alive across scenes.
    /// </summary>
    void Awake() {
        _helper = this;
        Init();
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame

    void Update()
    {
        // The time is read once per frame, so the idle comparison and the reset use the same
        // value.
        System.DateTime now = System.DateTime.Now;
        //检测是否有输入- 可能的输入主要是放在手机屏幕上或是按在手机的返回键和菜单键上
        if (Input.touchCount > 0 || Input.anyKeyDown)
        {
            //在有输入的时候，将最后触发时间更新为当前时间
            lastTime = now;
        }
        else
        {
            //检测上次触发时间和当前时间相差的秒数 - 同一帧中 now永远会>= last
            if ((now - lastTime).Seconds > 30)
            {
                //超时后显示插屏广告
				AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				// Each call builds a new Java class wrapper and reads currentActivity again; every
				// bridge method below uses the same pattern.
				AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
				currentActivity.Call ("showAdsChaping", "noaction");
                //重置上次触发时间为现在的时间
                lastTime = now;
                Debug.Log ("$$$$$$$ 30s ads show");
            }
        }

    }

    /// <summary>
    /// Returns true if any of products 1 to 6 is owned, stopping at the first one found.
    /// </summary>
    public bool HasPurchased() {
        bool ret = false;
        for(int i = 1;i < 7;i++) {
           ret = HasPurchasedProduct(""+i);
            if(ret) {
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns true only when all of products 1 to 6 are owned. It goes through the static Helper,
    /// so an instance must already have run Awake.
    /// </summary>
    public static bool hasBuyAll() {
        bool ret = true;
        for(int i = 1;i < 7;i++) {
           ret = Helper.HasPurchasedProduct(""+i);
            if(!ret) {
                break;
            }
        }
        return ret;
    }

    public bool HasPurchasedProduct(string productID) {
        // Missing keys default to 0, so an unknown ID reads as not purchased.
        return PlayerPrefs.GetInt(PurchaseKey+productID,0) == 1;
    }

    public static void showConnectBlock() {
        // Expects an active GameObject named "UI" that has a ShowLoadingHub method; SendMessage
        // logs an error if no receiver exists.
        GameObject.Find("UI").SendMessage("ShowLoadingHub");
    }

    public static void hideConnectBlock() {
        GameObject.Find("UI").SendMessage("HideLoadingHub");
    }

    public void BuyProductCallback(string productID){
        Debug.Log("### got buy succ callback in unity : "+productID);
        // Product "7" grants every product from 1 to 6 instead of setting a key of its own.
        if(productID.Equals("7")) {
            for(int i = 1;i < 7;i++) {
                PlayerPrefs.SetInt(PurchaseKey+i, 1);
                PlayerPrefs.Save();
            }
        } else {
            PlayerPrefs.SetInt(PurchaseKey + productID, 1);
            PlayerPrefs.Save();
        }
        // The callback is cleared after the call, so a later success or failure cannot fire it a
        // second time.
        if(purchaseCallback != null) {
            purchaseCallback(true);
            purchaseCallback = null;
        }
        // Asks the theme screen to refresh its ads hint after a purchase.
        if(SceneManager.GetActiveScene().name.Equals("ThemeScene")) {
            GameObject.Find("ThemeControl").SendMessage("refreshAdsHint");
        }
        // Reloads MapScene through the UI object when that scene is showing theme 1.
        if(SceneManager.GetActiveScene().name.Equals("MapScene")
        && ProgramGameManager.GetInstance().curSceneType == 1) {
            ProgramGameManager.GetInstance().curSceneType = 1;
            GameObject.Find("UI").SendMessage("LoadScene", "MapScene");
        }
    }

    public void RequestFailed()
    {
        // Reports failure to the pending buyer and clears the callback; does nothing if no
        // purchase is pending.
        if(purchaseCallback != null) {
            purchaseCallback(false);
            purchaseCallback = null;
        }
    }

    void Init()
    {
       
    }

    public void BuyAProduct(string productID, PurchaseCallback callback)
    {
        // The callback is stored before the switch check, so the early-return path can still clear
        // it.
        purchaseCallback = callback;
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
		// With the pay switch off, the purchase never reaches the activity: a long toast is shown
		// and the callback receives false at once.
		if(!Configs.isPaySwitchEnable) {
            currentActivity.Call("showAndroidToastLong", "请在设置界面打开支付开关");
            callback(false);
            purchaseCallback = null;
            return;
        }
        // No result is returned here; BuyProductCallback and RequestFailed are the handlers that
        // complete the stored callback.
        currentActivity.Call ("Purchase", productID);
    }

    public static string getChannelAndVersion() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
        return currentActivity.Call<string> ("getChannelAndVersion");
    }

    public static bool getSDKSwitch(string sname) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
        return currentActivity.Call<bool> ("getSDKSwitch",sname);
    }

    public static void gift(string code) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
        currentActivity.Call ("useGiftCode",code);
    }

    /// <summary>
    /// Uses the same grant rule as BuyProductCallback, where "7" unlocks 1 to 6, but invokes no
    /// callback and refreshes no scene.
    /// </summary>
    public void giftSucc(string productId){
        if(productId.Equals("7")) {
            for(int i = 1;i < 7;i++) {
                PlayerPrefs.SetInt(PurchaseKey+i, 1);
                PlayerPrefs.Save();
            }
            return;
        }
        PlayerPrefs.SetInt(PurchaseKey + productId, 1);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Grants products exactly as giftSucc does, again without notifying a callback or the UI.
    /// </summary>
    public void checkpay(string productId){
        if(productId.Equals("7")) {
            for(int i = 1;i < 7;i++) {
                PlayerPrefs.SetInt(PurchaseKey+i, 1);
                PlayerPrefs.Save();
            }
            return;
        }
        PlayerPrefs.SetInt(PurchaseKey + productId, 1);
        PlayerPrefs.Save();

    }

    public void giftFail(){
        
    }

    public static void ratting() {
         AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("gotoStore");
    }

    public void rattingSucc() {
        // Rating the game grants product 1 and records that the game was rated.
        PlayerPrefs.SetInt(PurchaseKey+ 1, 1);
        PlayerPrefs.SetInt(KEY_RATED, 1);
        PlayerPrefs.Save();
        if(SceneManager.GetActiveScene().name.Equals("MapScene")
        && ProgramGameManager.GetInstance().curSceneType == 1) {
            ProgramGameManager.GetInstance().curSceneType = 1;
            GameObject.Find("UI").SendMessage("LoadScene", "MapScene");
        }
    }

	public static void weixinClick() {
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
		
		currentActivity.Call ("weixinClick");
    }

    public static bool isShowAdsTip() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        return currentActivity.Call<bool>("isShowNoAds");
    }

	public static float getPayAmount() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        return currentActivity.Call<float>("getPayAmount");
    }

	public static float getNoAdsAmount() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        return currentActivity.Call<float>("getNoAdsAmount");
    }

    public static void youmengTongji(string id) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        currentActivity.Call("youmengJishu", id);
    }

    public static void makeToastShort(string msg) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        currentActivity.Call("showAndroidToastShort", msg);
    }

    public static void makeToastLong(string msg) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        currentActivity.Call("showAndroidToastLong", msg);
    }

    public static void showAdsBanner(string sceneid) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        // Hides any current banner first, so a single banner is shown for the new scene ID.
        currentActivity.Call("hideAdsBanner");

        currentActivity.Call("showAdsBanner", sceneid);
    }

    /// <summary>
    /// Each counter belongs to one page. Its method shows the video only on every third call to
    /// that method.
    /// </summary>
    static int chapingCnt1 = 0;
    static int chapingCnt2 = 0;
    static int chapingCnt3 = 0;
    static readonly int chapingCntMax = 3;

    public static void showChapingVideo1() {
        // For example, the first and second calls only count; the third reaches 3, shows the
        // "categorypage" video and resets the counter to 0.
        chapingCnt1++;
        if(chapingCnt1 >= chapingCntMax) {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
            currentActivity.Call("showAdsChapingVideo", "categorypage");
            chapingCnt1 = 0;
        }
        
    }

    public static void showChapingVideo2() {
        chapingCnt2++;
        // Same every-third-call rule, for the "detailpage" video.
        if(chapingCnt2 >= chapingCntMax) {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
            currentActivity.Call("showAdsChapingVideo", "detailpage");
            chapingCnt2 = 0;
        }
    }
    
    public static void showChapingVideo3() {
        chapingCnt3++;
        // Same every-third-call rule, for the "success" video.
        if(chapingCnt3 >= chapingCntMax) {
             AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
            currentActivity.Call("showAdsChapingVideo", "success");
            chapingCnt3 = 0;
        }
        
    }

    public void watchVideoSucc() {
        // For videoType 1, switches to selectedTheme, marks the video unlock and opens MapScene.
        if(videoType == 1) {
            ProgramGameManager.GetInstance().curSceneType = selectedTheme;
            watchVideoUnlock = true;
            GameObject.Find("UI").SendMessage("LoadScene", "MapScene");
            return;
        }

        // videoType 2 acts only when selectedTheme is 1; any other theme returns without changes.
        if(videoType == 2) {
            if(selectedTheme == 1) {
                ProgramGameManager.GetInstance().curSceneType = 1;
                watchVideoUnlock = true;
                GameObject.Find("UI").SendMessage("LoadScene", "MapScene");
            }
            return;
        }
        // videoType 3 asks GameUI to show tips; any other value does nothing.
        if(videoType == 3) {
            GameObject.Find("GameUI").SendMessage("btnShowTips");
        }
    }

    public static bool isAdsPackage() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        return currentActivity.Call<bool>("isAdsPackage");
    }
    
    public static bool hasAdsJili(string sceneId) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        return currentActivity.Call<bool>("hasAdsJili", sceneId);
    }
}
