/*
 * Offers one randomly chosen game prop in exchange for a rewarded ad. Init picks the prop type and
 * sets its icon, and OnClickAdGetTool later grants one use of that same type. Init therefore has
 * to run before the ad button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdForToolPopup : PopupWindowContainer
{
    int propType;
    [SerializeField] Image icon;
    [SerializeField] Sprite hammerSprite;
    [SerializeField] Sprite changeColorSprite;
    [SerializeField] Sprite shuffleSprite;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Draws a prop type with Helper.RandomRange(1, 4). Types 1, 2 and 3 map to the colour-change,
    /// hammer and shuffle icons.
    /// </summary>
    public void Init()
    {
        propType = Helper.RandomRange(1, 4);
        if (propType == 1)
        {
            icon.sprite = changeColorSprite;
        }
        else if (propType == 2)
        {
            icon.sprite = hammerSprite;
        }
        else if (propType == 3)
        {
            icon.sprite = shuffleSprite;
        }

    }


    public void OnClickClose()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        Hide();
    }

    public void OnClickAdGetTool()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        if ( Mediation.IsRewardVideoVisible( Mediation.ad_gameProp ))
        {
            // Only a finished ad grants the tool.
            Mediation.ShowRewardVideo(Mediation.ad_gameProp, (finish) => {
                if (!finish) return;
                // Grants one use of the type picked in Init, then broadcasts PropsAmountChange so
                // prop counters can refresh.
                SaveData.playerData.AddPropTimes(propType, 1);
                GameEventCenter.Broadcast(Event_Type.PropsAmountChange);
                Hide();
            });
        }
        else
        {
            PopupTips.ShowAdNotReady();
        }
    }
}
