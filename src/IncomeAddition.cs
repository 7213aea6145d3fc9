/*
 * Shows the income bonus earned from unlocked decorations: SetAddition computes the percentage and
 * shows or hides the label and cup particle, on start and on each blink. When a BuildFinish event
 * arrives a particle flies to the label, which then plays its Animation. OnShowBlink and
 * OnClickBtn are public entry points that flash the value and pop a tip.
 */
using DG.Tweening;
using UnityEngine;

public class IncomeAddition : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Text additionText;

    [SerializeField]
    ParticleSystem BlinkParticle;
    [SerializeField]
    ParticleSystem AdditionParticle;

    Animation animate;
    [SerializeField]
    CanvasGroup canvasGroup;
    [SerializeField]
    ParticleSystem cupParticle;
    [SerializeField]
    Transform tips;
    [SerializeField]
    UnityEngine.UI.Text tipsText;
    /// <summary>
    /// Caches the Animation and hides the flying particle until a build finishes.
    /// </summary>
    void Awake()
    {
        animate = GetComponent<Animation>();
        AdditionParticle.gameObject.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        SetAddition();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        GameEventCenter.AddListener(Event_Type.BuildFinish, ShowAdditionChange);
    }

    void OnDisable()
    {
        GameEventCenter.RemoveListener(Event_Type.BuildFinish, ShowAdditionChange);
    }

    /// <summary>
    /// Starts the particle at (0, -400) and moves it to the label's anchored position over 1
    /// second; on arrival it hides the particle, shows the label and cup particle and plays the
    /// animation.
    /// </summary>
    public void ShowAdditionChange()
    {
        AdditionParticle.gameObject.SetActive(true);
        AdditionParticle.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -400);
        AdditionParticle.GetComponent<RectTransform>().DOAnchorPos3D(additionText.GetComponent<RectTransform>().anchoredPosition, 1).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            AdditionParticle.gameObject.SetActive(false);
            canvasGroup.alpha = 1;
            cupParticle.gameObject.SetActive(true);
            animate.Play();
        });
    }

    public void OnchangeAddition()
    {
    }

    /// <summary>
    /// Recomputes the value before the blink and sound, then enables the main panel, whose callback
    /// advances the tutorial.
    /// </summary>
    public void OnShowBlink()
    {
        SetAddition();
        BlinkParticle.Play();

        AudioPlayer.instance.Play(AudioSources.Instance.ShowIncomeAdditionAudio);

        UIController.Instance.EnableScene(Panel_ID.UI_Main, () =>{

            Tutorial.Instance.PassUpgrade();
            Tutorial.Instance.ShowNext();
        }, true);
    }
    /// <summary>
    /// Percentage is incomeAddition times unlocked decoration count times 100, printed with up to
    /// two decimals: 0.05 with 3 decorations gives +15%, 0.0125 with 1 gives +1.25%. A zero bonus
    /// hides the label and cup particle.
    /// </summary>
    public void SetAddition()
    {
        float addition = GameConfig.Instance.incomeAddition * SaveData.playerData.GetAllUnlockedDecoCount();

        additionText.text = $"+{GameConfig.Instance.incomeAddition * SaveData.playerData.GetAllUnlockedDecoCount() * 100:0.##}%";
        canvasGroup.alpha = addition > 0 ? 1 : 0;
        cupParticle.gameObject.SetActive(addition > 0);
    }

    public void OnClickBtn()
    {
        tipsText.text = $"奶茶收益额外+{GameConfig.Instance.incomeAddition * SaveData.playerData.GetAllUnlockedDecoCount() * 100:0.##}%";

        // The tip grows to full scale in 0.4 seconds, stays 1 second, then snaps back to zero
        // scale.
        DOTween.Sequence().Append(tips.DOScale(1, 0.4f).SetEase(Ease.InOutBack)).AppendInterval(1).AppendCallback(() =>{
            tips.localScale = Vector3.zero;
        });
    }
}
