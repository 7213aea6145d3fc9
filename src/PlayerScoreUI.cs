/*
 * Shows the player's best score, read in Start and again on every PlayerAssetChange broadcast
 * while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScoreUI : MonoBehaviour
{
    [SerializeField] Text score;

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
        score.text = SaveData.playerData.BestScore.ToString();
    }


    void OnDisable()
    {
        GameEventCenter.RemoveListener(Event_Type.PlayerAssetChange, refresh);
    }
}
