/*
 * Central tuning asset. Its Init override runs when ScriptableSingleton first loads the asset and
 * fills two lookup dictionaries from the serialized Colors and Cups arrays. GetColor and
 * GetCupData read those dictionaries, while GetCupDataWithCount scans Cups directly. The other
 * fields are plain values read elsewhere; AdGetGemAmount goes through remote settings.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "GameConfig", menuName = "Star/Config/GameConfig")]
public class GameConfig : ScriptableSingleton<GameConfig>
{
    [Header("游戏中箱子出现的关卡")]
    public int BoxLevel = 5;
    [Header("箱子最大数")]
    public int MaxBox = 4;
    [Header("不同级别杯子参数")]
    [SerializeField]
    BaseCupData[] Cups;
    [Header("颜色值")]
    [SerializeField]
    BlockColorData[] Colors;
    [Header("打开宝箱倒计时/h")]
    public int BoxOpenTime;
    [Header("加速时间/h")]
    public int SpeedUpTime;
    [Header("道具价格")]
    public int changeColor;
    public int hammer;
    public int Shuffle;
    [Header("道具默认个数")]
    public int changeColorAmount;
    public int hammerAmount;
    public int shuffleAmount;
    [Header("广告获取钻石数量")]
    [SerializeField]
    int adGetGemAmount = 4;
    [HideInInspector]
    public int AdGetGemAmount { get { return RemoteSettingHandler.GetRemoteSettingINT("ADGemCount", adGetGemAmount); } }
    [Header("结算时广告额外倍数")]
    public int LevelRewardMultiplier = 1;
    public int AdGetGemDailyTimes;
    [Header("升级项的收益加成")]
    public float incomeAddition = 0.01f;
    [Header("初始金币")]
    public int CoinDefault = 1000;
    [Header("游戏中定时弹出获得道具界面")]
    public float AdPropInterval = 30;
    [Header("游戏中每隔XX关弹出获得道具界面")]
    public int AdPropLevel = 5;
    public string QQ;

    Dictionary<BlockColor, Color> ColorDictionary = new Dictionary<BlockColor, Color>();
    Dictionary<BreakLevel, BaseCupData> CupDataDictionary = new Dictionary<BreakLevel, BaseCupData>();
    public override void Init<T>()
    {
        // Cleared first so a repeated Init does not hit existing keys; a duplicate within Colors
        // or Cups still makes Add throw.
        ColorDictionary.Clear();
        CupDataDictionary.Clear();
        for (int i = 0; i < Colors.Length; i++)
        {
            ColorDictionary.Add(Colors[i].ColorType, Colors[i].ColorValue);
        }

        for (int i = 0; i < Cups.Length; i++)
        {
            CupDataDictionary.Add(Cups[i].Level, Cups[i]);
        }
        Debug.Log("Game Config Init");
    }
    /// <summary>
    /// 取得关卡数据
    /// </summary>
    public BaseCupData GetCupData(BreakLevel _level)
    {
        BaseCupData value;
        // An unknown level yields the type's default value.
        CupDataDictionary.TryGetValue(_level, out value);
        return value;
    }

    public Color GetColor(BlockColor _colorType)
    {
        Color value;
        // A missing colour yields default(Color), with all channels zero.
        ColorDictionary.TryGetValue(_colorType, out value);
        return value;
    }

    public BaseCupData GetCupDataWithCount(int _count)
    {
        BaseCupData newLevelData = new BaseCupData();
        // Scans from the end and takes the first entry whose BreakCount is at most _count, which
        // assumes Cups is sorted by BreakCount ascending. With 0, 10 and 25, a count of 12 gives
        // the 10 entry.
        for (int i = Cups.Length - 1; i >= 0; i--)
        {
            if (_count >= Cups[i].BreakCount)
            {
                newLevelData = Cups[i];
                break;
            }
        }
        return newLevelData;
    }
}
