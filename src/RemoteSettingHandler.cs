/*
 * Wraps Unity Remote Config. Init creates one persistent GameObject with this component; its Awake
 * requests a fetch, and its Start subscribes to both RemoteSettings.Updated and
 * ConfigManager.FetchCompleted. Either notification starts a coroutine that waits one frame and
 * then raises the static OnRemoteSettingsUpdated event. The static getters each request a new
 * fetch and then read the current ConfigManager.appConfig right away; the result of that fetch
 * arrives later through FetchCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.RemoteConfig;

public partial class RemoteSettingHandler : MonoBehaviour
{
    const string ObJ_NAME = "REMOTESETTINGS_UNDESTROY_GAMEOBJECT";

    //获取方法，调用 if (RemoteSettingHandler.GetRemoteSettingBOOL(RemoteSettingHandler.InterstitialADInterval, false) == true)
    #region 枚举类型值

    public static string InterstitialADInterval = "INTERSTITIAL_AD_INTERVAL";
    /// <summary>
    /// Unlike the other keys this one is const, so it can appear in switch cases and attribute
    /// arguments.
    /// </summary>
    public const string DEBUG_INFO = "DEBUG_INFO";
    //当蚂蚁在同一位置停留多久会开始吃食物，单位毫秒
    public static string AntInterval = "AntInterval";
    //当蚂蚁吃过食物后，多久后才会吃下一个食物
    public static string AntEatCd = "AntEatCd";
    //创建新的BadEvent的间隔,单位毫秒
    public static string EventInterval = "EventInterval";

    #endregion

    public delegate void OnUpdated();

    public static event OnUpdated OnRemoteSettingsUpdated;

    public static void Init()
    {
        CreateDelegateObj();
    }

    /// <summary>
    /// Throws if a RemoteSettingHandler already exists, so Init succeeds only once while that
    /// object lives.
    /// </summary>
    private static void CreateDelegateObj()
    {
        if (FindObjectOfType<RemoteSettingHandler>() == null)
        {
            GameObject delegateObj = new GameObject(ObJ_NAME);
            delegateObj.AddComponent<RemoteSettingHandler>();
            DontDestroyOnLoad(delegateObj);
        }
        else
        {
            throw new Exception("Already have RemoteSettings Gameobject");
        }
    }

    void Awake()
    {
        // Runs during AddComponent in CreateDelegateObj, so the first fetch is requested before
        // Start subscribes to FetchCompleted.
        ConfigManager.FetchConfigs<userAttributes, appAttributes>(new userAttributes(), new appAttributes());
    }

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        // Unsubscription is not done, so the handlers stay on the static events after this object
        // is destroyed.
        RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(HandleRemoteSettings);
        // The response argument is ignored; every completed fetch triggers the same update path.
        ConfigManager.FetchCompleted += response => HandleRemoteSettings();
    }

    private void HandleRemoteSettings()
    {
        StartCoroutine(ExcuteUpdate());
    }

    IEnumerator ExcuteUpdate()
    {
        // Waiting one frame makes subscribers run from the coroutine on the next frame, not inside
        // the SDK's event callback.
        yield return null;
        if (OnRemoteSettingsUpdated != null)
        {
           
            OnRemoteSettingsUpdated();
        }
    }

    #region 四个可用的获取方法

    /// <summary>
    /// Returns the value for key from the appConfig already held, or defult when the key is absent
    /// there; the fetch requested just before only refreshes later reads.
    /// </summary>
    public static int GetRemoteSettingINT(string key, int defult)
    {
        //通过赋值一次为空白来更新数据
        ConfigManager.FetchConfigs<userAttributes, appAttributes>(new userAttributes(), new appAttributes());
        return ConfigManager.appConfig.GetInt(key, defult);
    }

    public static float GetRemoteSettingFLOAT(string key, float defult) //可用
    {
        //通过赋值一次为空白来更新数据
        ConfigManager.FetchConfigs<userAttributes, appAttributes>(new userAttributes(), new appAttributes());
        // Same pattern as the int getter: the value comes from the current appConfig, not from the
        // fetch started here.
        return ConfigManager.appConfig.GetFloat(key, defult);
    }

    public static string GetRemoteSettingSTRING(string key, string defult)
    {
        //通过赋值一次为空白来更新数据
        ConfigManager.FetchConfigs<userAttributes, appAttributes>(new userAttributes(), new appAttributes());
        return ConfigManager.appConfig.GetString(key, defult);
    }

    public static bool GetRemoteSettingBOOL(string key, bool defult)
    {
        //通过赋值一次为空白来更新数据
        ConfigManager.FetchConfigs<userAttributes, appAttributes>(new userAttributes(), new appAttributes());
        return ConfigManager.appConfig.GetBool(key, defult);
    }

    #endregion
}
