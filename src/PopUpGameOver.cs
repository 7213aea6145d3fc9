/*
 * Settles a finished run when Init is called. GameLogic fills a Settlement by ref and returns the
 * total; only the skin and decoration bonuses are added to the coins here. The best score is
 * raised if beaten, and the five labels are written. OnClickAdReward later pays the stored total
 * again, multiplied, after a finished rewarded video, so Init must run first. Opening and closing
 * the popup call ShowLorbetraAd with the game-over show and hide ids.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settlement at the end of a run: score, best score and the coins with their bonuses; an ad
/// multiplies the total.
/// </summary>
public class PopUpGameOver : PopupWindowContainer
{
    public struct Settlement
    {
        public int coin;
        //皮肤加成
        public int skinCoin;
        //装饰加成
        public int extraCoin;
    }

    [SerializeField] Text score;
    [SerializeField] Text bestScore;
    [SerializeField] Text coin;
    [SerializeField] Text skinCoin;
    [SerializeField] Text extraCoin;

    int total;

    public void Init()
    {
        Mediation.ShowLorbetraAd(Mediation.show_gameOver);
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.gameOverAudio);

        Settlement settlement = new Settlement();
        total = GameLogic.Instance.GameCoinSettlement(ref settlement);
        //卖杯子的金币在游戏中已加过
        SaveData.playerData.AddCoin(settlement.skinCoin + settlement.extraCoin);

        int gameScore = GameLogic.Instance.GameScore();
        // A tie leaves the saved best untouched, and the label below reads the saved value either
        // way.
        if (gameScore > SaveData.playerData.BestScore)
        {
            SaveData.playerData.SetBestScore(gameScore);
        }

        score.text = gameScore.ToString();
        bestScore.text = SaveData.playerData.BestScore.ToString();
        coin.text = settlement.coin.ToString();
        skinCoin.text = "+" + settlement.skinCoin;
        extraCoin.text = "+" + settlement.extraCoin;
    }

    public void OnClickAdReward()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        if (Mediation.IsRewardVideoVisible(Mediation.ad_gameOverRwd))
        {
            Mediation.ShowRewardVideo(Mediation.ad_gameOverRwd, (finish) =>
            {
                if (finish)
                {
                    // Example: a total of 30 with a multiplier of 3 adds 90 coins, on top of the
                    // bonuses paid in Init. An unfinished video pays nothing and leaves the popup
                    // open.
                    SaveData.playerData.AddCoin(total * ScriptableSingleton<GameConfig>.Instance.LevelRewardMultiplier);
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
        Mediation.ShowLorbetraAd(Mediation.hide_gameOver);
    }
}
