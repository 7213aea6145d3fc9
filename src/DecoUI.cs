/*
 * Builds the decoration upgrade panel for the current world. On each activation it destroys its
 * previous rows and instantiates one DecorationListUI per entry in the world config's upgradeNeed
 * list. It passes itself to each row so the row can send upgrade clicks back here. An upgrade
 * click looks up the config for the next level and charges by its unlock type. Coins or gems are
 * checked and deducted before SaveData records the upgrade and DecorationManager plays the upgrade
 * show. Ad unlocks count finished videos and upgrade only once CanUnlockDecoByAdTimes agrees.
 * Closing disables the panel through UIController and requests an ad.
 */
using FancyScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecoUI : Panel
{
    [SerializeField] private DecorationListUI decoListUIPrefab;
    [SerializeField] private Transform _decoListParent;
    private Queue<DecorationListUI> _decoItems;
    /// <summary>
    /// Created on first access, so clean can run before any row has been built.
    /// </summary>
    private Queue<DecorationListUI> DecoItems
    {
        get
        {
            if (_decoItems == null)
            {
                _decoItems = new Queue<DecorationListUI>();
            }
            return _decoItems;
        }
    }

    private bool initialized;
    private void OnEnable()
    {
        // Skipped on first activation because OnEnable runs before Start; later re-enables rebuild
        // the rows.
        if (initialized)
            Init();
    }

    private void Start()
    {
        Init();
        initialized = true;
    }

    private void Init()
    {
        // Old rows are destroyed first so repeated enables do not stack duplicates under
        // _decoListParent.
        clean();

        var loopCount = ScriptableSingleton<WorldSets>.Instance.GetCurrentWorldConfig().upgradeNeed.Count;
        for (int i = 0; i < loopCount; i++)
        {
            DecoItem decoItem = ScriptableSingleton<WorldSets>.Instance.GetCurrentWorldConfig().upgradeNeed[i];
            var itemUI = Instantiate(decoListUIPrefab, _decoListParent);
            itemUI.gameObject.SetActive(true);
            // DecorationListUI.Start waits until Init has set its item, so the row can be
            // activated before Init is called.
            itemUI.Init(this, decoItem);
            DecoItems.Enqueue(itemUI);
        }
    }

    private void clean()
    {
        while (DecoItems.Count > 0)
        {
            Destroy(DecoItems.Dequeue().gameObject);
        }

        DecoItems.Clear();
    }

  
    //点击关闭按钮
    public void OnClickClose()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        UIController.Instance.DisableScene(Panel_ID.UI_Deco);
        Mediation.ShowLorbetraAd(Mediation.hide_Upgrade);

    }

    //点击升级按钮
    public void OnClickUpgrade(int decoId)
    {
        //关闭新手指引
        Tutorial.Instance.Hide();
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
      var worldIndentify= DecorationManager.Instance.CurrentWorldIndex;

        // A decoration already at max level ignores the click.
        if (SaveData.playerData.IfDecoMaxLevel(worldIndentify,decoId))
            return;
        var worldId = DecorationManager.Instance.CurrentWorldIndex;

        // The next level's config decides price and unlock type; e.g. a current level of 2 looks
        // up the config for level 3.
        int newLevel = SaveData.playerData.GetDecoLevelById(worldId,decoId)+1;
        var panelUnlockCfg = ScriptableSingleton<WorldSets>.Instance.GetCurrentWorldDecoConfig(decoId, newLevel);

        upgradeByType(panelUnlockCfg,decoId); 
    }

    private void upgradeByType(DecoConfig decoConfig,int decoId)
    {
        var cost = decoConfig.Cost;
        switch (decoConfig.unlockType)
        {
            case UnlockType.coin:
            {
                // The check is strictly greater, so a balance equal to the cost is enough. A
                // shortfall here also broadcasts NotEnoughCoin, which the gem branch does not.
                if (cost > SaveData.playerData.Coin)
                {
                    PopupTips.Show("金币不足");
                    GameEventCenter.Broadcast(Event_Type.NotEnoughCoin);
                    return;
                }

                //扣钱
                SaveData.playerData.DeductCoin(cost);
                // In both currency branches, payment comes first, then the saved upgrade, then the
                // show.
                SaveData.playerData.UpgradeDeco(decoId);
                    //解锁图集并播放特效
                    DecorationManager.Instance.PlayUpgradeShow(decoId);
                
                break;
                }
            case UnlockType.gem:
                {
                    if (cost > SaveData.playerData.Gem)
                    {
                        PopupTips.Show("钻石不足");
                        return;
                    }
                //扣钱
                SaveData.playerData.DeductGem(cost);
                SaveData.playerData.UpgradeDeco(decoId);
                //解锁图集并播放特效
                DecorationManager.Instance.PlayUpgradeShow(decoId);
                break;
            }
            case UnlockType.ad:
                {
                if (Mediation.IsRewardVideoVisible(Mediation.ad_upgrade))
                {
                    Mediation.ShowRewardVideo(Mediation.ad_upgrade, (finish) =>
                    {
                        if (finish)
                        {
                            // Each finished video records an ad view for this decoration. The
                            // upgrade happens only when CanUnlockDecoByAdTimes reports enough
                            // views, and no currency is taken.
                            SaveData.playerData.AddAdTimes2Deco(decoId);
                            if (SaveData.playerData.CanUnlockDecoByAdTimes(decoId))
                            {
                                SaveData.playerData.UpgradeDeco(decoId);
                                DecorationManager.Instance.PlayUpgradeShow(decoId);
                            }
                        }
                    });
                }
                else
                {
                    PopupTips.ShowAdNotReady();
                }
                break;
            }
        }
    }

    /// <summary>
    /// onUpgradeEnd runs once the decoration panel has closed.
    /// </summary>
    internal static void CloseForUpgrade(Action onUpgradeEnd)
    {
        // The main panel is disabled first. onUpgradeEnd is handed to the decoration panel's
        // disable call, so it runs with that close.
        UIController.Instance.DisableScene(Panel_ID.UI_Main);
        UIController.Instance.DisableScene(Panel_ID.UI_Deco, onUpgradeEnd);
    }
}
