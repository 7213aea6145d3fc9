/*
 * Drives the cup selection screen: Start loads the cup list into the scroller, wires the arrow
 * buttons and opens on a not-yet-used cup or else the one in use. Every selection change runs
 * onSelectChanged, which reads the cup's config and saved reward state, fills the name,
 * description, price or progress widgets and rebinds the choose button. That button unlocks by
 * coins, gems, rewarded ad or free grant, or makes an unlocked cup the one in use, and each
 * success redraws the panel through curIndex. Jump2RecentUse reapplies the same opening rule on
 * request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class CupView : IFancyScrollView
{
    #region 生命周期函数
    [SerializeField]
    private Sprite adIcon;
    [SerializeField]
    private Sprite gemIcon;
    [SerializeField]
    private Sprite coinIcon;
    [SerializeField] CupUIScrollView scrollView;
    [SerializeField] Text curCupInfo;
    [SerializeField] Text curDesc;
    [SerializeField] Text curName;
    [SerializeField] Text curInfo;
    [SerializeField] Button left;
    [SerializeField] Button right;
    [SerializeField] Button chooseBtn;
    [SerializeField] Slider proceed;
    [SerializeField] Text proceedText;
    [SerializeField] Image btnIcon;
    /// <summary>
    /// Index of the cup last drawn in the detail panel; button and ad callbacks redraw from this
    /// field rather than from an index they captured.
    /// </summary>
    int curIndex;
    void Start()
    {
        left.onClick.AddListener(() =>
        {
            AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
            scrollView.OnSelectLeft();
        });
        right.onClick.AddListener(() =>
        {
            AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
            scrollView.OnSelectRight();
        });


        int cupCount = CupSets.Instance.cupSets.Count;
        List<CupConfig> cupDatas = CupSets.Instance.cupSets;
        scrollView.UpdateData(cupDatas);
        // The selection callback is registered after the data is loaded, so later arrow clicks and
        // swipes refresh the panel.
        scrollView.OnSelectionChanged(onSelectChanged);
        var indexToDis = 0;
        // Open on the first cup still flagged as not used by the red-point manager; with none
        // flagged, fall back to the list position of the cup in use.
        if (!checkIfHasNotUsed(out indexToDis))
        {
            indexToDis = CupSets.Instance.GetIndexOf(SaveData.playerData.RecentUsingCupId);
        }

        scrollView.Jump2(indexToDis);
        // Fills the detail panel for the starting index directly after the jump.
        onSelectChanged(indexToDis);
    }

    /// <summary>
    /// Returns true and the list position of the first cup id flagged not used; with no flagged ids
    /// it returns false and index 0. Ids are kept as strings, so int.Parse throws on a non-numeric
    /// entry.
    /// </summary>
    bool checkIfHasNotUsed(out int _index)
    {
        bool _hasnot = false;
        int _findOut = 0;
        var notused = RedPointMgr.Instance.NotUsedIds(RedPointMgr.cupId);
        if (notused.Count > 0)
        {
            int _notUsedId = int.Parse(notused[0]);
            var _cupIndex = CupSets.Instance.GetIndexOf(_notUsedId);
            _hasnot = true;
            _findOut = _cupIndex;
        }
        _index = _findOut;
        return _hasnot;
    }



    /// <summary>
    /// Redraws the detail panel for the cup at this list position and rebinds the choose button to
    /// act on that cup's saved state.
    /// </summary>
    void onSelectChanged(int index)
    {
        int useId = SaveData.playerData.RecentUsingCupId;
        CupConfig cup = CupSets.Instance.GetCupConfigByIndex(index);
        int cupId = cup.Id;
        IRewardSaveData rwdSave = SaveData.playerData.GetCupSaveById(cupId);
        curName.text = cup._name;
        curDesc.text = cup.unlockDesc;
        curInfo.text = cup.info;
        // Defaults are reset first (progress hidden, button and price shown, slider at zero) so
        // each branch below only changes what differs for its state.
        proceed.gameObject.SetActive(false);
        chooseBtn.gameObject.SetActive(true);
        curCupInfo.gameObject.SetActive(true);
        proceed.value = 0;
        switch (rwdSave.state) {
            case RewardStates.locked:
                btnIcon.gameObject.SetActive(true);
                // For a locked cup the unlock type picks the widgets: coin and gem show the price
                // with a matching icon, while box, score, game-count, sign-in and ad types hide
                // the choose button.
                switch (cup.unlockWay.unlockType) {
                    case UnlockType.coin:    // 金币
                        curCupInfo.text = $"{cup.cost}";
                        btnIcon.sprite = coinIcon;
                        break;
                    case UnlockType.gem:    // 钻石
                        curCupInfo.text = $"{cup.cost}";
                        btnIcon.sprite = gemIcon;
                        break;
                    case UnlockType.Box:    // box
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(false);
                        break;
                    case UnlockType.score:    // 得分
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        // The cast keeps the ratio fractional: a best score of 300 against a cost
                        // of 1000 gives 0.3 and the label 300/1000, where integer division would
                        // give 0.
                        proceed.value = (float)SaveData.playerData.BestScore / cup.cost;
                        proceedText.text = $"{SaveData.playerData.BestScore}/{cup.cost}";
                        break;
                    case UnlockType.gameTimes:    // 打开游戏次数
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceedText.text = $"{SaveData.playerData.GameTimes}/{cup.cost}";
                        proceed.value = (float)SaveData.playerData.GameTimes / cup.cost;
                        break;
                    case UnlockType.signInTimes:    // 每日签到次数
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceedText.text = $"{SaveData.playerData.SignInGameTimes}/{cup.cost}";
                        proceed.value = (float)SaveData.playerData.SignInGameTimes / cup.cost;
                        break;
                    case UnlockType.ad:    // 看广告
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceedText.text = $"{SaveData.playerData.watchedAdTimes}/{cup.cost}";
                        proceed.value = (float)SaveData.playerData.watchedAdTimes / cup.cost;
                        break;
                    // Any other unlock type, such as Free, hides the icon and shows the in-use
                    // label if this is the current cup, else the use label.
                    default:
                        btnIcon.gameObject.SetActive(false);
                        if (useId == cupId) {
                            curCupInfo.text = "使用中";
                        }
                        else {
                            curCupInfo.text = "去使用";
                        }
                        break;
                }
                // Resizes the icon to its sprite; it runs for every locked cup, including types
                // that hid the icon.
                btnIcon.SetNativeSize();
                break;
            // A cup waiting for an ad shows the ad icon and hides the price text.
            case RewardStates.waitingAd2Unlock:
                btnIcon.gameObject.SetActive(true);
                btnIcon.sprite = adIcon;
                curCupInfo.gameObject.SetActive(false);
               
                break;
            case RewardStates.unlocked:
                btnIcon.gameObject.SetActive(false);
                if (useId == cupId)
                {
                    curCupInfo.text = "使用中";
                }
                else
                {
                    curCupInfo.text = "去使用";
                }
                break;
        }

        curIndex = index;
        // Clearing first keeps exactly one handler, for the cup now shown; without it each
        // selection would stack another handler on the button.
        chooseBtn.onClick.RemoveAllListeners();
        chooseBtn.onClick.AddListener(() =>
        {
            AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
            // The state is read from the captured save object when clicked, not when the panel was
            // drawn.
            switch (rwdSave.state)
            {
                default:
                    break;
                case RewardStates.locked:
                    CupConfig choose = CupSets.Instance.GetCupConfig(cupId);
                    UnlockByType(choose, cupId);
                    break;
                case RewardStates.waitingAd2Unlock:
                    // The rewarded video plays only when ready; the cup unlocks only if the
                    // callback reports it finished, otherwise nothing changes.
                    if (Mediation.IsRewardVideoVisible(Mediation.ad_skin))
                    {
                        Mediation.ShowRewardVideo(Mediation.ad_skin, finish =>
                        {
                            if (finish)
                            {
                                SaveData.playerData.UnlockCup(cupId);
                                onSelectChanged(curIndex);
                            }

                        });
                    }
                    else
                    {
                        PopupTips.ShowAdNotReady();
                    }
                    break;
                case RewardStates.unlocked:
                    // Makes this cup the one in use, clears its red-point flag, refreshes all red
                    // points and redraws so the label switches to in use.
                    SaveData.playerData.ChooseCup(cupId);
                    RedPointMgr.Instance.RemoveId(RedPointMgr.cupId, cupId);
                    RedPointMgr.Instance.UpdateRedPoints();
                    onSelectChanged(curIndex);

                    break;
            }
        });
    }

    /// <summary>
    /// Coin and gem unlocks are paid here; the balance is checked before the cost is deducted and
    /// the cup unlocked. A free cup unlocks at once; other types do nothing on click.
    /// </summary>
    void UnlockByType(CupConfig choose, int cupId) {
        int cost = choose.cost;
        switch (choose.unlockWay.unlockType) {
            case UnlockType.coin:         // 用金币买
                // A balance equal to the cost is enough: 100 coins buy a 100-coin cup and leave 0.
                if (SaveData.playerData.Coin >= cost) {
                    SaveData.playerData.DeductCoin(cost);
                    SaveData.playerData.UnlockCup(cupId);
                    // Redraw so the panel and button reflect the unlocked state.
                    onSelectChanged(curIndex);
                }
                else {
                    PopupTips.Show("金币不足");
                }
                break;
            case UnlockType.gem:          // 用钻石买
                if (SaveData.playerData.Gem >= cost) {
                    SaveData.playerData.DeductGem(cost);
                    SaveData.playerData.UnlockCup(cupId);
                    onSelectChanged(curIndex);
                }
                else {
                    PopupTips.Show("钻石不足");
                }
                break;
            // Free cups unlock with no payment check.
            case UnlockType.Free:
                SaveData.playerData.UnlockCup(cupId);
                onSelectChanged(curIndex);
                break;
            default:
                break;
        }
    }

    public void OnEnable() {
    }
    #endregion

	/// <summary>
	/// Uses the same opening rule as Start but only scrolls; it does not call onSelectChanged
	/// itself.
	/// </summary>
	public override void Jump2RecentUse(){
		int indexToDis = 0;
        if(!checkIfHasNotUsed(out indexToDis))
        {

		    indexToDis = CupSets.Instance.GetIndexOf(SaveData.playerData.RecentUsingCupId);
        }
		scrollView.Jump2(indexToDis);
	}
}
