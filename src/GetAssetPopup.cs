/*
 * Offers gems for watching a rewarded ad, limited to GameConfig.AdGetGemDailyTimes per day. Init
 * sets the reward amount, and Start fills the texts once that amount is known. The button checks
 * today's count, plays the ad and pays out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GetAssetPopup : PopupWindowContainer
{
    public static string Coin = "coin";
    public static string Gem = "gem";

    [SerializeField] Text remnantTimes;
    int amount;
    [SerializeField] Text adAmount;

    public void Init(int _amount, string popType)
    {
        amount = _amount;
    }

    IEnumerator Start()
    {
        Mediation.ShowLorbetraAd(Mediation.show_GetAdGem);
        // Waits for Init so the real amount is shown. Remaining uses are the limit minus today's
        // uses, e.g. a limit of 5 with 2 used gives 3/5.
        yield return new WaitUntil(() => amount != 0);
        adAmount.text = $"观看一段广告并获取{amount}钻石";
        remnantTimes.text = $"今日广告次数{ScriptableSingleton<GameConfig>.Instance.AdGetGemDailyTimes - SaveData.playerData.DailyGetGemTimes}/{ScriptableSingleton<GameConfig>.Instance.AdGetGemDailyTimes}";
    }


    public void OnClickAdGetAsset()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        // Once today's uses reach the limit, a tip is shown and no ad is played.
        if (SaveData.playerData.DailyGetGemTimes >= ScriptableSingleton<GameConfig>.Instance.AdGetGemDailyTimes)
        {
            PopupTips.Show("今日广告次数已达上限！");
            return;
        }
        if (Mediation.IsRewardVideoVisible(Mediation.ad_getAdGem))
        {
            Mediation.ShowRewardVideo(Mediation.ad_getAdGem, (finish) =>
            {
                if (finish)
                {
                    // Only on a finished ad are the gems added and the daily count raised, before
                    // the popup is hidden.
                    SaveData.playerData.AddGem(amount);
                    SaveData.playerData.AddDailyGetGemTimes();
                    Popup.Hide();
                }
            });
        }
        else
        {
            PopupTips.ShowAdNotReady();
        }
    }

    public override void OnPopupClosed()
    {
        base.OnPopupClosed();
        OnClosed();
    }

    void OnClosed()
    {
        Mediation.ShowLorbetraAd(Mediation.hide_GetAdGem);
    }

}
