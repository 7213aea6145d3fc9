/*
 * Shows the player's coin count through Rolling2. It sets the count in Start and updates it on
 * each PlayerAssetChange event received while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCoinUI : MonoBehaviour
{
    [SerializeField] Text coin;

    private void OnEnable()
    {
        GameEventCenter.AddListener(Event_Type.PlayerAssetChange, refresh);
    }
    private void Start() 
    {
        coin.Rolling2(SaveData.playerData.Coin, 0);
    }

    void refresh()
    {
        coin.Rolling2(SaveData.playerData.Coin);
    }


    void OnDisable()
    {
        GameEventCenter.RemoveListener(Event_Type.PlayerAssetChange, refresh);
    }
}
