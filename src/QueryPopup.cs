/*
 * Both buttons hide the popup and move to the game scene; the new-game button clears the game save
 * data first.
 */
using UnityEngine;

//有存档时询问继续还是重新开始
public class QueryPopup : PopupWindowContainer
{
    public void OnClickContinue()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        Popup.Hide();
        SceneTransition.Instance.PlayTransition(SceneTransition.GameScene);
    }

    public void OnClickNewGame()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        SaveData.ClearGameSaveData();
        Popup.Hide();
        SceneTransition.Instance.PlayTransition(SceneTransition.GameScene);
    }
}
