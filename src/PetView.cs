/*
 * Pet selection page. Start wires the arrow buttons, fills the scroll view with all pets and jumps
 * to the first pet still flagged as not used, or else to the pet in use. onSelectChanged redraws
 * the selected pet's name, price or progress bar and rebinds chooseBtn. The click then acts on the
 * state read at that redraw: buying, unlocking after a finished reward video, or equipping. Each
 * successful action calls onSelectChanged again with curIndex, which redraws the panel and rebinds
 * the button.
 */
using System;
using FancyScrollView;
using UnityEngine;
using UnityEngine.UI;

public class PetView : IFancyScrollView
{
    #region set reward and read

    [SerializeField] private Sprite adIcon;
    [SerializeField] private Sprite gemIcon;
    [SerializeField] private Sprite coinIcon;
    #endregion
    
    [SerializeField] PetUIScrollView scrollView = default;
    [SerializeField] Text curName;
    [SerializeField] Text curDesc;
    [SerializeField] Text curPetInfo;
    [SerializeField] Text curInfo;
    [SerializeField] Slider proceed;
    [SerializeField] Text proceedText;
    [SerializeField] Button left;
    [SerializeField] Button right;
    [SerializeField] Button chooseBtn;
    [SerializeField] Image btnIcon;

    /// <summary>
    /// Replaced by OnChangePetId. Only the last action passed is kept.
    /// </summary>
    static Action<int> OnChangePet;
    /// <summary>
    /// Index of the pet last drawn; the button callbacks use it to redraw after a change.
    /// </summary>
    private int curIndex;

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
        var data = PetSets.Instance.petSets;
        scrollView.UpdateData(data);
        scrollView.OnSelectionChanged(onSelectChanged);
        int value = 0;
        if (!checkIfHasNotUsed(out value))
        {
            value = PetSets.Instance.GetIndexOf(SaveData.playerData.RecentUsingPetId);
        }
        
