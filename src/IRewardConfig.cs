/*
 * IRewardSaveData is the serializable saved state and ad-view count of one reward, and
 * IRewardConfig is its ScriptableObject description, matched by Id.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[System.Serializable]
public class IRewardSaveData
{
    public int Id;
    public RewardStates state;

    public int watchedAdTimes;
}

public class IRewardConfig : ScriptableObject
{
    public int Id; //查询作用
    public UnlockWay unlockWay;
    public int cost;
    public GameObject _object;
    public Sprite icon;
    public string _name;
    public string info;
    public string unlockDesc;
}
