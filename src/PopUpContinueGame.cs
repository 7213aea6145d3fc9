/*
 * Revive offer after a failed game. A five-second countdown drains the cup image and counts down
 * the seconds, and when it runs out the game finishes, unless the player revives by watching a
 * rewarded ad first. The isOver flag stops the countdown once either outcome has begun.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpContinueGame : PopupWindowContainer
{
    [SerializeField] Text TimeRemain;
    [SerializeField] Image Cup;
    [SerializeField] GameObject CloseButton;
    float timer = 5f;
    bool isOver;

    // Start is called before the first frame update
    void Start()
    {
        timer = 5f;
        isOver = false;
        CloseButton.SetActive(false);
        Mediation.ShowLorbetraAd(Mediation.show_revive);
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.gameFailAudio);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isOver)
        {
            // Example: at a timer of 3.4 the cup fill is 3.4 / 5 = 0.68 and the label shows 4.
            // Below 2 seconds the close button appears.
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = 0f;
                // Setting isOver stops later frames from calling OnClickDontContinue again.
                isOver = true;
                OnClickDontContinue();
            }
            else if (timer < 2)
            {
                CloseButton.SetActive(true);
            }
            Cup.fillAmount = timer / 5;
            TimeRemain.text = Mathf.CeilToInt(timer).ToString();
        }
    }

    public void OnClickContinueGame()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        if (Mediation.IsRewardVideoVisible(Mediation.ad_revive))
        {
            Mediation.ShowRewardVideo(Mediation.ad_revive, (finish) =>
            {
                // Only a finished ad revives.
                if (!finish) return;
                // Stops the countdown so it cannot finish the game after the revive.
                isOver = true;
                Popup.Hide();
                GameLogic.Instance.ContinueGame();
            });
        }
        else
        {
            PopupTips.ShowAdNotReady();
        }
    }

    public void OnClickDontContinue()
    {
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
        isOver = true;
        Popup.Hide();
        GameLogic.Instance.FinishGame();
    }

    public override void OnPopupClosed()
    {
        OnClosed();
    }

    void OnClosed()
    {
        Mediation.ShowLorbetraAd(Mediation.hide_revive);
    }
}
