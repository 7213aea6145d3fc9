/*
 * Runs the main menu panel. Start applies the saved volumes, checks the unlock rewards, and starts
 * a box countdown when boxes are locked and no timer is running. Each frame, Update shows either
 * that countdown or a ready label with a playing icon animation. The buttons lead to popups,
 * scenes, ads and world changes. While the panel is enabled it listens for coin and world events
 * to show or hide a hint finger, and refreshUI dims and locks the buttons on worlds that are not
 * unlocked.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : Panel
{
    [SerializeField] RectTransform tests;
    [SerializeField] Camera uicam;
    [SerializeField] private Text boxTimer;
    [SerializeField] private Text decoProceed;
    [SerializeField] CanvasGroup blackOverlay;
    [SerializeField] CanvasGroup btnsUI;
    [SerializeField] private DOTweenAnimation boxIconAnimation;
    [SerializeField] private GameObject finger;
    /// <summary>
    /// Set at the end of Start. The first OnEnable runs before Start, so it skips refreshUI, and
    /// Start does that refresh itself.
    /// </summary>
    bool initialized;
    /// <summary>
    /// Counts consecutive frames in which a box can be unlocked. Only the frame where it is still 0
    /// plays the animation, sets the label and updates red points, so those run once per change to
    /// ready rather than every frame.
    /// </summary>
    int sendUnlockBoxMessage = 0;

    void Start()
    {
        AudioPlayer.instance.SetMusicVolume(SaveData.playerData.musicVolume);
        AudioPlayer.instance.SetEffectVolume(SaveData.playerData.effectVolume);
        refreshUI();
        SaveData.playerData.CheckUnlockRwd(UnlockType.signInTimes);
        SaveData.playerData.CheckUnlockRwd(UnlockType.score);
        SaveData.playerData.CheckUnlockRwd(UnlockType.gameTimes);
        initialized = true;
        // If boxes are locked but no countdown is running, a new countdown of
        // GameConfig.BoxOpenTime starts and the panel redraws.
        if (SaveData.playerData.boxSave.lockedBox > 0 && !SaveData.playerData.IsCountTime())
        {
            SaveData.playerData.OpenBox(GameConfig.Instance.BoxOpenTime);
            refreshUI();
        }
        
        // Runs after the reward checks and the box timer start, so the red points reflect that
        // state.
        RedPointMgr.Instance.UpdateRedPoints();
    }
    void OnEnable()
    {
        if (initialized)
        {
            refreshUI();
        }
        // Each listener added here is removed in OnDisable, so the hint finger only reacts while
        // this panel is enabled.
        GameEventCenter.AddListener(Event_Type.PlayerAssetChange, ifEnoughCoin);
        GameEventCenter.AddListener<int>(Event_Type.ChangeWorld, onChangeWorldCheck);
        GameEventCenter.AddListener(Event_Type.NotEnoughCoin, notEnoughCoin);
    }

    void Update()
    {
        // With no locked boxes the timer text is cleared, but the checks below still run in the
        // same frame.
        if (SaveData.playerData.boxSave.lockedBox <= 0)
        {
            boxTimer.text = "";
            sendUnlockBoxMessage = 0;
        }
        if (SaveData.playerData.IfCanUnlockBox())
        {
            if (sendUnlockBoxMessage == 0)
            {
                boxIconAnimation.DOPlay();
                boxTimer.text = "打开";
                RedPointMgr.Instance.UpdateRedPoints();
            }

            // Returning here skips the rewind below, so the icon keeps animating while a box is
            // ready.
            sendUnlockBoxMessage++;
            return;
        }
        // Runs every frame a box is not ready, holding the icon at its starting pose.
        boxIconAnimation.DORewind();
        boxIconAnimation.DOPause();

        sendUnlockBoxMessage = 0;
        if (SaveData.playerData.IsCountTime())
        {
            // Remaining time is the stored box timestamp minus the validated real time. For
            // example, 1 h 2 m 3 s left displays as 01:02:03.
            TimeSpan timeSpan = Helper.GetTime(SaveData.playerData.boxSave.getBoxTimeStamp) - TimeValidator.Instance.GetRealTime();
            boxTimer.text =  timeSpan.ToString(@"hh\:mm\:ss");
            sendUnlockBoxMessage = 0;
        }
    }

    
    
    public void OnClickStore()
    {
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        // Init is called on the popup instance that ShowEnQueue returns.
        var st = Popup.ShowEnQueue<StorePopUp>(PopupIDs.Store);
        st.Init(1);
    }

    public void OnClickDeco()
    {
        // The tutorial step is marked passed before the world check, so it counts even when the
        // world is locked.
        Tutorial.Instance.PassDecoTut();
        Mediation.ShowLorbetraAd(Mediation.show_Upgrade);
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        // The decoration panel opens only for an unlocked world. Tutorial.ShowNext is passed as
        // the callback of EnableScene.
        if (SaveData.playerData.IfUnlockWorldId(DecorationManager.Instance.CurrentWorldIndex))
        {
            UIController.Instance.EnableScene(Panel_ID.UI_Deco, () => Tutorial.Instance.ShowNext());
                       return;
        }

        PopupTips.Show("请先完成上一场景所有升级");
    }

    public void OnClickChangeWorldBtn(int dir)
    {
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        GameEventCenter.Broadcast(Event_Type.ChangeWorld, dir);
        // Redraws the progress text and overlay for the current world index.
        refreshUI();
    }
    
    public void OnClickStartGame()
    {
        Tutorial.Instance.PassStartGame();
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        // With a saved game in progress, a query popup opens instead. The scene transition and
        // start event happen only on a fresh start.
        if (SaveData.IfHasGameDataSave())
        {
            Popup.Show<QueryPopup>(PopupIDs.Query);
            return;
        }

        SceneTransition.Instance.PlayTransition(SceneTransition.GameScene);
        EventPush.LogEvent("Event_GameStart", "");
    }

    public void OnClickCostume()
    {
        Mediation.ShowLorbetraAd(Mediation.show_Skin);
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        UIController.Instance.EnableScene(Panel_ID.UI_Role_Cup_Pet);
        // Moves the decoration by +1. Role_Cup_PetUI.OnClickClose moves it by -1, so the two calls
        // pair.
        DecorationManager.Instance.Move(1);
    }
    
    public void OnClickBox()
    {
        Mediation.ShowLorbetraAd(Mediation.show_treasureBox);
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        var boxesPopup = Popup.ShowEnQueue<BoxesPopup>(PopupIDs.Box, 
            ()=>
            {
                Debug.Log("closed box popup ");
            });
        boxesPopup.Init();
    }

    public void OnClickSetting()
    {
        Mediation.ShowLorbetraAd(Mediation.show_setting);
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        Popup.Show<SettingPopup>(PopupIDs.Setting);
    }

    /// <summary>
    /// Progress is the sum of the world's deco levels for ids 1 and 2 over a fixed 10, so levels 3
    /// and 4 show 7/10. On a locked world the overlay is activated and faded in while the buttons
    /// become non-interactive and fade out over 0.5 s. On an unlocked world the overlay object is
    /// deactivated at once, and the buttons fade back in and accept input again.
    /// </summary>
    void refreshUI()
    {
        int worldId = DecorationManager.Instance.CurrentWorldIndex;
        int foodDecoLevel = SaveData.playerData.GetDecoLevelById(worldId, 1);
        int skinDecoLevel = SaveData.playerData.GetDecoLevelById(worldId, 2);
        int maxLevel = 10;
        decoProceed.text = $"{foodDecoLevel + skinDecoLevel}/{maxLevel}";

        bool show = SaveData.playerData.IfUnlockWorldId(worldId);
        blackOverlay.gameObject.SetActive(!show);
        if (!show)
        {
            blackOverlay.DOFade(1, 0.5f);
            btnsUI.interactable = false;
            btnsUI.DOFade(0, 0.5f);
        }
        else
        {
            blackOverlay.DOFade(0, 0.5f);
            btnsUI.interactable = true;
            btnsUI.DOFade(1, 0.5f);
        }
    }

    void OnDisable()
    {
        GameEventCenter.RemoveListener(Event_Type.PlayerAssetChange,ifEnoughCoin);
        GameEventCenter.RemoveListener<int>(Event_Type.ChangeWorld,onChangeWorldCheck);
        GameEventCenter.RemoveListener(Event_Type.NotEnoughCoin, notEnoughCoin);
    }

    /// <summary>
    /// The world id is ignored; the coin check always reads the current world index.
    /// </summary>
    void onChangeWorldCheck(int id)
    {
        ifEnoughCoin();
    }

    /// <summary>
    /// Only hides the finger. It is shown only by the NotEnoughCoin event.
    /// </summary>
    void ifEnoughCoin(){
        if (enoughCoinBuild()) {
            finger.SetActive(false);
        }
    }

    void notEnoughCoin()
    {
        finger.SetActive(true);
    }

    /// <summary>
    /// Checks deco ids 1 and 2 in turn, looking up the config for each one's next level. A missing
    /// config means no next level and returns true at once. Non-coin unlocks are skipped, and a
    /// coin unlock gives true only when its Cost is strictly below the coins held. With 100 coins,
    /// a next level costing 100 gives false, and one costing 50 gives true.
    /// </summary>
    bool enoughCoinBuild() {
        var result = false;
        var coinAmount = SaveData.playerData.Coin;
        
        var worldId = DecorationManager.Instance.CurrentWorldIndex;
        for (int i = 1; i<=2 ; i++) {
            
            var nextLevel = SaveData.playerData.GetDecoLevelById(worldId, i) + 1;
            var config = WorldSets.Instance.GetCurrentWorldDecoConfig(i,nextLevel);
            if (config == null)
            {
                result = true;
                break;
            }

            if (config.unlockType != UnlockType.coin)
            {
                continue;               
            }
            
            result = config.Cost < coinAmount;
            if (result)
            {
                break;
            }
        }

        return result;
    }

    void OnGUI()
    {
      
    }
}
