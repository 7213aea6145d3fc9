/*
 * Holds a run's day, score and coin totals and drives each frame of play by ticking the bar and
 * the board. It ends the day once the board reports its level finished and the bar reports its
 * work finished. A finished day advances when the score reached the target; otherwise it offers
 * one continue before ending the run. State is loaded from a save in Start and written back on
 * leaving to the menu or losing focus, ending the run deletes that save, and score, target and day
 * changes are announced through GameEventCenter.
 */
using UnityEngine;

public class GameLogic : SingletonMono<GameLogic>
{
    private int CurrentDay = 1;

    private int CurrentScore;
    private int TargetScore;
    private bool isContinued;
    /// <summary>
    /// Score at the start of the current day; ContinueGame restores it so that a retried day earns
    /// its points again.
    /// </summary>
    private int OriginalLevelScore;
    private int CurrentCoin;
    private bool gameFinished = false;
    /// <summary>
    /// Once set, Update skips all ticking. It is set when the run ends or the player leaves for the
    /// menu.
    /// </summary>
    private bool stopGame = false;
    private bool isPassLevel = false;
    bool hasGetSpecial = false;
    private float adpropTimer;

    void Start()
    {
        adpropTimer = 0;
        isPassLevel = false;
        stopGame = false;
        gameFinished = false;
        CurrentDay = 1;
        CurrentCoin = 0;
        CurrentScore = 0;
        hasGetSpecial = false;
        // A save restores day, coin, score and board; otherwise the run starts at day 1 with a
        // fresh layout.
        if (SaveData.IfHasGameDataSave())
        {
            GameSave gameSave = SaveData.LoadGameData();
            CurrentDay = gameSave.day;
            CurrentCoin = gameSave.coin;
            CurrentScore = gameSave.score;
            SingletonMono<PopstarLogic>.Instance.InitLayout(gameSave.blockSave);
        }
        else
        {
            CurrentDay = 1;
            CurrentCoin = 0;
            CurrentScore = 0;
            SingletonMono<PopstarLogic>.Instance.InitLayout(null);
        }
        TargetScore = CalculateTargetScore(CurrentDay);
        OriginalLevelScore = CurrentScore;
        // The costume's start bonus is granted only for a new run, not when resuming a save.
        if (!SaveData.IfHasGameDataSave())
        {
            int roleId = SaveData.playerData.RecentUsingCostumeId;
            int startScore = ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(roleId).GetStartGameScore();
            if (startScore > 0)
            {
                GameEventCenter.Broadcast(Event_Type.GameStartPlusScore, startScore);
                PlusScore(startScore);
            }
        }
        // InitBar runs after the start bonus and before the score, target and day are broadcast.
        SingletonMono<BarLogic>.Instance.InitBar();
        GameEventCenter.Broadcast(Event_Type.GameCurrentScore, CurrentScore);
        GameEventCenter.Broadcast(Event_Type.GameTargetScore, TargetScore);
        GameEventCenter.Broadcast(Event_Type.GameDay, CurrentDay);
        
    }

    private void Update()
    {
        if (stopGame)
        {
            return;
        }
        float _deltaTime = Time.deltaTime;
        SingletonMono<BarLogic>.Instance.UpdateWork(_deltaTime);
        SingletonMono<PopstarLogic>.Instance.UpdatePopstar(_deltaTime);

        if (!gameFinished)
        {
            CheckAdPropTime(_deltaTime);
            if (SingletonMono<PopstarLogic>.Instance.LevelFinished() && SingletonMono<BarLogic>.Instance.WorkFinished())
            {
                gameFinished = true;
                LevelFinish();
            }
        }
    }

    /// <summary>
    /// The timer keeps growing while another popup is open, so the ad popup appears as soon as
    /// nothing else is showing. It is reset only when the ad popup actually opens.
    /// </summary>
    private void CheckAdPropTime(float _deltaTime)
    {
        adpropTimer += _deltaTime;
        if (adpropTimer >= ScriptableSingleton<GameConfig>.Instance.AdPropInterval)
        {
            if (!PopupWindowUI.instance.IsShowing())
            {
                adpropTimer = 0;
                Popup.Show<AdForToolPopup>(PopupIDs.AdProp).Init();                
            }            
        }
    }

    public int GetCurrentDay()
    {
        return CurrentDay;
    }