        scrollView.Jump2(value);
        // Called directly so the panel shows the starting pet's details.
        onSelectChanged(value);
        
    }

    /// <summary>
    /// Reads the red point list of not-used pet ids and parses its first entry as an int. On an
    /// empty list it returns false with index 0.
    /// </summary>
    private bool checkIfHasNotUsed(out int _index)
    {
        bool result = false;
        var index = 0;
        var ids = RedPointMgr.Instance.NotUsedIds(RedPointMgr.petId);
        if (ids.Count > 0)
        {
            var itemId = int.Parse(ids[0]);
            var itemIndex = PetSets.Instance.GetIndexOf(itemId);
            result = true;
            index = itemIndex;
        }

        _index = index;
        return result;
    }
    

    public static void OnChangePetId(Action<int> _action)
    {
        OnChangePet = _action;
    }

    private void onSelectChanged(int index)
    {
        
        int curVal = SaveData.playerData.RecentUsingPetId;
        var choose = PetSets.Instance.GetPetConfigByIndex(index);
        var petID = choose.Id;
        IRewardSaveData rwdSave = SaveData.playerData.GetPetSaveById(petID);
        curName.text = choose._name;
        curDesc.text = choose.unlockDesc;
        curInfo.text = choose.info;

        // Resets the layout each redraw so the previous pet's controls do not linger.
        proceed.gameObject.SetActive(false);
        chooseBtn.gameObject.SetActive(true);
        curPetInfo.gameObject.SetActive(true);
        proceed.value = 0;
        // Locked coin and gem pets show their cost with a matching icon. Box pets hide both the
        // button and the bar. Score, game count, sign-in and ad pets hide the button and show
        // progress as value over cost: a best score of 150 against a cost of 300 gives 0.5 and the
        // text 150/300. Any other unlock type hides the icon and shows an in-use or use label.
        switch (rwdSave.state)
        {
            case RewardStates.locked:
                btnIcon.gameObject.SetActive(true);
                switch (choose.unlockWay.unlockType)
                {
                    case UnlockType.coin:
                        curPetInfo.text = $"{choose.cost}"; 
                        btnIcon.sprite = coinIcon;
                        break;
                    case UnlockType.gem:
                        curPetInfo.text =$"{choose.cost}";btnIcon.sprite = gemIcon;
                        break;
                    case UnlockType.Box:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(false);
                        break;
                    case UnlockType.score:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceed.value = (float)SaveData.playerData.BestScore / choose.cost;
                        proceedText.text = $"{SaveData.playerData.BestScore}/{choose.cost}";
                        break;
                    case UnlockType.gameTimes:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceedText.text = $"{SaveData.playerData.GameTimes}/{choose.cost}";
                        proceed.value = (float)SaveData.playerData.GameTimes / choose.cost;
                        break;
                    case UnlockType.signInTimes:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceedText.text = $"{SaveData.playerData.SignInGameTimes}/{choose.cost}";
                        proceed.value = (float)SaveData.playerData.SignInGameTimes / choose.cost;
                        break;
                    case UnlockType.ad:
                        chooseBtn.gameObject.SetActive(false);
                        proceed.gameObject.SetActive(true);
                        proceedText.text = $"{SaveData.playerData.watchedAdTimes}/{choose.cost}";
                        proceed.value = (float)SaveData.playerData.watchedAdTimes / choose.cost;
                        break;
                    default:
                        btnIcon.gameObject.SetActive(false);
                        if (curVal == petID)
                        {
                            curPetInfo.text = "使用中";
                        }
                        else
                        {
                            curPetInfo.text = "去使用";
                        }

                        break;
                }
                // Applied for every locked type, including those where the icon was hidden.
                btnIcon.SetNativeSize();

                break;
            
            case RewardStates.waitingAd2Unlock:
                btnIcon.gameObject.SetActive(true);
                btnIcon.sprite = adIcon;
                // Waiting for an ad: the ad icon replaces the price text.
                curPetInfo.gameObject.SetActive(false);
                break;
            case RewardStates.unlocked :
                btnIcon.gameObject.SetActive(false);
                if (curVal == petID)
                {
                    curPetInfo.text = "使用中";
                }
                else
                {
                    curPetInfo.text = "去使用";
                }
                break;
        }

        curIndex = index;
        // Clearing the old handlers first keeps exactly one handler bound to the button.
        chooseBtn.onClick.RemoveAllListeners();
                chooseBtn.onClick.AddListener(() =>
                {
                    AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
                    // rwdSave is the state captured at this redraw. Every successful action
                    // redraws and rebinds, so the next click sees the new state.
                    switch (rwdSave.state)
                    {
                        case RewardStates.locked :
                            PetConfig petConfig = PetSets.Instance.GetPetConfig(petID);  
                            UnlockByType(petConfig, petID);
                            break;
                        case RewardStates.waitingAd2Unlock:
                            // The video plays only when one is available, and the pet unlocks only
                            // when the callback reports it finished.
                            if (Mediation.IsRewardVideoVisible(Mediation.ad_skin))
                            {
                                Mediation.ShowRewardVideo(Mediation.ad_skin,
                            
                                    (finish) =>
                                    {
                                        if (finish)
                                        {
                                            SaveData.playerData.UnlockPet(petID);
                                            onSelectChanged(curIndex);
                                        }
                                    }); 
                            }
                            else
                            {
                                PopupTips.ShowAdNotReady();
                            }
                    
                            break;
                        case RewardStates.unlocked :
                      
                            // Equips the pet, clears its red point, redraws, then switches the pet
                            // shown on the role.
                            SaveData.playerData.ChoosePet(petID);
                            RedPointMgr.Instance.RemoveId(RedPointMgr.petId,petID);
                            RedPointMgr.Instance.UpdateRedPoints();
                            onSelectChanged(curIndex);
                            RoleMgr.Instance.Switch2Pet(petID);
                            break;
                    }
                });
       
    }

    /// <summary>
    /// Coin and gem unlocks are bought here and a free pet unlocks at once; other unlock types do
    /// nothing on click.
    /// </summary>
    private void UnlockByType(PetConfig choose,int petId)
    {
        int cost = choose.cost;
        switch (choose.unlockWay.unlockType)
        {
            case UnlockType.coin :
                // Holding exactly the cost is enough. The coins are deducted before the pet
                // unlocks, and the panel is then redrawn.
                if (SaveData.playerData.Coin >= cost)
                {
                    SaveData.playerData.DeductCoin(cost);
                    SaveData.playerData.UnlockPet(petId);
                    
                    onSelectChanged(curIndex);
                }
                else
                {
                    PopupTips.Show("金币不足");
                }
            
                break;
            case UnlockType.gem:
                // Same flow as coins, checked against and deducted from gems.
                if (SaveData.playerData.Gem >= cost)
                {
                    SaveData.playerData.DeductGem(cost);
                    SaveData.playerData.UnlockPet(petId);
                    onSelectChanged(curIndex);
                }
                else
                {
                    PopupTips.Show("钻石不足");
                }
            
                break;
            case UnlockType.Free:
                SaveData.playerData.UnlockPet(petId);
                onSelectChanged(curIndex);
                break;
        }
    }

    public void OnEnable()
    {
    }

    /// <summary>
    /// Chooses the same target as Start but only jumps, without calling onSelectChanged.
    /// Role_Cup_PetUI calls it each time this view is shown.
    /// </summary>
    public override void Jump2RecentUse()
    {
        int value = 0;
        if (!checkIfHasNotUsed(out value))
        {
            value = PetSets.Instance.GetIndexOf(SaveData.playerData.RecentUsingPetId);
        }
        scrollView.Jump2(value);
    }
}
