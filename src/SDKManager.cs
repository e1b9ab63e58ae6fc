using UnityEngine;
using UnityEngine.UI;

public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Activity handle, assigned only in Start on Android; Login, InitializeAdsNew and onAdFailed
    /// call through it.
    /// </summary>
    AndroidJavaObject ao;
    public int coinTimes;
    /// <summary>
    /// onAdComplete and onAdFailed compare this against four fixed values to decide what to do,
    /// then reset it to empty, so an empty state makes both callbacks only log.
    /// </summary>
    public string videoState = "";
    /// <summary>
    /// Chooses which ad set Start registers; the default value matches neither branch, so no ads
    /// are initialized and Login is not scheduled.
    /// </summary>
    public string symbol = "TOUTIAO";
    
    public int winCount;
    private int everyTwice;
    private float timerFull;
    private int twiceShow;
    private static SDKManager instance;

    /// <summary>
    /// Returns the component that Awake stored, so callers reach the one persistent object.
    /// </summary>
    public static SDKManager GetInstance()
    {
        if (instance == null) {
            instance = new SDKManager();
        }
        return instance;
    }

    void Awake()
    {
        // Gives the object a fixed name, so anything that addresses GameObjects by name finds it,
        // including the later duplicates before they are destroyed.
        gameObject.name = "SDKManager";
        // The first object to wake is kept across scene loads; any later copy is destroyed at
        // once, so one object receives the callbacks and keeps the state.
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }
    private string[] adnum_1 = new string[4];
    private string[] adnum_2 = new string[4];
    void Start () {
        // Outside Android nothing is registered and ao stays null.
        if (Application.platform == RuntimePlatform.Android) {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
            this.ao = jc.GetStatic<AndroidJavaObject> ("currentActivity");
                if (symbol == "OPPO")
                {
                    // Each call forwards an id key, an id value, an int slot and the limit 2 to
                    // the named Java method on the activity.
                    InitializeAdsNew("initInterstitialAd", "OPPO_INTERSTITIAL_AD_ID", "13575", 2001, 2);
                    InitializeAdsNew("initInterstitialAd", "OPPO_INTERSTITIAL_AD_ID", "13576", 4001, 2);
                    InitializeAdsNew("initRewardVideo", "OPPO_REWARD_VIDEO_AD_ID", "13577", 3001, 2);
                    InitializeAdsNew("initBanner", "OPPO_BANNER_AD_ID", "13574", 101, 2);
                    // Login runs after 1 s and ShowB after 1.5 s, so the banner request follows
                    // the login call.
                    Invoke("Login", 1);
                    Invoke("ShowB", 1.5f);
                }
                if (symbol == "VIVO")
                {
                    InitializeAdsNew("initBanner", "VIVO_BANNER_AD_ID", "13614", 101, 2);
                    InitializeAdsNew("initRewardVideo", "VIVO_REWARD_VIDEO_AD_ID", "13617", 3001, 2);
                    
                    // Slot 4001 here is the same value IconAD passes to showSpecAd through type 8.
                    InitializeAdsNew("initSpecAd", "VIVO_SPEC_AD_ID", "13613", 4001, 2);
                    InitializeAdsNew("initInterstitialAd", "VIVO_VIDEO_INTERSTITIAL_AD_ID", "13616", 5001, 2);
                    InitializeAdsNew("initInterstitialAd", "VIVO_INTERSTITIAL_AD_ID_1", "13615", 1001, 2);
                    InitializeAdsNew("initInterstitialAd", "VIVO_INTERSTITIAL_AD_ID_2", "13623", 2001, 2);
                    Invoke("Login", 1);
                }
            }
        }
    }
    public void IconAD()
    {
        // Type 8 forwards ID as the slot, so this shows the ad registered under 4001.
        SDKManager.GetInstance().AdShowRequest_Unity(8, 4001);
        
    }
    void Update () {
        // The timer wraps to zero after 120 s.
        timerFull += Time.deltaTime;
        if (timerFull > 120)
        {
            timerFull = 0;
        }
        
        // Escape also fires for the Android back key, which sends the quit request.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Quit_Unity();
        }
    }
    public void ShowB()
    {
        // The type 1 branch ignores ID and always calls showBanner with 0.
        SDKManager.GetInstance().AdShowRequest_Unity(1, 1);
        Debug.LogError("ShowB");
    }
    public void Login()
    {
        ao.Call("login");
    }
    void InitializeAds(string Method, AndroidJavaObject ao, string adId, string openId, int gravity, int limit)
    {
        ao.Call(Method, ao, adId, openId, gravity, limit);
    }
    void InitializeAdsNew(string Method, string adId, string openId, int gravity, int limit)
    {
        // Arguments go through as Java varargs, so the Java method must accept (String, String,
        // int, int) in this order.
        ao.Call(Method, adId, openId, gravity, limit);
    }
    void InitializeAds2(string Method, AndroidJavaObject ao, string[] adId, string openId, int gravity, int limit)
    {
        ao.Call(Method, ao, adId, openId, gravity, limit);
    }

    /// <summary>
    /// Dispatches on Type: 1 shows the banner, 2 closes it, 3, 4 and 7 call showChap, 5 showReward,
    /// 6 showFullAds, 8 showSpecAd with ID, 10 jump. Any other type, and every call off Android,
    /// only logs. ID matters only for types 3 and 8.
    /// </summary>
    public void AdShowRequest_Unity(ushort Type, int ID = 0)
    {
        Debug.Log("调用广告了     "+ Type + "   " + ID);
        
        if (Application.platform == RuntimePlatform.Android)
        {

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                if (jo != null)
                {
                    if (Type == 1)
                    {
                        AndroidJavaClass jclass1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo2 = jclass1.GetStatic<AndroidJavaObject>("currentActivity");
                        // The returned string is discarded.
                        string rstStr = jo2.Call<string>("showBanner", 0);
                    }

                    if (Type == 2)
                    {
                        // 101 matches the slot the banners were registered under in Start.
                        jo.Call("closeBanner", 101);
                    }

                    if (Type == 3)
                    {
                        // Type 3 acts only on IDs 1001 and 2001; any other ID does nothing.
                        if (ID == 1001)
                        {
                            AndroidJavaClass jclass2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                            AndroidJavaObject jo3 = jclass2.GetStatic<AndroidJavaObject>("currentActivity");
                            string rstStr = jo3.Call<string>("showChap", 0);
                        }
                        if (ID == 2001)
                        {
                            
                            // Example: (3, 2001) waits 0.5 s, then LateShow calls (3, 1001), which
                            // reaches showChap(0). Invoke only fires while this component stays
                            // enabled.
                            Invoke("LateShow", 0.5f);
                        }
                    }
                    if (Type == 4)
                    {
                        AndroidJavaClass jclass3 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo3 = jclass3.GetStatic<AndroidJavaObject>("currentActivity");
                        string rstStr = jo3.Call<string>("showChap", 0);
                    }
                    if (Type == 5)
                    {
                        AndroidJavaClass jclass4 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo3 = jclass4.GetStatic<AndroidJavaObject>("currentActivity");
                        string rstStr = jo3.Call<string>("showReward", 0);
                    }
                    if (Type == 6)
                    {
                        AndroidJavaClass jclass4 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo3 = jclass4.GetStatic<AndroidJavaObject>("currentActivity");
                        string rstStr = jo3.Call<string>("showFullAds", 0);
                    }
                    if (Type == 7)
                    {
                        AndroidJavaClass jclass1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo2 = jclass1.GetStatic<AndroidJavaObject>("currentActivity");
                        string rstStr = jo2.Call<string>("showChap", 0);
                    }
                    if (Type == 8)
                    {
                        // The ID goes to Java as the slot; with the default ID of 0 the call
                        // passes 0.
                        jo.Call("showSpecAd",ID);
                    }
                    if (Type == 10)
                    {
                        // The argument is always 3, whatever ID is given.
                        jo.Call("jump", 3);
                    }
                }

            }
        }

        
    }

    public void LateShow()
    {
        // Re-enters the dispatcher on the immediate branch for type 3.
        AdShowRequest_Unity(3, 1001);
    }

    //退出程序
    public void Quit_Unity()
    {
        // Off Android this does nothing, so Escape has no effect in the editor.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                jo.Call("onQuitGame");

            }
        }
    }
    /// <summary>
    /// Each callback takes one object and only prints it, except onAdFailed and onAdComplete, which
    /// also act on videoState.
    /// </summary>
    public void onAdReady(object obj)
    {
        MonoBehaviour.print("WD_LOG--onAdReady--obj:" + obj);
    }
    public void onAdClose(object obj)
    {
        MonoBehaviour.print("WD_LOG--onAdClose--obj:" + obj);
    }
    public void onAdShow(object obj)
    {
        MonoBehaviour.print("WD_LOG--onAdShow--obj:" + obj);
    }
    /// <summary>
    /// Shows a Toast for any of the four states and then clears the state. Once cleared, the checks
    /// that follow cannot match, so one failure shows one Toast.
    /// </summary>
    public void onAdFailed(object obj)
    {
        MonoBehaviour.print("WD_LOG--onAdFailed--obj:" + obj);
        if (videoState == "五倍金币") {
            AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
            // Android widgets must be created on the UI thread, so the Toast is built inside a
            // runnable posted to the activity.
            ao.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                Toast.CallStatic<AndroidJavaObject>("makeText", ao, "广告未准备好，请稍后再试！", Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
            videoState = "";
        }
        if (videoState == "免费复活") {
            AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
            ao.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                Toast.CallStatic<AndroidJavaObject>("makeText", ao, "广告未准备好，请稍后再试！", Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
            videoState = "";
        }
        if (videoState == "武器解锁")
        {
            AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
            ao.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                Toast.CallStatic<AndroidJavaObject>("makeText", ao, "广告未准备好，请稍后再试！", Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
            videoState = "";
        }
        if (videoState == "加一千")
        {
            AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
            ao.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                Toast.CallStatic<AndroidJavaObject>("makeText", ao, "广告未准备好，请稍后再试！", Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
            videoState = "";
        }
    }
    public void onAdClick(object obj)
    {
        MonoBehaviour.print("WD_LOG--onAdClick--obj:" + obj + "       VIDEOSTATE:   " + videoState);
    }
    /// <summary>
    /// Grants the reward tied to the state and clears it, so a second completion callback grants
    /// nothing more. Two branches use GameObject.Find, which needs the named object active in the
    /// scene at that moment.
    /// </summary>
    public void onAdComplete(object obj)
    {
        MonoBehaviour.print("WD_LOG--onAdComplete--obj:" + obj + "       VIDEOSTATE:   " + videoState);
        if (videoState == "五倍金币")
        {
            IngameUI.instance.x2Coin2();
            videoState = "";
        }
        if (videoState == "免费复活")
        {
            GameObject.Find("PanelWatchToContinue").GetComponent<WatchVideoContinue>().WatchAdsToRevive2();
            videoState = "";
        }
        if (videoState == "武器解锁")
        {
            GameObject.Find("ShopItemUI").GetComponent<ShopItemUI>().UnlockProcess();
            videoState = "";
        }
        if (videoState == "加一千")
        {
            // Example: a balance of 250 becomes 1250.
            PersistenData.Coin += 1000;
            Debug.Log("WD家以前");
            videoState = "";
        }
    }

    /// <summary>
    /// Receives the message and ignores it.
    /// </summary>
    public void onShowMsg(object obj)
    {

    }

}
