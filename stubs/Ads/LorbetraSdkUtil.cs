// Stand-in for the ad SDK's LorbetraSdkUtil (the native ad/analytics bridge): ads are ready unless
// AdReady says not (env LORBETRA_AD_READY "0"/"false"); a rewarded ad completes at once, reported as
// the native bridge does (SendMessage to MEDIATION_UNDESTROY_GAMEOBJECT) or else through its callback;
// events are logged and kept in Events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LorbetraSdkUtil
{
    static LorbetraSdkUtil instance;

    static readonly string readyEnv = Environment.GetEnvironmentVariable("LORBETRA_AD_READY");

    public static bool AdReady = readyEnv != "0" && readyEnv != "false";

    public static readonly List<(string name, string value)> Events = new List<(string name, string value)>();

    public static LorbetraSdkUtil GetInstance()
    {
        return instance ?? (instance = new LorbetraSdkUtil());
    }

    public bool IsEnabledAd(string id)
    {
        return AdReady;
    }

    // callback: the game's RewardVideoComplete(bool finish), or null for a plain (not rewarded) ad.
    public void CreateAd(string placement, Delegate callback)
    {
        Debug.Log("LorbetraSdkUtil.CreateAd " + placement);
        if (callback == null)
        {
            return;
        }
        GameObject bridge = GameObject.Find("MEDIATION_UNDESTROY_GAMEOBJECT");
        if (bridge != null)
        {
            bridge.SendMessage("rewardVideoPresentComplete");
        }
        else
        {
            callback.DynamicInvoke(true);
        }
    }

    public void isLevelCompleteShowDialog(string level, Action<bool> callback)
    {
        callback(true);
    }

    public void LogEvent(string name, string value)
    {
        Debug.Log("LorbetraSdkUtil.LogEvent " + name + " " + value);
        Events.Add((name, value));
    }
}
