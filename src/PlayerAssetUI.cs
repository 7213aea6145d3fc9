/*
 * Shows the player's coins and gems. It fills them once in Start and again on every
 * PlayerAssetChange broadcast while enabled. The listener added on enable is removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAssetUI : MonoBehaviour
{
    [SerializeField] Text coin;
    [SerializeField] Text gem;

    private void OnEnable()
    {
        GameEventCenter.AddListener(Event_Type.PlayerAssetChange, refresh);
    }
    private void Start() 
    {
        refresh();    
    }

    void refresh()
    {
        coin.text = SaveData.playerData.Coin.ToString();
        gem.text = SaveData.playerData.Gem.ToString();
    }


    void OnDisable()
    {
        GameEventCenter.RemoveListener(Event_Type.PlayerAssetChange, refresh);
    }
}
