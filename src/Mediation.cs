/*
 * Bridges game code to an Android ad SDK wrapper through static calls and static callback
 * delegates. Init loads a MediationConfiguration from Resources and, on Android, initialises the
 * Java wrapper with the configured app and session IDs. It then creates one persistent GameObject
 * carrying this component, whose private handler methods forward SDK results to the static
 * delegates. Interstitial and rewarded-video completion handlers fire once with a success flag and
 * are then cleared. Some click, failure and presentation delegates are cleared after firing
 * through InvokeDelegate, while others stay until they are replaced. Rewarded videos are shown
 * through LorbetraSdkUtil, and many entry points and handlers log their own name through
 * GetMethodInfo.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

public class Mediation : SingletonMono<Mediation>
{

    public static int RewardVideoCount = 0; //第几次看广告
    /// <summary>
    /// Starts as a fresh instance with default field values; Init replaces it through
    /// GetProjectConfig, which throws rather than leaving it null.
    /// </summary>
    public static MediationConfiguration config = ScriptableObject.CreateInstance<MediationConfiguration>();

    public static Action<bool> onSdkInit;
    public static Action onInterstitialLoaded;
    public static Action onInterstitialLoadFailed;
    public static Action onInterstitialPresented;
    public static Action onInterstitialClosed;

    public static Action onInterstitialClicked;
    public static Action onInterstitialClickClosed;

    public static Action onRewardVideoLoaded;
    public static Action onRewardVideoLoadFailed;
    public static Action onRewardVideoPresented;
    public static Action onRewardVideoSkipped;
    public static Action onRewardVideoFinished;

    /// <summary>
    /// Completion callbacks take a bool success flag; the handlers below invoke them once and then
    /// remove every subscriber with clear_event.
    /// </summary>
    public static event RewardVideoComplete onCompleteEvent;
    public static event RewardVideoComplete onInterstitialCompleteEvent;

    public static Action onSplashAdClicked;
    public static Action onSplashAdClosed;
    public static Action onSplashPresented;
    public static Action onSplashPresentFailed;

    public static Action onBannerLoaded;
    public static Action onBannerPresented;

    public static Action onNativeAdLoaded;
    public static Action onNativeAdClicked;

    private const string ObJ_NAME = "MEDIATION_UNDESTROY_GAMEOBJECT";
    static AndroidJavaClass unityPlayer = null;
    static AndroidJavaClass adUnityWrapper = null;

    /// <summary>
    /// Creates the Java class handle on first use and keeps it in the static field for all later
    /// calls.
    /// </summary>
    private static AndroidJavaClass getADUnityWrapper()
    {
        if (adUnityWrapper == null)
        {
            adUnityWrapper = new AndroidJavaClass("com.easy.ad.AdUnityWrapper");
        }
        return adUnityWrapper;
    }

    private static AndroidJavaClass getUnityPlayer()
    {
        if (unityPlayer == null)
        {
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
        return unityPlayer;
    }

    private static AndroidJavaObject getCurrentActivity()
    {
        return getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// Event-name strings whose values equal their field names, grouped into show_, hide_ and ad_
    /// keys.
    /// </summary>
    public static string show_GetAdGem = "show_GetAdGem";
    public static string show_Skin = "show_Skin";
    public static string show_Upgrade = "show_Upgrade";
    public static string show_treasureBox = "show_treasureBox";
    public static string show_openTreasureBox = "show_openTreasureBox";
    public static string show_revive = "show_revive";
    public static string show_gameOver = "show_gameOver";
    public static string show_getNewSkin = "show_getNewSkin";
    public static string show_setting = "show_setting";
    public static string show_pause = "show_pause";

    public static string hide_GetAdGem = "hide_GetAdGem";
    public static string hide_Skin = "hide_Skin";
    public static string hide_Upgrade = "hide_Upgrade";
    public static string hide_treasureBox = "hide_treasureBox";
    public static string hide_openTreasureBox = "hide_openTreasureBox";
    public static string hide_revive = "hide_revive";
    public static string hide_gameOver = "hide_gameOver";
    public static string hide_getNewSkin = "hide_getNewSkin";
    public static string hide_setting = "hide_setting";
    public static string hide_pause = "hide_pause";

    public static string ad_getAdGem = "ad_getAdGem";
    public static string ad_revive = "ad_revive";
    public static string ad_upgrade = "ad_upgrade";
    public static string ad_skin = "ad_skin";
    public static string ad_gameOverRwd = "ad_gameOverRwd";
    public static string ad_speedUpBox = "ad_speedUpBox";
    public static string ad_gameProp = "ad_gameProp";

    private void Awake()
    {
    }

    private void Start()
    {
    }

    /// <summary>
    /// AddComponent in CreateDelegateObj enables the component, so this runs as soon as the
    /// delegate object is created.
    /// </summary>
    private void OnEnable()
    {
        SetupDelegates();
    }

    private void Update()
    {
    }

    private void OnDisable()
    {
        RemoveDelegates();
    }
    #region 初始化流程
    /// <summary>
    /// Can succeed only once per run: GetProjectConfig throws if the asset is missing, and
    /// CreateDelegateObj throws if a Mediation already exists. The callback is added to onSdkInit
    /// before either step, so it stays subscribed even when one of them throws.
    /// </summary>
    public static void Init(string assetpath, System.Action<bool> callback = null)
    {
        if(callback!= null){
            onSdkInit += callback;
        }
        GetProjectConfig(assetpath);
        // The Java init runs only on Android; on other platforms only the config and the delegate
        // object are set up.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject curActivity = getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");
            getADUnityWrapper().CallStatic("init",curActivity, config.Mediation_App_Id,config.Mediation_Session_Id);
        }
        // Created last, so the component that receives SDK results exists once Init returns.
        CreateDelegateObj();
    }


    /// <summary>
    /// Reports true to every onSdkInit subscriber and leaves them subscribed, so a later init
    /// result reaches them again.
    /// </summary>
    public void OnSdkInitSucceed()
    {
        if(onSdkInit != null){
            onSdkInit(true);
        }
    }

    public void OnSdkInitFailed()
    {
        if(onSdkInit!= null){
            onSdkInit(false);
        }
    }

    /// <summary>
    /// Passes the configured interstitial position ID, so Init must have loaded the config first.
    /// </summary>
    public static void InitInterstitial()
    {
        getADUnityWrapper().CallStatic("initInterstitial",config.Position_ID_Interstitial);
    }

    public static void InitRewardVideo()
    {
        getADUnityWrapper().CallStatic("initRewardVideo",config.Position_ID_RewardVideo);
    }

    public static void InitNativeAd()
    {
        getADUnityWrapper().CallStatic("initNativeAd");
    }

    public void InitBanner()
    {

    }
    #endregion

    #region 插屏
    /// <summary>
    /// 加载插屏广告
    /// </summary>
    public static void LoadInterstitial(string slotID)
    {
        // slotID is only logged; the wrapper receives config.Position_ID_Interstitial.
        Debug.Log("loading interstitial ad; slot Id==" + slotID);
        GetMethodInfo();
        getADUnityWrapper().CallStatic("loadInterstitial",config.Position_ID_Interstitial);
    }

    /// <summary>
    /// 插屏广告条件
    /// </summary>
    /// <returns></returns>
    public static bool IsInterstitialVisible(string slotID)
    {
        // slotID is not used; readiness comes from the wrapper's isInterstitialReady.
        GetMethodInfo();
        return getADUnityWrapper().CallStatic<bool>("isInterstitialReady");
    }

    /// <summary>
    /// 显示启动封面
    /// </summary>
    public static void ShowSplash()
    {
        GetMethodInfo();
        getADUnityWrapper().CallStatic("showSplash",config.Position_ID_Splash);
    }

    /// <summary>
    /// 显示插屏
    /// </summary>
    /// <param name="slotID"></param>
    /// <param name="onInterstitialCompleted"></param>
    /// <param name="showCallback"></param>
    public static void ShowInterstitial(string slotID, RewardVideoComplete onInterstitialCompleted = null, Action showCallback = null)
    {
        EventPush.PushEvent("ShowInterstitial");
		EventPush.PushEventAdjust("ADJUST_EVENT_TOKEN_INTERSTITIAL");
        GetMethodInfo();
        // Completion handlers accumulate with +=, so several pending callers each get the result,
        // while a new showCallback replaces any earlier one.
        if (onInterstitialCompleted != null)
        {
            onInterstitialCompleteEvent += onInterstitialCompleted;
        }
        if (showCallback != null)
        {
            onInterstitialPresented = showCallback;
        }
        getADUnityWrapper().CallStatic("showInterstitial"); ;
    }
    #endregion

    #region 横幅广告

    /// <summary>
    /// 显示横幅
    /// </summary>
    public static void ShowBanner()
    {
        GetMethodInfo();
    }

    /// <summary>
    /// 隐藏横幅
    /// </summary>
    public static void HideBanner()
    {
        GetMethodInfo();
    }

    #endregion
    #region 视频广告
    /// <summary>
    /// 加载视频
    /// </summary>
    public static void LoadRewardVideo()
    {
        GetMethodInfo();
        getADUnityWrapper().CallStatic("loadRewardVideo",config.Position_ID_RewardVideo);
    }

    /// <summary>
    /// 视频广告是否可用
    /// </summary>
    /// <returns></returns>
    public static bool IsRewardVideoVisible()
    {
        // Asks the Java wrapper whether a video is ready, unlike the overload below.
        GetMethodInfo();
        return getADUnityWrapper().CallStatic<bool>("isRewardVideoReady");
    }

    /// <summary>
    /// 视频广告是否可用
    /// </summary>
    /// <param name="ad_id"></param>
    /// <returns></returns>
    public static bool IsRewardVideoVisible(string ad_id)
    {
        // Answers from LorbetraSdkUtil whether the given ad id is enabled, not from the Java
        // wrapper's load state.
        GetMethodInfo();
        return LorbetraSdkUtil.GetInstance().IsEnabledAd(ad_id);
    }

    /// <summary>
    /// 显示视频
    /// </summary>
    public static void ShowRewardVideo(string ad_Id, RewardVideoComplete videoCompleted, Action videoShown = null)
    {
        EventPush.PushEvent("AD_PlayRewardVideo_Start");
		EventPush.PushEventAdjust("ADJUST_EVENT_TOKEN_REWARD_VIDEO");
        GetMethodInfo();
        // Plain assignment replaces earlier completion handlers, so only the latest caller's
        // callback is held for the handlers below.
        if (videoCompleted != null)
        {
            onCompleteEvent = videoCompleted;
        }
        if (videoShown != null)
        {
            // When videoShown is null the previous presented callback stays in place.
            onRewardVideoPresented = videoShown;
        }
         // videoCompleted is handed to LorbetraSdkUtil.CreateAd as well as kept in
         // onCompleteEvent.
         LorbetraSdkUtil.GetInstance().CreateAd(ad_Id, videoCompleted);
    }

    #endregion

    /// <summary>
    /// 创建委托对象，用该对象来获取广告回调
    /// </summary>
    private static void CreateDelegateObj()
    {
        // Throws on a second call; DontDestroyOnLoad keeps the object, and with it the SDK
        // handlers, across scene loads.
        if (GameObject.FindObjectOfType<Mediation>() == null)
        {
            GameObject delegateObj = new GameObject(ObJ_NAME);
            delegateObj.AddComponent<Mediation>();
            DontDestroyOnLoad(delegateObj);
        }
        else
        {
            throw new Exception("Already have Mediation Gameobject");
        }
    }

    private void SetupDelegates()
    {
    }

    private void RemoveDelegates()
    {
    }

    #region Interstitial

    /// <summary>
    /// Unlike the click, failure and present handlers, this leaves onInterstitialLoaded subscribed
    /// after firing.
    /// </summary>
    private void interstitialLoadSuccess(string slotID)
    {
        GetMethodInfo();
        if (onInterstitialLoaded != null)
        {
            onInterstitialLoaded();
        }
    }

    private void interstitialADClick(string slotID)
    {
        GetMethodInfo();
        InvokeDelegate(ref onInterstitialClicked);
    }
    private void interstitialLoadFailed(string slotID, string reason)
    {
        GetMethodInfo();
        InvokeDelegate(ref onInterstitialLoadFailed);
    }
    private void interstitialADPresent(string slotID)
    {
        GetMethodInfo();
        InvokeDelegate(ref onInterstitialPresented);
    }
    /// <summary>
    /// Closed without reward: completion subscribers get false, then all are removed, so the next
    /// ShowInterstitial starts with an empty list.
    /// </summary>
    private void interstitialADNonRewarded(string slotID)
    {
        GetMethodInfo();
        if(onInterstitialCompleteEvent!= null)
        {
            onInterstitialCompleteEvent(false);
        }
        clear_event(ref onInterstitialCompleteEvent);
    }
    /// <summary>
    /// A normal dismiss reports true, with the same one-shot clearing.
    /// </summary>
    private void interstitialADDismiss(string slotID)
    {
        GetMethodInfo();
        if (onInterstitialCompleteEvent != null)
        {
            onInterstitialCompleteEvent(true);
        }
        clear_event(ref onInterstitialCompleteEvent);
    }
    #endregion

    #region Splash
    private void splashADClick(string slotID)
    {
        GetMethodInfo();
        if (onSplashAdClicked!= null)
        {
            onSplashAdClicked();
            // RemoveAll on the same delegate returns null, so the field's handlers are cleared.
            onSplashAdClicked = (Action)System.Delegate.RemoveAll(onSplashAdClicked, onSplashAdClicked);
        }
    }

    /// <summary>
    /// onSplashAdClosed is kept after firing, unlike onSplashAdClicked above.
    /// </summary>
    private void splashDismiss(string slotID)
    {
        GetMethodInfo();
        if (onSplashAdClosed!= null)
        {
            onSplashAdClosed();
        }
    }

    private  void splashPresentFail(string slotID, string reason)
    {
        GetMethodInfo();
        if(onSplashPresentFailed!= null)
        {
            onSplashPresentFailed();
        }
    }

    private  void splashPresentSuccess(string slotID)
    {
        GetMethodInfo();
    }
    #endregion

    #region RewardVideo

    /// <summary>
    /// The ad-count increment and the success event happen only when a completion handler is
    /// registered; the handlers are cleared either way.
    /// </summary>
    private void rewardVideoPresentComplete()
    {
        GetMethodInfo();
        if (onCompleteEvent != null)
        {
            onCompleteEvent(true);
            SaveData.playerData.AddAdTimes();
            EventPush.PushEvent("AD_PlayRewardVideo_Success");
        }
        clear_event(ref onCompleteEvent);
    }

    /// <summary>
    /// Reports false and clears the handlers, as the skip handler below does.
    /// </summary>
    private  void rewardVideoADPresentFail(string reason)
    {
        GetMethodInfo();
        if (onCompleteEvent != null)
        {
            onCompleteEvent(false);
        }
        clear_event(ref onCompleteEvent);
    }

    /// <summary>
    /// Skip reports false; handlers are then cleared.
    /// </summary>
    private  void rewardVideoADPresentSkip()
    {
        GetMethodInfo();
        if (onCompleteEvent != null)
        {
            onCompleteEvent(false);
        }
        clear_event(ref onCompleteEvent);
    }

    /// <summary>
    /// onRewardVideoPresented stays set after firing, so it runs again on the next video unless
    /// ShowRewardVideo is given a new one.
    /// </summary>
    private void rewardVideoADPresentSuccess()
    {
        GetMethodInfo();
        if (onRewardVideoPresented != null)
        {
            onRewardVideoPresented();
        }
    }
    #endregion

    #region Banner

    /// <summary>
    /// The banner handlers only trace the call; no delegate is invoked.
    /// </summary>
    private void bannerBeClicked(string slotID)
    {
        GetMethodInfo();
    }
    private void bannerLoadFailed(string slotID, string reason)
    {
        GetMethodInfo();
    }
    private void bannerLoadComplete(string slotID)
    {
        GetMethodInfo();
    }
    private void bannerPresentScreenDismissed(string slotID)
    {
        GetMethodInfo();
    }
    #endregion

    #region NativeAd

    #endregion

    /// <summary>
    /// assetPath is relative to a Resources folder, as Resources.Load requires; a missing asset, or
    /// one of another type, ends in the SystemException below.
    /// </summary>
    public static void GetProjectConfig(string assetPath)
    {
        config = Resources.Load<MediationConfiguration>(assetPath);
        if (config == null)
        {
            throw new SystemException("Failed to load project config file:"+ assetPath);
        }
    }

    /// <summary>
    /// Invokes the referenced field's handlers, then unsubscribes them from it.
    /// </summary>
    static private void InvokeDelegate(ref Action action)
    {
        // Because action is passed by ref, removing each entry of its invocation list leaves the
        // caller's static field null. The list is read after the call, so a handler added to that
        // field during the call is removed as well.
        if (action != null)
        {
            action();
            foreach (var d in action.GetInvocationList())
            {
                action -= d as Action;
            }
        }
    }

    static private void clear_event(ref RewardVideoComplete clearEvent)
    {
        if (clearEvent != null)
        {
            // Reads each handler's method name through reflection for the log, then removes it;
            // once the loop ends the ref field is null.
            foreach (var d in clearEvent.GetInvocationList())
            {
                object method = d.GetType().GetProperty("Method").GetValue(d, null);
                string name = (string)(method.GetType().GetProperty("Name").GetValue(method, null));
                Debug.Log("clear_event"+ name);
                clearEvent -= d as RewardVideoComplete;
            }
        }
    }

    private const string Tag = "interstitial::";
    /// <summary>
    /// Frame 0 is this method, so frame 1 is its caller; a call from LoadRewardVideo logs
    /// "interstitial::Method Called:Mediation-&gt;LoadRewardVideo". The Tag prefix is the same
    /// whichever method calls.
    /// </summary>
    static public string GetMethodInfo()
    {
        string name = Tag + "Method Called:";
        StackTrace st = new StackTrace(true);
        StackFrame sf = st.GetFrame(1);
        MethodBase methodInfo = sf.GetMethod();
        string res = name + methodInfo.DeclaringType.FullName + "->" + methodInfo.Name;
        Debug.Log(res);
        return res;
    }

    public static bool RewardADIsLoaded()
    {
        // Returns false whatever the ad state is.
        return false;
    }

    # region ToRemove

    /// <summary>
    /// Shows only when the wrapper reports an interstitial as ready, and registers no completion or
    /// show callback.
    /// </summary>
    public static void ShowInterstitial()
    {
        if (IfShowInterstial())
        {
            ShowInterstitial(config.Slot_ID_Interstitial_1);
        }
    }

    static bool IfShowInterstial()
    {
        return IsInterstitialVisible(config.Slot_ID_Interstitial_1);
    }

    public static void ShowLorbetraAd(string placement)
    {
        Debug.Log("<color=green>ShowLorbetraAd " + placement + "popup</color>");
        // Passes no completion callback to CreateAd.
        LorbetraSdkUtil.GetInstance().CreateAd(placement, null);
    }

    public static void isLevelCompleteShowDialog(string _level, Action<bool> _callback)
    {
        LorbetraSdkUtil.GetInstance().isLevelCompleteShowDialog(_level, _callback);
    }

    # endregion
}
