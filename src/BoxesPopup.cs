/*
 * Drives the box popup from the saved state in SaveData.playerData.boxSave. It shows box slots for
 * the locked count and starts a countdown when a locked box has none running. It ticks a countdown
 * label once per second and switches the action button between its open, ad speed-up and plain
 * states. Opening hides the popup, queues a reward popup with freshly rolled rewards and records
 * the unlock. Speeding up plays a rewarded video and shortens the wait only when the video reports
 * it finished. Closing the popup requests an ad through Mediation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BoxesPopup : PopupWindowContainer
{
    [SerializeField] private GameObject[] boxes;
    [SerializeField] private Text countTime;
    [SerializeField] private Text btnText;
    [SerializeField] private GameObject countObjs;
    [SerializeField] private GameObject AdIcon;
    
    /// <summary>
    /// Seconds until the next countdown label refresh. It starts at 0, so the first counting frame
    /// updates the label at once, and after that it updates every second.
    /// </summary>
    private float _timer;
    private bool initialized;
    public void Init()
    {
    }
    private void Start()
    {
       
        init();
        refreshUI();


        initialized = true;
    }

    private void OnEnable()
    {
        // Skipped on first activation because OnEnable runs before Start, which already calls
        // init; later re-enables rebuild the slots.
        if (initialized)
            init();
    }

    private void OnDisable()
    {
        // Every slot is hidden on disable so the next init activates slots from a blank state.
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].gameObject.SetActive(false);
        }
    }

    private void init()
    {
        int lockedBox = SaveData.playerData.boxSave.lockedBox;
        // Activates lockedBox - 1 slots from index 0; e.g. lockedBox 3 turns on slots 0 and 1.
        for (int i = 0; i < lockedBox - 1; i++)
        {
            boxes[i].gameObject.SetActive(true);
        }

        // The countdown group is visible only while at least one box is locked.
        countObjs.SetActive(lockedBox > 0);
    }

    private void Update()
    {
        //解锁中检查条件
        if (SaveData.playerData.boxSave.lockedBox > 0 && !SaveData.playerData.IsCountTime())
        {
            // A locked box with no countdown running gets one started with GameConfig.BoxOpenTime,
            // and the button is refreshed to match.
            SaveData.playerData.OpenBox(ScriptableSingleton<GameConfig>.Instance.BoxOpenTime);
            refreshUI();
        }

        
        // The ready-to-open state wins over counting, and the label is pinned to zero while the
        // box waits to be opened.
        if (SaveData.playerData.IfCanUnlockBox())
        {
            btnText.text = "打开";
            countTime.text = "00:00:00";
        }
        else if (SaveData.playerData.IsCountTime())
        {
            _timer -= Time.deltaTime;
            if (_timer < 0)
            {
                _timer = 1f;
                var lockedTime = SaveData.playerData.boxSave.getBoxTimeStamp;
                // Remaining time is the saved timestamp converted by Helper.GetTime minus the time
                // from TimeValidator. The hh:mm:ss format drops whole days, so 26 hours shows as
                // 02:00:00.
                TimeSpan timeSpan = Helper.GetTime(lockedTime) - TimeValidator.Instance.GetRealTime();
                countTime.text = timeSpan.ToString(@"hh\:mm\:ss");
            }
        }
    }

    /// <summary>
    /// 点击的是主/游戏界面的打开按钮
    /// </summary>
    public void OnClickOpen()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        //检查是否倒计时完毕
        if (SaveData.playerData.IfCanUnlockBox())
        {
            // Rewards are rolled once, so the same list is both shown in the reward popup and
            // passed to UnlockBox.
            Popup.Hide();
            var boxRwds = ScriptableSingleton<BoxRwdSets>.Instance.GetBoxRwds();
            Popup.ShowEnQueue<BoxRwdPopup>(PopupIDs.BoxRwd).Init(boxRwds);
            SaveData.playerData.UnlockBox(boxRwds);
            refreshUI();
        }
        else
        {
            //检查看广告是否可以加速
            if (SaveData.playerData.boxSave.lockedBox > 0)

            {
                // Speed-up needs a locked box and a ready rewarded video; otherwise the not-ready
                // tip is shown.
                if (Mediation.IsRewardVideoVisible(Mediation.ad_speedUpBox))
                {
                    Mediation.ShowRewardVideo(Mediation.ad_speedUpBox, (finish) =>
                    {
                        if (finish)
                        {
                            // SpeedUpTime is multiplied by 60 before use, so a configured 5 passes
                            // 300.
                            SaveData.playerData.SpeedUpBoxOpen(ScriptableSingleton<GameConfig>.Instance.SpeedUpTime * 60);

                            refreshUI();
                        }
                    });
                }
                else
                {
                    PopupTips.ShowAdNotReady();
                }
            }
            else
            {
                // With no locked box the click only refreshes the button state.
                refreshUI();
            }
        }
    }


    
    //可解锁
    //正在倒计时
    //没倒计时
    private void refreshUI()
    {
        // The ad icon appears only in the counting state, where a click runs the ad speed-up in
        // OnClickOpen. The ready and idle states show the open label without the icon.
        if (SaveData.playerData.IfCanUnlockBox())
        {
            AdIcon.SetActive(false);
            btnText.text = "打开";
            //计时为0
            countTime.text = "00:00:00";
        }
        else if (SaveData.playerData.IsCountTime())
        {
            AdIcon.SetActive(true);
            btnText.text = "加速打开";
        }
        else
        {
            if (!SaveData.playerData.IsCountTime())
            {
                AdIcon.SetActive(false);
                btnText.text = "打开";
            }
        }
    }
    
    /// <summary>
    /// Public entry so other code can refresh the button state.
    /// </summary>
    public void RefreshUI()
    {
        refreshUI();
    }


    public override void OnPopupClosed()
    {
        base.OnPopupClosed();
        // The base close handling runs first, then the ad request.
        OnClosed();
    }

    private void OnClosed()
    {
        Mediation.ShowLorbetraAd(Mediation.hide_treasureBox);
    }
}
