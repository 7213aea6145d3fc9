/*
 * Init fills the icon, name and info from the config, calls ShowLorbetraAd with the new-skin show
 * id and can play a sound. Closing the popup calls ShowLorbetraAd with the hide id.
 */
using UnityEngine;
using UnityEngine.UI;

//获得新皮肤（角色，杯子，宠物）
public class UnlockNewSkin : PopupWindowContainer
{
    [SerializeField] Image icon;
    [SerializeField] Text _name;
    [SerializeField] Text info;

    public void Init(IRewardConfig config, bool playAudio)
    {
        icon.sprite = config.icon;
        _name.text = config._name;
        info.text = config.info;
        Mediation.ShowLorbetraAd(Mediation.show_getNewSkin);
        if (playAudio)
        {
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.newThings);
        }
    }

    public override void OnPopupClosed()
    {
        base.OnPopupClosed();
        Mediation.ShowLorbetraAd(Mediation.hide_getNewSkin);
    }
}