    public void PlusScore(int _amount)
    {
        Debug.Log("PlusScore");
        CurrentScore += _amount;
        // isPassLevel makes the pass notice fire once per day even as the score keeps rising.
        if (!isPassLevel && CurrentScore >= TargetScore)
        {
            isPassLevel = true;
            GameEventCenter.Broadcast(Event_Type.GamePassLevel, 1);
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.passLevelAudio);
        }
        GameEventCenter.Broadcast(Event_Type.GameCurrentScore, CurrentScore);
    }

    public void PlusCoin(int _amount)
    {
        CurrentCoin += _amount;
        SaveData.playerData.AddCoin(_amount);
    }

    public int GameCoin()
    {
        return CurrentCoin;
    }

    public void GetSpecial()
    {
        hasGetSpecial = true;
    }

    public bool IsGetSpecial()
    {
        return hasGetSpecial;
    }

    /// <summary>
    /// Fills the settlement and returns the run's total coin payout. The costume and deco bonuses
    /// are both based on the base coin and rounded up: base 100, extra profit 0.2, 3 unlocked decos
    /// and incomeAddition 0.05 give 100 + 20 + 15 = 135.
    /// </summary>
    public int GameCoinSettlement(ref PopUpGameOver.Settlement settlement)
    {
        int roleId = SaveData.playerData.RecentUsingCostumeId;
        RoleConfig config = ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(roleId);
        settlement.coin = this.GameCoin();
        float extraProfit = config.GetExtraProfit();
        settlement.skinCoin = Mathf.CeilToInt(settlement.coin * extraProfit);
        int total = settlement.coin + settlement.skinCoin;
        settlement.extraCoin = Mathf.CeilToInt(settlement.coin * SaveData.playerData.GetAllUnlockedDecoCount() * ScriptableSingleton<GameConfig>.Instance.incomeAddition);
        return total + settlement.extraCoin;
    }

    public int GameScore()
    {
        return CurrentScore;
    }

    public bool IsGameFinished()
    {
        return gameFinished;
    }

    public void LevelFinish()
    {
        Debug.Log("Level Finish");
        if (CurrentScore >= TargetScore)
        {
            NextLevel();
        }
        else
        {
            GameOver();
        }
    }

    /// <summary>
    /// Days 1 to 6 use the fixed table; later days use 5d(3d + 367) − 50. For example, day 7 gives
    /// 35 × 388 − 50 = 13530, above day 6's 11500.
    /// </summary>
    private int CalculateTargetScore(int _level)
    {
        int defaultTargetScore = 3000;
        if (_level == 1)
        {
            defaultTargetScore = 1000;
        }
        else if (_level == 2)
        {
            defaultTargetScore = 2500;
        }
        else if (_level == 3)
        {
            defaultTargetScore = 4500;
        }
        else if (_level == 4)
        {
            defaultTargetScore = 7000;
        }
        else if (_level == 5)
        {
            defaultTargetScore = 9000;
        }
        else if (_level == 6)
        {
            defaultTargetScore = 11500;
        }
        else {
            defaultTargetScore = 5 * _level * (3 * _level + 367) - 50;
        }
        
        return defaultTargetScore;
    }

    private void GameOver()
    {
        // isContinued is never cleared afterwards, so only one continue is offered per run.
        if (isContinued == false)
        {
            Popup.ShowEnQueue<PopUpContinueGame>(PopupIDs.ContinueGame, null);
        }
        else
        {
            FinishGame();
        }
    }

    /// <summary>
    /// Retries the current day: the score goes back to the day's starting value, and the bar and
    /// board are rebuilt from scratch.
    /// </summary>
    public void ContinueGame()
    {
        isContinued = true;
        gameFinished = false;
        CurrentScore = OriginalLevelScore;
        SingletonMono<BarLogic>.Instance.InitBar();
        SingletonMono<PopstarLogic>.Instance.InitLayout(null);
        GameEventCenter.Broadcast(Event_Type.GameCurrentScore, CurrentScore);
    }

    /// <summary>
    /// Ends the run: stopGame halts Update, the player data is told the game finished, and the save
    /// is deleted so the next Start begins a new run. The board, bar, tips and effects are then
    /// cleared, and the callback given to the game-over popup loads the main scene.
    /// </summary>
    public void FinishGame()
    {
        
        EventPush.LogEvent("Event_GameOverLevel", CurrentDay.ToString());
        EventPush.LogEvent("Event_GameOverScore", CurrentScore.ToString());
        stopGame = true;
        SaveData.playerData.FinishGame();
        SaveData.ClearGameSaveData();
        ClearGame();
        Popup.ShowEnQueue<PopUpGameOver>(PopupIDs.GameOver, delegate
        {
            SceneTransition.Instance.PlayTransition("MainScene");
        }).Init();
    }

    private void ClearGame()
    {
        SingletonMono<PopstarLogic>.Instance.ClearLayout();
        SingletonMono<BarLogic>.Instance.ClearWork();
        PopupTips.Instance.KillAll();
        FXController.Instance.KillAllEffect();
    }

    public void BackToMenu()
    {
        // Save must come before ClearGame because it reads the board layout that ClearGame
        // removes.
        Save();
        stopGame = true;
        ClearGame();
        SceneTransition.Instance.PlayTransition("MainScene");
    }

    /// <summary>
    /// The score carries into the new day and becomes its restore point, while the pass and special
    /// flags reset for the day.
    /// </summary>
    public void NextLevel()
    {
        Debug.Log("Next Level");
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.passLevelAudio);
        hasGetSpecial = false;
        isPassLevel = false;
        CurrentDay++;
        gameFinished = false;
        TargetScore = CalculateTargetScore(CurrentDay);
        OriginalLevelScore = CurrentScore;
        SingletonMono<PopstarLogic>.Instance.InitLayout(null);
        SingletonMono<BarLogic>.Instance.InitBar();
        PopupTips.Show(new PoptipsParam(PopupTips.Tips_NextLevel, "目标:" + TargetScore)
        { destroyTime = 1.2f, rectlocalPos = Vector2.up });
        GameEventCenter.Broadcast(Event_Type.GameTargetScore, TargetScore);
        GameEventCenter.Broadcast(Event_Type.GameDay, CurrentDay);
        GameEventCenter.Broadcast(Event_Type.GamePassLevel, 0);

        // The mediation callback decides whether to offer the ad popup, which opens only when no
        // other popup is showing.
        Mediation.isLevelCompleteShowDialog(CurrentDay.ToString(), delegate (bool isShow)
        {
            if (isShow)
            {
                if (!PopupWindowUI.instance.IsShowing())
                {
                    Popup.Show<AdForToolPopup>(PopupIDs.AdProp).Init();
                }
            }
        });
    }

    public void Save()
    {
        SaveData.SaveGameData(new GameSave(SingletonMono<PopstarLogic>.Instance.GetLayoutData(), CurrentScore, CurrentDay, CurrentCoin));
    }

    /// <summary>
    /// Saves when the app loses focus, but not after the day has ended or the game was stopped
    /// (game over, back to menu), whose board is already cleared.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            if (!gameFinished && !stopGame)
                Save();
        }
    }
}
