/*
 * Shows one level of a decoration. Once the saved level reaches this config's level, it shows a
 * check mark and a full-colour icon; otherwise the icon is grayscale. It also shows the price. It
 * refreshes when enabled, after Init has supplied the config, and again whenever DecorationManager
 * raises UpgradeDeco for its parent row's ID.
 */
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

public class DecorItemUI : MonoBehaviour
{
    [SerializeField] private Image check;
    [SerializeField] private Text cost;
    [SerializeField] private Image icon;
    
    DecoConfig config;
    private DecorationListUI ctr;

    public void Init(DecorationListUI _ctr,DecoConfig _config)
    {
        ctr = _ctr;
        config = _config;
        
    }

    private void OnEnable()
    {
        DecorationManager.Instance.UpgradeDeco += refresh;
        StartCoroutine(refreshContent());
    }

    private System.Collections.IEnumerator refreshContent()
    {
        // DecorationListUI activates this item before calling Init, so the first refresh waits
        // here for the config.
        yield return new WaitUntil(() => config != null);
        refresh(DecorationManager.Instance.CurrentWorldIndex,ctr.ID);
    }

    private void refresh(int worldId ,int _decoId)
    {
        // UpgradeDeco is raised for any decoration, so events for other IDs are ignored.
        if (ctr.ID != _decoId)
        {
            return;
        }

        var worldIdentifyId = DecorationManager.Instance.CurrentWorldIndex;
        var curLvl = SaveData.playerData.GetDecoLevelById(worldIdentifyId, _decoId);
        check.gameObject.SetActive(config.Level <= curLvl);

        icon.sprite = config.iconUI;
        icon.SetNativeSize();

        if (config.Level > curLvl)
        {
            // A fresh material copy is assigned, so the grayscale value is set on this icon's own
            // material rather than on the one it was copied from.
            Material material = new Material(icon.material);
            material.SetFloat("_GrayscaleAmount", 1);
            icon.material = material;
        }
        else
        {
            Material material = new Material(icon.material);
            material.SetFloat("_GrayscaleAmount", 0);
            icon.material = material;
        }
        cost.text = $"价格:{config.Cost}";
    }

    private void OnDisable()
    {
        DecorationManager.Instance.UpgradeDeco -= refresh;
    }
}
