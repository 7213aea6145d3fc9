using System;
using UnityEngine;

/// <summary>
/// The program's start in the first scene: loads the profile and starts the time check, remote
/// settings and ads.
/// </summary>
public class GameMainLoop : MonoBehaviour
{
    public static GameMainLoop Instance;

    //最近一次看广告领钻石的时间
    public DateTime GetAdGemTimeStamp;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        SaveData.Load();
        TimeValidator.Init();
        RemoteSettingHandler.Init();
        Mediation.Init("MediationConfiguration");

        //新的一天记录登录
        TimeValidator.Instance.TimeBasedAction(() =>
        {
            if (TimeValidator.Instance.IsNewDay())
            {
                SaveData.playerData.SignInGame(Helper.GetTimeStamp(TimeValidator.Instance.GetRealTime()));
                SaveData.playerData.ResetNewDay();
            }
        });
    }
}
