/*
 * Shows the player's gem count through Rolling2, updated on PlayerAssetChange while enabled, and
 * opens the ad-for-gems popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerGemUI : MonoBehaviour
{
    [SerializeField] Text gem;

    private void OnEnable()
    {
        GameEventCenter.AddListener(Event_Type.PlayerAssetChange, refresh);
    }
    private void Start() 
    {
        gem.Rolling2(SaveData.playerData.Gem, 0);    
    }

    void refresh()
    {
        gem.Rolling2(SaveData.playerData.Gem);
    }


    void OnDisable()
    {
        GameEventCenter.RemoveListener(Event_Type.PlayerAssetChange, refresh);
    }

    public void OnClickAdGet()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        // Queues GetAssetPopup with the configured gem amount, which that popup's Start waits for
        // before filling its texts.
        Popup.ShowEnQueue<GetAssetPopup>(PopupIDs.GetAsset).Init(ScriptableSingleton<GameConfig>.Instance.AdGetGemAmount,
            GetAssetPopup.Gem);
    }
}
