/*
 * Shows one decoration row. Once Init supplies its DecoItem and the owning DecoUI, Start fills in
 * the price area for the next level and instantiates a DecorItemUI for each entry in the item's
 * _Decos list. The upgrade button sends the item's ID to DecoUI.OnClickUpgrade. While enabled, the
 * row listens to DecorationManager.UpgradeDeco to redraw its own price, icon and max-level check.
 */
using Coffee.UIExtensions;
using FancyScrollView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecorationListUI : MonoBehaviour
{
    [SerializeField] private Sprite gem;
    [SerializeField] private Sprite coin;
    [SerializeField] private Sprite ad;
    [SerializeField] private DecorItemUI _decoPrefab;
    [SerializeField] private Transform _decoListParent;
    [SerializeField] private Text upgradeInfo;
    [SerializeField] private GameObject upgradeBtn;
    [SerializeField] private Image upgradeIcon;
    [SerializeField] private GameObject upgradeGroup;
    [SerializeField] private GameObject check;

    private DecoItem decoItem;
    private Queue<DecorItemUI> DecoItems;
    /// <summary>
    /// Reads decoItem, so it needs Init to have run first.
    /// </summary>
    public int ID => decoItem.Id;
    private DecoUI ctr;

    private void Awake()
    {
        // Awake runs during Instantiate, so the queue exists before Init or Start.
        DecoItems = new Queue<DecorItemUI>();
    }
    private void clean()
    {
        decoItem = null;

        if (DecoItems != null)
        {
            while (DecoItems.Count > 0)
            {
                Destroy(DecoItems.Dequeue());
            }
        }
    }
    public void Init(DecoUI _ctr, DecoItem _item)
    {
        decoItem = _item;
        ctr = _ctr;
    }

    private void OnEnable()
    {
        DecorationManager.Instance.UpgradeDeco += refreshUpgradeInfo;
    }

    private System.Collections.IEnumerator Start()
    {
        // DecoUI calls Init right after instantiating the row, and this wait also covers a later
        // call.
        yield return new WaitUntil(() => decoItem != null);
        refreshUpgradeInfo(DecorationManager.Instance.CurrentWorldIndex,decoItem.Id);
        for (int j = 0; j < decoItem._Decos.Count; j++)
        {
            var decoUIConfig = decoItem._Decos[j];
            var decorItemUi = Instantiate(_decoPrefab, _decoListParent);
            decorItemUi.gameObject.SetActive(true);
            DecoItems.Enqueue(decorItemUi);
            // Each child is activated before Init, which is why DecorItemUI waits for its config.
            decorItemUi.Init(this, decoUIConfig);
        }
    }

    //升级
    public void OnClickUpgrade()
    {
        ctr.OnClickUpgrade(decoItem.Id);
    }
    private void refreshUpgradeInfo(int worldId,int decoId)
    {
        // UpgradeDeco is raised for any decoration, so rows ignore other IDs.
        if (decoId != decoItem.Id)
        {
            return;
        }
        //判断当前是否已经升级到最大
        var fullUpgrade = SaveData.playerData.IfDecoMaxLevel(worldId, decoId);
        // At max level the price group is hidden and the check mark is shown instead.
        upgradeGroup.SetActive(!fullUpgrade);
        check.SetActive(fullUpgrade);

        var curLevel = SaveData.playerData.GetDecoLevelById(worldId, decoId);

        var nextUpgradeLevel = curLevel + 1;

        var config = ScriptableSingleton<WorldSets>.Instance.GetCurrentWorldDecoConfig(decoId, nextUpgradeLevel);

        // With no config for the next level, the upgrade button is hidden and the text and icon
        // keep their previous values.
        if (config == null)
        {
            upgradeBtn.SetActive(false);
            return;
        }


        switch (config.unlockType)
        {
            case UnlockType.coin:
                {
                    upgradeInfo.text = $"{config.Cost}";
                    upgradeIcon.sprite = coin;
                    break;
                }
            case UnlockType.gem:
                {
                    upgradeInfo.text = $"{config.Cost}";
                    upgradeIcon.sprite = gem;
                    break;
                }
            case UnlockType.ad:
                {
                    // Ad unlocks show only the ad sprite, with no number.
                    upgradeInfo.text = "";
                    upgradeIcon.sprite = ad;
                    break;
                }
        }
        // Native size is reapplied because each sprite may have its own dimensions.
        upgradeIcon.SetNativeSize();
    }

    private void OnDisable()
    {
        DecorationManager.Instance.UpgradeDeco -= refreshUpgradeInfo;
    }
}
