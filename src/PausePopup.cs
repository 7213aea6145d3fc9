/*
 * Pause popup: Continue hides the pause Lorbetra ad and closes the popup, and the other button
 * returns to the menu through GameLogic.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePopup : PopupWindowContainer
{

    public void OnClickContinue()
    {
        Mediation.ShowLorbetraAd(Mediation.hide_pause);
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        Hide();
    }

    public void OnClickBack2Main()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        GameLogic.Instance.BackToMenu();
    }
}
