/*
 * Role skin selector: a scroll view of RoleSets entries whose selected item drives the name,
 * description, unlock progress and a single choose button. onSelectChanged rebuilds all of that
 * from the saved reward state and rebinds the button. Each unlock or switch path calls it again
 * with curIndex, so the view follows the new state. On opening, the first role the red-point
 * manager lists as not used is selected, falling back to RecentUsingCostumeId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoleView : IFancyScrollView
{
    [SerializeField] Sprite adIcon;
    [SerializeField] Sprite gemIcon;
    [SerializeField] Sprite coinIcon;
    [SerializeField] RoleCostumeScrollView scrollView;
    [SerializeField] Text curCostumeInfo;
    [SerializeField] Text curName;
    [SerializeField] Text curDesc;
    [SerializeField] Text curInfo;
    [SerializeField] Button left;
    [SerializeField] Button right;
    [SerializeField] Button chooseBtn;
    [SerializeField] Slider proceed;
    [SerializeField] Text proceedText;
    [SerializeField] Image btnIcon;
    /// <summary>
    /// A single static callback slot shared by every RoleView, which OnChangeCostumeId overwrites.
    /// </summary>
    static Action<int> OnChangeCostume;

    /// <summary>
    /// Index of the role last drawn by onSelectChanged, reused by the unlock and switch paths to
    /// redraw the same entry.
    /// </summary>
    int curIndex;

    void Start()
    {
        // The arrow buttons only play a click and move the scroll view's selection.
        left.onClick.AddListener(delegate {
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
            scrollView.OnSelectLeft();
        });
        right.onClick.AddListener(delegate {
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
            scrollView.OnSelectRight();
        });

        // Data is loaded and the callback registered before Jump2. onSelectChanged is then called
        // directly, so the panel is filled on opening without relying on the jump.
        scrollView.UpdateData(ScriptableSingleton<RoleSets>.Instance.data);
        scrollView.OnSelectionChanged(onSelectChanged);

        if (!checkIfHasNotUsed(out int index))
        {
            index = SaveData.playerData.RecentUsingCostumeId;
        }
        scrollView.Jump2(index);
        onSelectChanged(index);
    }

    /// <summary>
    /// Returns true with the RoleSets index of the first id in the not-used list. On an empty list
    /// it returns false with index 0. The id is parsed with int.Parse, which throws on non-numeric
    /// text.
    /// </summary>
    bool checkIfHasNotUsed(out int _index)
    {
        bool hasNotUsed = false;
        int index = 0;
        List<string> ids = RedPointMgr.Instance.NotUsedIds(RedPointMgr.roleId);
        if (ids.Count > 0)
        {
            int ccId = int.Parse(ids[0]);
            index = ScriptableSingleton<RoleSets>.Instance.GetIndexOf(ccId);
            hasNotUsed = true;
        }
        _index = index;
        return hasNotUsed;
    }

    public static void OnChangeCostumeId(Action<int> _action)
    {
        OnChangeCostume = _action;
    }

    /// <summary>
    /// Resets the shared widgets to a default first, with progress hidden and the choose button and
    /// info shown. Each state then adjusts only what differs, because the same widgets serve every
    /// role.
    /// </summary>
    void onSelectChanged(int index)
    {
        int recentUsingCostumeId = SaveData.playerData.RecentUsingCostumeId;
        RoleConfig confing = ScriptableSingleton<RoleSets>.Instance.GetRoleConfigByIndex(index);
        int roleId = confing.Id;
        IRewardSaveData rwdSave = SaveData.playerData.GetRoleData(roleId);
        curName.text = confing._name;
        curDesc.text = confing.unlockDesc;
        curInfo.text = confing.info;
        proceed.gameObject.SetActive(false);
        chooseBtn.gameObject.SetActive(true);
        proceed.value = 0f;
        curCostumeInfo.gameObject.SetActive(true);
        switch (rwdSave.state)
        {
            case RewardStates.locked:
                btnIcon.gameObject.SetActive(true);
                // Coin and gem unlocks show the cost beside the matching icon. Score, game-count,
                // sign-in and ad unlocks replace the button with a progress bar.
                switch (confing.unlockWay.unlockType)
                {
                    case UnlockType.coin:
                        curCostumeInfo.text = $"{confing.cost}";
                        btnIcon.sprite = coinIcon;
                        break;
                    case UnlockType.gem:
                        curCostumeInfo.text = $"{confing.cost}";
                        btnIcon.sprite = gemIcon;
                        break;
                    case UnlockType.score:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        // Progress is the current value over the cost, e.g. a best score of 300
                        // against a cost of 1200 gives 0.25 and the label 300/1200.
                        proceed.value = (float)SaveData.playerData.BestScore / confing.cost;
                        proceedText.text = $"{SaveData.playerData.BestScore}/{confing.cost}";
                        break;
                    case UnlockType.gameTimes:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceed.value = (float)SaveData.playerData.GameTimes / confing.cost;
                        proceedText.text = $"{SaveData.playerData.GameTimes}/{confing.cost}";
                        break;
                    case UnlockType.signInTimes:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceed.value = (float)SaveData.playerData.SignInGameTimes / confing.cost;
                        proceedText.text = $"{SaveData.playerData.SignInGameTimes}/{confing.cost}";
                        break;
                    case UnlockType.ad:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceed.value = (float)SaveData.playerData.watchedAdTimes / confing.cost;
                        proceedText.text = $"{SaveData.playerData.watchedAdTimes}/{confing.cost}";
                        break;
                    case UnlockType.Box:
                        break;
                    // Any other unlock type, Free among them, is shown like an unlocked role with
                    // the in-use or use label.
                    default:
                        btnIcon.gameObject.SetActive(false);
                        if (recentUsingCostumeId == roleId)
                        {
                            curCostumeInfo.text = "使用中";
                        }
                        else
                        {
                            curCostumeInfo.text = "去使用";
                        }
                        break;
                }
                btnIcon.SetNativeSize();
                break;
            // Shows only the ad icon, with the cost text hidden.
            case RewardStates.waitingAd2Unlock:
                btnIcon.gameObject.SetActive(true);
                btnIcon.sprite = adIcon;
                curCostumeInfo.gameObject.SetActive(false);
                break;
            case RewardStates.unlocked:
                btnIcon.gameObject.SetActive(false);
                // The label depends on whether this role is the one saved as recently used.
                if (recentUsingCostumeId == roleId)
                {
                    curCostumeInfo.text = "使用中";
                }
                else
                {
                    curCostumeInfo.text = "去使用";
                }
                break;
        }

        curIndex = index;
        // Listeners are cleared first because this method runs on every selection and after every
        // unlock. Without this, one click would run a handler for every earlier selection.
        chooseBtn.onClick.RemoveAllListeners();
        chooseBtn.onClick.AddListener(() =>
        {
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
            // The state is read when the button is clicked, not when the listener was bound.
            var state = rwdSave.state;
            switch (state)
            {
                case RewardStates.locked:
                    RoleConfig choose = ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(roleId);
                    UnlockByType(choose, roleId);
                    break;
                case RewardStates.waitingAd2Unlock:
                    if (Mediation.IsRewardVideoVisible(Mediation.ad_skin))
                    {
                        Mediation.ShowRewardVideo(Mediation.ad_skin, (finish) =>
                        {
                            if (finish)
                            {
                                // After a finished ad the role is unlocked and the same entry is
                                // redrawn from the new save state.
                                SaveData.playerData.UnlockRoleCostume(roleId);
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
                    // Switches to the role, clears its not-used red point and refreshes red
                    // points, then redraws the entry.
                    RoleMgr.Instance.Switch2Role(roleId);
                    RedPointMgr.Instance.RemoveId(RedPointMgr.roleId, roleId);
                    RedPointMgr.Instance.UpdateRedPoints();
                    onSelectChanged(curIndex);
                    break;
            }
        });
    }

    /// <summary>
    /// Coin and gem unlocks are bought here and a free role unlocks at once; other unlock types do
    /// nothing on click.
    /// </summary>
    void UnlockByType(RoleConfig choose, int roleId)
    {
        int cost = choose.cost;

        switch (choose.unlockWay.unlockType)
        {
            case UnlockType.coin:
                // Coins are deducted only when the balance covers the cost. For example, 500 coins
                // against a cost of 300 deducts 300 and unlocks the role, while 200 coins shows a
                // shortage tip and changes nothing.
                if (SaveData.playerData.Coin >= cost)
                {
                    SaveData.playerData.DeductCoin(cost);
                    SaveData.playerData.UnlockRoleCostume(roleId);
                    onSelectChanged(curIndex);
                }
                else
                {
                    PopupTips.Show("金币不足");
                }
                break;
            case UnlockType.gem:
                // The same check for gems, with its own shortage tip.
                if (SaveData.playerData.Gem >= cost)
                {
                    SaveData.playerData.DeductGem(cost);
                    SaveData.playerData.UnlockRoleCostume(roleId);
                    onSelectChanged(curIndex);
                }
                else
                {
                    PopupTips.Show("钻石不足");
                }
                break;
            case UnlockType.Free:
                SaveData.playerData.UnlockRoleCostume(roleId);
                onSelectChanged(curIndex);
                break;
        }
    }

    public void OnEnable()
    {
    }

    /// <summary>
    /// Makes the same choice as Start, a not-yet-used role first and otherwise
    /// RecentUsingCostumeId, then jumps there and redraws.
    /// </summary>
    public override void Jump2RecentUse()
    {
        if (checkIfHasNotUsed(out int index))
        {
            scrollView.Jump2(index);
        }
        else
        {
            index = SaveData.playerData.RecentUsingCostumeId;
            scrollView.Jump2(index);
        }
        onSelectChanged(index);
    }
}
