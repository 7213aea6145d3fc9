/*
 * Toggles music and sound effects between volume 0 and 1, saves each choice and applies it to the
 * AudioPlayer. It also shows both states and the configured QQ text. refresh rewrites all three
 * labels once in Start and again after each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPopup : PopupWindowContainer
{
    [SerializeField] Text music;
    [SerializeField] Text effect;
    [SerializeField] Text qq;

    void Start()
    {
        refresh();
    }

    public void OnClickMusic()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        int volume = SaveData.playerData.musicVolume == 0 ? 1 : 0;
        SaveData.playerData.SetMusic(volume);
        AudioPlayer.instance.SetMusicVolume(volume);
        refresh();
    }

    public void OnClickEffect()
    {
        int volume = SaveData.playerData.effectVolume == 0 ? 1 : 0;
        SaveData.playerData.SetEffect(volume);
        AudioPlayer.instance.SetEffectVolume(volume);
        // The click plays after the new effect volume is applied, so turning effects off also
        // mutes this click; the music button plays its click first.
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        refresh();
    }

    void refresh()
    {
        music.text = SaveData.playerData.musicVolume == 0 ? "关" : "开";
        effect.text = SaveData.playerData.effectVolume == 0 ? "关" : "开";
        qq.text = ScriptableSingleton<GameConfig>.Instance.QQ;
    }

    public override void OnPopupClosed()
    {
        base.OnPopupClosed();
        Mediation.ShowLorbetraAd(Mediation.hide_setting);
    }
}
