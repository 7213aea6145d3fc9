/*
 * Runs the in-game HUD: while enabled it listens on GameEventCenter for score, target, level,
 * bonus and prop-count events and animates the matching texts with DOTween, and OnDisable removes
 * the same handlers. The three prop buttons share one gate: PopstarLogic must allow a tool, and a
 * prop with no free uses left needs enough gems, otherwise the player is offered a reward popup
 * while daily ad grants remain or shown a shortage tip. Passing the gate hands the tool to
 * PopstarLogic.PreUseTool, whose callback opens the tool's own UI where one exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class GameUI : Panel
{
    [SerializeField]
    Text TargetScore = null;
    [SerializeField]
    Text CurrentScore = null;
    [SerializeField]
    Text DayText = null;
    [SerializeField]
    Text changeColorRemnantTimes = null;
    [SerializeField]
    Text shuffleRemnantTimes = null;
    [SerializeField]
    Text hammerRemnantTimes = null;
    [SerializeField]
    Text BonusScoreText = null;
    [SerializeField]
    Text StartPlusScore = null;
    /// <summary>
    /// Gem icons shown on a prop button once it has no free uses left, next to the gem price.
    /// </summary>
    [SerializeField]
    Image colorGem = null;
    [SerializeField]
    Image shuffleGem = null;
    [SerializeField]
    Image hammerGem = null;

    [SerializeField]
    GameObject bonus = null;
    [SerializeField]
    GameObject passLevel = null;

    [SerializeField]
    ParticleSystem passLevelParticle = null;

    /// <summary>
    /// Hides the bonus display, clears its text and draws the prop counts once before any event
    /// arrives.
    /// </summary>
    void Start()
    {
        bonus.SetActive(false);
        BonusScoreText.text = "";
        OnchangeProps();
    }


    /// <summary>
    /// Prop saves are read by id: 1 is change color, 3 is shuffle, 2 is hammer. A positive count
    /// shows the free uses left and hides the gem icon; zero or less shows the gem price from
    /// GameConfig instead. Example: hammer uses 0 and GameConfig.hammer 20 gives the gem icon and
    /// the text 20.
    /// </summary>
    void OnchangeProps()
    {
        PlayerData _playerData = SaveData.playerData;

        int _color = _playerData.GetPropSave(1).remnantTimes;
        int _shuffle = _playerData.GetPropSave(3).remnantTimes;
        int _hammer = _playerData.GetPropSave(2).remnantTimes;

        colorGem.gameObject.SetActive(_color <= 0);
        shuffleGem.gameObject.SetActive(_shuffle <= 0);
        hammerGem.gameObject.SetActive(_hammer <= 0);

        if (_color > 0)
        {
            changeColorRemnantTimes.text = string.Format("{0}", _color);
        }
        else
        {
            changeColorRemnantTimes.text = string.Format("{0}", GameConfig.Instance.changeColor);
        }

        if (_shuffle > 0)
        {
            shuffleRemnantTimes.text = string.Format("{0}", _shuffle);
        }
        else
        {
            shuffleRemnantTimes.text = string.Format("{0}", GameConfig.Instance.Shuffle);
        }

        if (_hammer > 0)
        {
            hammerRemnantTimes.text = string.Format("{0}", _hammer);
        }
        else
        {
            hammerRemnantTimes.text = string.Format("{0}", GameConfig.Instance.hammer);
        }
    }

    /// <summary>
    /// Each AddListener here has a matching RemoveListener in OnDisable, so a disabled HUD gets no
    /// events and re-enabling does not subscribe twice.
    /// </summary>
    void OnEnable()
    {
        GameEventCenter.AddListener(Event_Type.PropsAmountChange, OnchangeProps);
        GameEventCenter.AddListener<int, int>(Event_Type.GameBonusScore, OnChangeBonusScore);
        GameEventCenter.AddListener<int>(Event_Type.GameFlyBonus, OnFlyBonusScore);
        GameEventCenter.AddListener<int>(Event_Type.GameStartPlusScore, OnPlusStartScore);
        GameEventCenter.AddListener<int>(Event_Type.GamePassLevel, OnPassLevel);
        GameEventCenter.AddListener<int>(Event_Type.GameCurrentScore, OnchangeCurrentScore);
        GameEventCenter.AddListener<int>(Event_Type.GameTargetScore, OnchangeTargetScore);
        GameEventCenter.AddListener<int>(Event_Type.GameDay, OnchangeDay);
    }

    private void OnchangeCurrentScore(int _score)
    {
        CurrentScore.text = _score.ToString();
        // Every score change snaps the text to 1.2 scale and eases it back to 1 over 0.2 seconds.
        CurrentScore.transform.localScale = Vector3.one * 1.2f;
        CurrentScore.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InOutBack);
    }

    private void OnchangeTargetScore(int _score)
    {
        TargetScore.text = "目标:" + _score.ToString();
    }

    private void OnchangeDay(int _day)
    {
        DayText.text = "第 " + _day.ToString() + " 关";
    }

    /// <summary>
    /// Pressing Space checks score-based unlocks and then finishes the game.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SaveData.playerData.CheckUnlockRwd(UnlockType.score);
            GameLogic.Instance.FinishGame();
        }
    }
    /// <summary>
    /// Only _show equal to 1 shows the bonus container; any other value hides it, though the text
    /// is still updated. The text is moved to the world origin, then pulses to 1.2 and back, 0.15
    /// seconds in all.
    /// </summary>
    void OnChangeBonusScore(int _score, int _show)
    {
        bonus.SetActive(_show == 1);
        BonusScoreText.text = _score.ToString();

        BonusScoreText.transform.position = Vector3.zero;
        Sequence _sequence = DOTween.Sequence();

        _sequence.Append(BonusScoreText.transform.DOScale(Vector3.one * 1.2f, 0.075f));
        _sequence.Append(BonusScoreText.transform.DOScale(Vector3.one, 0.075f));
    }

    /// <summary>
    /// A score of 0 clears the text at once. The text then flies to the current score in 0.3
    /// seconds, grows to 1.2 and shrinks to 0.5 over 0.3 more, and is cleared when the sequence
    /// completes.
    /// </summary>
    void OnFlyBonusScore(int _score)
    {
        if (_score == 0)
        {
            BonusScoreText.text = "";
        }
        Sequence mSequence = DOTween.Sequence();
        mSequence.Append(BonusScoreText.transform.DOMove(CurrentScore.transform.position, 0.3f));

        Sequence _sequence = DOTween.Sequence();
        mSequence.Append(BonusScoreText.transform.DOScale(Vector3.one * 1.2f, 0.15f));
        mSequence.Append(BonusScoreText.transform.DOScale(Vector3.one * 0.5f, 0.15f));
        mSequence.Join(_sequence);

        mSequence.OnComplete(delegate ()
        {
            BonusScoreText.text = "";
        });
    }
    /// <summary>
    /// With _show 1 the banner pops from zero scale to full over 1 second, holds 2 seconds, then
    /// moves to just below the current score while shrinking to half over 0.5 seconds, 3.5 seconds
    /// in all; any other value hides it.
    /// </summary>
    void OnPassLevel(int _show)
    {
        if (_show == 1)
        {
            passLevelParticle.Play();
            passLevel.SetActive(true);
            passLevel.transform.localScale = Vector3.zero;
            passLevel.transform.position = Vector3.up * 2;
            Sequence mSequence = DOTween.Sequence();
            mSequence.Append(passLevel.transform.DOScale(Vector3.one, 1).SetEase(Ease.InOutBounce));
            mSequence.AppendInterval(2);

            Sequence _sequence = DOTween.Sequence();

            _sequence.Append(passLevel.transform.DOMove(CurrentScore.transform.position + Vector3.down * 0.35f, 0.5f));
            _sequence.Join(passLevel.transform.DOScale(Vector3.one * 0.5f, 0.5f));

            mSequence.Append(_sequence);
        }
        else
        {
            passLevel.SetActive(false);
        }
    }

    /// <summary>
    /// Converts a world point half a unit below the current score into a local point in the popup
    /// window's rect, where a +N tip appears for 0.5 seconds.
    /// </summary>
    void OnPlusStartScore(int _score)
    {
        Vector2 v2;
        Helper.WorldPoint2RectLocalPoit(CurrentScore.transform.position + Vector3.down * 0.5f, Camera.main, PopupWindowUI.instance.Rect, out v2);

        PopupTips.Show(new PoptipsParam(PopupTips.Tips_PlusStartScore, "+" + _score.ToString())
        {
            destroyTime = 0.5f,
            rectlocalPos = v2
        });
    }

    /// <summary>
    /// The gem check applies only when no free uses remain: with 0 uses, a price of 10 and 9 gems
    /// the click is blocked, while 10 gems pass. Blocked clicks offer the reward popup only while
    /// today's ad grants are below the daily limit.
    /// </summary>
    public void OnClickChangeColor()
    {
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        if (PopstarLogic.Instance.CanUseTool())
        {
            if(SaveData.playerData.GetPropSave(1).remnantTimes <= 0 && 
                GameConfig.Instance.changeColor > SaveData.playerData.Gem)
            {
                if(SaveData.playerData.DailyGetGemTimes < GameConfig.Instance.AdGetGemDailyTimes)
                {
                    Popup.ShowEnQueue<GetAssetPopup>(PopupIDs.GetAsset).
                        Init(GameConfig.Instance.AdGetGemAmount, GetAssetPopup.Coin);
                }
                else
                {
                    PopupTips.Show("钻石不足");
                }
                return;
            }

            PopstarLogic.Instance.PreUseTool(ToolType.ChangeColor, () =>
            {
                UIController.Instance.EnableScene(Panel_ID.UI_ChangeColor);

                // The listener is added on every use; PopstarLogic removes it when the tool is
                // cancelled or its brush ends.
                GameEventCenter.AddListener(Event_Type.SwitchProps, () =>
                {
                    UIController.Instance.DisableScene(Panel_ID.UI_ChangeColor);
                });
            });
        }
    }
    /// <summary>
    /// Same gate as change color, using prop save 2 and the hammer price; on success the hammer is
    /// activated.
    /// </summary>
    public void OnClickHammer()
    {
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        if (PopstarLogic.Instance.CanUseTool())
        {
            if (SaveData.playerData.GetPropSave(2).remnantTimes <= 0 && 
                GameConfig.Instance.hammer > SaveData.playerData.Gem)
            {
                if (SaveData.playerData.DailyGetGemTimes < GameConfig.Instance.AdGetGemDailyTimes)
                {
                    Popup.ShowEnQueue<GetAssetPopup>(PopupIDs.GetAsset).
                        Init(GameConfig.Instance.AdGetGemAmount, GetAssetPopup.Coin);
                }
                else
                {
                    PopupTips.Show("钻石不足");
                }
                return;
            }

            PopstarLogic.Instance.PreUseTool(ToolType.Hammer, () =>
            {
                Hammer.Instance.Active();
            });
        }
    }
    /// <summary>
    /// Same gate using prop save 3 and the shuffle price; PreUseTool is given no callback here.
    /// </summary>
    public void OnClickShuffle()
    {
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        if (PopstarLogic.Instance.CanUseTool())
        {
            if (SaveData.playerData.GetPropSave(3).remnantTimes <= 0 && 
                GameConfig.Instance.Shuffle > SaveData.playerData.Gem)
            {
                if (SaveData.playerData.DailyGetGemTimes < GameConfig.Instance.AdGetGemDailyTimes)
                {
                    Popup.ShowEnQueue<GetAssetPopup>(PopupIDs.GetAsset).
                        Init(GameConfig.Instance.AdGetGemAmount, GetAssetPopup.Coin);
                }
                else
                {
                    PopupTips.Show("钻石不足");
                }
                return;
            }

            PopstarLogic.Instance.PreUseTool(ToolType.Shuffle);
        }
    }

    /// <summary>
    /// Requests the pause ad and then shows the pause popup.
    /// </summary>
    public void OnClickPause()
    {
        Mediation.ShowLorbetraAd(Mediation.show_pause);
        Popup.Show<PausePopup>(PopupIDs.Pause);
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, with matching event types and signatures.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("OnDisable");
        GameEventCenter.RemoveListener(Event_Type.PropsAmountChange, OnchangeProps);
        GameEventCenter.RemoveListener<int, int>(Event_Type.GameBonusScore, OnChangeBonusScore);
        GameEventCenter.RemoveListener<int>(Event_Type.GameFlyBonus, OnFlyBonusScore);
        GameEventCenter.RemoveListener<int>(Event_Type.GameStartPlusScore, OnPlusStartScore);
        GameEventCenter.RemoveListener<int>(Event_Type.GamePassLevel, OnPassLevel);
        GameEventCenter.RemoveListener<int>(Event_Type.GameCurrentScore, OnchangeCurrentScore);
        GameEventCenter.RemoveListener<int>(Event_Type.GameTargetScore, OnchangeTargetScore);
        GameEventCenter.RemoveListener<int>(Event_Type.GameDay, OnchangeDay);
    }

}
