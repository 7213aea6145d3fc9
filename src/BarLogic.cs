/*
 * Runs the bar side of a round. Breaks reported through AddWork become queued cup jobs. The
 * per-frame UpdateWork times one job at a time and spawns a cup when its timer runs out, and each
 * cup tweens onto the conveyor and is sold when its tween ends. Selling credits coins to GameLogic
 * and launches pooled coin sprites, which UpdateFlyCoin recycles once their tweens finish. AddWork
 * also raises the role's action state, and UpdateRole drops it back to idle when the Power
 * countdown expires. InitBar must run before UpdateWork because it builds the role that UpdateRole
 * and Output use, and BonusTime flushes the queue so that WorkFinished can report true once every
 * cup is sold.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BarLogic : SingletonMono<BarLogic>
{
    [SerializeField]
    private AudioSource RoleAudio;
    [SerializeField]
    private GameObject Level2;
    [SerializeField]
    private GameObject Level3;
    [SerializeField]
    private GameObject Level4;
    /// <summary>
    /// Created in InitBar only while null, so later InitBar calls for a new day or a continue reuse
    /// the same role object.
    /// </summary>
    private Role Role;
    /// <summary>
    /// Pending cup jobs in arrival order; only one at a time is timed through currentWork and
    /// workTimer.
    /// </summary>
    Queue<Work> works = new Queue<Work>();
    [SerializeField]
    private GameObject CupPrefab;
    [SerializeField]
    private GameObject CoinPrefab;
    /// <summary>
    /// Cups that are jumping or riding the conveyor; Sale removes one, and ClearWork empties the
    /// list. An empty list during bonus time is what sets workFinish.
    /// </summary>
    List<Cup> Cups = new List<Cup>();
    /// <summary>
    /// Coin sprites whose tweens are running, or finished but not yet recycled.
    /// </summary>
    List<FlyCoin> Coins = new List<FlyCoin>();
    [SerializeField]
    private Transform SpawnPoint;
    [SerializeField]
    private Transform PetPoint;
    Pet pet;
    /// <summary>
    /// Seconds left on currentWork. Exactly zero means no job is being timed, which is also the
    /// signal to dequeue the next one.
    /// </summary>
    private float workTimer = 0;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation conveyor;

    private Work currentWork = null;

    /// <summary>
    /// Once set, UpdateWork stops timing jobs and only waits for Cups to empty; only InitBar clears
    /// it again.
    /// </summary>
    private bool inBonusTime;
    private bool workFinish;

    /// <summary>
    /// Resets the queue, timers and action state for a new day or a continue; the Coins list is
    /// left untouched. The role and pet are instantiated only when missing, so a costume or pet
    /// chosen after the first call does not replace them.
    /// </summary>
    public void InitBar()
    {
        workTimer = 0;
        currentWork = null;
        Cups.Clear();
        works.Clear();
        inBonusTime = false;
        workFinish = false;
        Power = 0;
        State = 0;
        if (Role == null)
        {
            GameObject roleObj = Instantiate(ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(SaveData.playerData.RecentUsingCostumeId)._object, this.transform);
            roleObj.transform.localScale = Vector3.one * 1.3f;
            roleObj.transform.localPosition = Vector2.down * 0.54f;
            this.Role = roleObj.GetComponent<Role>();
            this.Role.Init(8, 1);
        }
        // A pet id of 0 means no pet is spawned.
        if (pet == null && SaveData.playerData.RecentUsingPetId != 0)
        {
            GameObject petObj = Instantiate(ScriptableSingleton<PetSets>.Instance.GetPetConfig(SaveData.playerData.RecentUsingPetId)._object, this.PetPoint);
            petObj.transform.localScale = new Vector3(-0.7f, 0.7f, 1);
            petObj.transform.localPosition = Vector3.zero;
            pet = petObj.GetComponent<Pet>();
            pet.Init(1);
        }
        Debug.Log("Init BarLogic");
    }


    /// <summary>
    /// Called every frame by GameLogic while the game is not stopped; the role and coins update
    /// even during bonus time.
    /// </summary>
    public void UpdateWork(float _deltaTime)
    {
        UpdateRole(_deltaTime);
        UpdateFlyCoin(_deltaTime);

        // In bonus time FinishWork outputs the remaining jobs, so the timer here is frozen. The
        // round counts as done once every spawned cup has been sold.
        if (inBonusTime)
        {
            if (Cups.Count == 0)
            {
                workFinish = true;
            }
            return;
        }

        // The conveyor animation only plays while at least one cup exists.
        if (Cups.Count == 0)
            conveyor.AnimationState.TimeScale = 0;
        else
            conveyor.AnimationState.TimeScale = 1;

        // Comparing with exactly 0 works because expiry below clamps the timer to 0. The next job
        // therefore starts on the frame after the previous cup appears, and it is already
        // decremented on that frame.
        if (works.Count > 0 && workTimer == 0)
        {
            currentWork = works.Dequeue();
            workTimer = currentWork.duration;
        }

        if (workTimer > 0)
        {
            workTimer -= _deltaTime;
            if (workTimer <= 0)
            {
                workTimer = 0;
                Output(currentWork);
            }
        }
    }

    private void UpdateFlyCoin(float _deltaTime)
    {
        // After RemoveAt the next coin shifts into slot i, so both i and count step back to check
        // that slot and keep the bound valid.
        for (int i = 0, count = Coins.Count; i < count; i++)
        {
            if (Coins[i].IsFinished)
            {
                Coins[i].Animate.Kill();
                ObjectPoolMgr.Instance.Recycle(Coins[i].gameObject);
                Coins.RemoveAt(i);
                i--;
                count--;
            }
        }
    }

    /// <summary>
    /// Power is the seconds the role's action lasts; State is the current action level, 0 for idle
    /// up to 4 for Level_4.
    /// </summary>
    private float Power = 0;
    private int State = 0;

    /// <summary>
    /// When Power runs out, the role goes back to idle, all level effect objects are hidden and the
    /// action audio stops.
    /// </summary>
    private void UpdateRole(float _deltaTime)
    {
        if (Power > 0)
        {
            Power -= _deltaTime;
            if (Power <= 0)
            {
                State = 0;
                Power = 0;
                Role.SetStateTriger(Role.GameAction_Idle);

                Level2.SetActive(false);
                Level3.SetActive(false);
                Level4.SetActive(false);
                RoleAudio.Stop();
            }
        }
    }

    /// <summary>
    /// Spawns one pooled cup for a job using the equipped cup prefab, tinted by the job color and
    /// sized by the level's cup data, then builds its whole tween path.
    /// </summary>
    private void Output(Work _work)
    {
        BaseCupData cupdata = ScriptableSingleton<GameConfig>.Instance.GetCupData(_work.level);
        currentWork = null;
        CupConfig config = ScriptableSingleton<CupSets>.Instance.GetCupConfig(SaveData.playerData.RecentUsingCupId);
        // The start point is a random spot within 1 unit of a point 1.8 above the role.
        Vector2 offset = Helper.InsideUnitCircle() * 1f;
        Vector3 startPos = Role.transform.position + Vector3.up * 1.8f + new Vector3(offset.x, offset.y, 0);
        GameObject cupObj = ObjectPoolMgr.Instance.Alloc(config._object.gameObject, startPos, Quaternion.identity, transform);

        Cup cup = cupObj.GetComponent<Cup>();
        Cups.Add(cup);
        cup.Init(_work.level, _work.color);
        // The cup starts at a tenth of its final scale and grows to cupdata.Scale during the jump.
        cupObj.transform.localScale = Vector3.one * cupdata.Scale * 0.1f;

        float duration = 1.3f;

        Sequence seq = DOTween.Sequence();
        // The first phase spins the cup two full turns, jumps it to the spawn point with a 1.8
        // peak and grows it, all over 1.3 s with InSine easing.
        seq.Append(cupObj.transform.DORotate(Vector3.forward * 720, duration, RotateMode.FastBeyond360));
        Vector2 offset1 = Helper.InsideUnitCircle() * 0.04f;
        // The landing point is the spawn point jittered by up to 0.04 and raised by the cup's
        // YOffset times its scale.
        Vector3 pos = SpawnPoint.position + new Vector3(offset1.x, offset1.y) + Vector3.up * cup.YOffset * cupdata.Scale;
        seq.Join(cupObj.transform.DOJump(pos, 1.8f, 1, duration));
        seq.Join(cupObj.transform.DOScale(cupdata.Scale, duration));
        seq.SetEase(Ease.InSine);

        Sequence seq1 = DOTween.Sequence();

        seq1.Append(seq);

        // The conveyor phase moves at 2.2 units per second to x = 2.5. For example, landing at x =
        // -1.9 gives (2.5 + 1.9) / 2.2 = 2 s.
        float mTime = (2.5f - pos.x) / 2.2f;

        seq1.Append(cupObj.transform.DOMoveX(2.5f, mTime).SetEase(Ease.Linear));

        // Sale only runs when the slide completes, so killing the sequence first, as ClearWork
        // does, skips the sale.
        seq1.OnComplete(delegate ()
         {
             Sale(cup);
         });

        // Stored on the cup so that ClearWork can kill it.
        cup.Animate = seq1;
    }

    /// <summary>
    /// Sells a cup that reached the end of the conveyor. It credits the price to GameLogic and the
    /// player's coins, plays the coin sound and effect, launches the coin sprites, shows a "+price"
    /// tip and returns the cup to the pool.
    /// </summary>
    private void Sale(Cup _cup)
    {
        Cups.Remove(_cup);
        Debug.Log("Sale!");
        BaseCupData cupdata = ScriptableSingleton<GameConfig>.Instance.GetCupData(_cup.Level);
        SingletonMono<GameLogic>.Instance.PlusCoin(cupdata.Price);
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.coin);
        FXController.Instance.Show("CoinFx", _cup.transform.position + Vector3.up * 0.5f);
        // One coin sprite per unit of price, so a price of 3 launches three coins.
        for (int _j = 0; _j < cupdata.Price; _j++)
        {
            GameObject coinObj = ObjectPoolMgr.Instance.Alloc(CoinPrefab, _cup.transform.position, Quaternion.identity);
            float offsetX = Helper.RandomRange(-2f, 1f);
            float targetY = SpawnPoint.position.y;
            Sequence seq = DOTween.Sequence();
            // Each coin makes two hops of height 0.4 over 1 s, to the spawn point's height at an x
            // shifted by a random amount between -2 and 1.
            seq.Append(coinObj.transform.DOJump(new Vector3(_cup.transform.position.x + offsetX, targetY, 0), 0.4f, 2, 1).SetEase(Ease.Linear));
            // The UI coin target goes to screen space and back to world space, so the second 1 s
            // tween ends where the counter is drawn.
            Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, GameBoxUI.Instance.coinUITarget.position);
            pos = Camera.main.ScreenToWorldPoint(pos);
            seq.Append(coinObj.transform.DOMove(pos, 1));
            FlyCoin flyCoin = coinObj.GetComponent<FlyCoin>();
            flyCoin.Animate = seq;
            flyCoin.IsFinished = false;
            Coins.Add(flyCoin);
            // This only flags the coin; UpdateFlyCoin recycles it on a later frame.
            seq.OnComplete(delegate ()
             {
                 flyCoin.IsFinished = true;
             });
        }

        Vector2 pos1;
        Helper.WorldPoint2RectLocalPoit(_cup.transform.position + Vector3.up * 0.7f + Vector3.right * 0.4f, Camera.main, PopupWindowUI.instance.Rect, out pos1);
        PopupTips.Show(new PoptipsParam(PopupTips.poptips_coin, "+" + cupdata.Price.ToString())
        { destroyTime = 0, rectlocalPos = pos1 });
        ObjectPoolMgr.Instance.Recycle(_cup.gameObject);
        Cups.Remove(_cup);
    }

    /// <summary>
    /// Queues _count cup jobs and updates the role's action state. A level equal to the current
    /// State only restarts the Power countdown, and a higher level also switches the animation,
    /// effect object and audio. A lower level changes nothing, so at State 3 a Level_2 break leaves
    /// Power alone, while a Level_4 break sets State 4 and Power 4.5.
    /// </summary>
    public void AddWork(BlockColor _color, BreakLevel _level, int _count)
    {
        Color clr = ScriptableSingleton<GameConfig>.Instance.GetColor(_color);
        BaseCupData cupdata = ScriptableSingleton<GameConfig>.Instance.GetCupData(_level);
        if (_level == BreakLevel.Level_1)
        {
            if (State <= 1)
            {
                Power = 2.5f;
                if (State < 1)
                {
                    Level2.SetActive(false);
                    Level3.SetActive(false);
                    Level4.SetActive(false);
                    State = 1;
                    Role.SetStateTriger(Role.GameAction_1);
                    RoleAudio.clip = ScriptableSingleton<AudioSources>.Instance.Action_1Audio;
                    RoleAudio.Play();
                }
            }
        }
        else if (_level == BreakLevel.Level_2)
        {
            if (State <= 2)
            {
                Power = 3;
                if (State < 2)
                {
                    Level2.SetActive(true);
                    Level3.SetActive(false);
                    Level4.SetActive(false);
                    State = 2;
                    Role.SetStateTriger(Role.GameAction_2);
                    RoleAudio.clip = ScriptableSingleton<AudioSources>.Instance.Action_2Audio;
                    RoleAudio.Play();
                }
            }
        }
        else if (_level == BreakLevel.Level_3)
        {
            if (State <= 3)
            {
                Power = 4;
                if (State < 3)
                {
                    Level2.SetActive(false);
                    Level3.SetActive(true);
                    Level4.SetActive(false);
                    State = 3;
                    Role.SetStateTriger(Role.GameAction_3);
                    RoleAudio.clip = ScriptableSingleton<AudioSources>.Instance.Action_3Audio;
                    RoleAudio.Play();
                }
            }
        }
        else if (_level == BreakLevel.Level_4)
        {
            if (State <= 4)
            {
                Power = 4.5f;
                if (State < 4)
                {
                    Level2.SetActive(false);
                    Level3.SetActive(false);
                    Level4.SetActive(true);
                    State = 4;
                    Role.SetStateTriger(Role.GameAction_4);
                    RoleAudio.clip = ScriptableSingleton<AudioSources>.Instance.Action_4Audio;
                    RoleAudio.Play();
                }
            }
        }

        for (int _i = 0; _i < _count; _i++)
        {
            // The level's cup Duration is split across the batch, so the batch takes Duration in
            // total: Duration 2 with _count 4 gives four 0.5 s jobs. With _count 0 no job is
            // queued.
            Work w = new Work(clr, _level, cupdata.Duration / _count);
            works.Enqueue(w);
        }
    }

    /// <summary>
    /// Enters bonus time: UpdateWork stops timing jobs, and the coroutine outputs everything left.
    /// </summary>
    public void BonusTime()
    {
        inBonusTime = true;
        StartCoroutine(FinishWork());
    }

    /// <summary>
    /// Flushes the queue over about 1.5 s in total, then outputs the item that was in progress. With
    /// an empty queue the division gives infinity, which is harmless because the loop does not run.
    /// </summary>
    IEnumerator FinishWork()
    {
        // The job is captured before the loop because each Output call sets currentWork to null.
        Work inProgress = currentWork;
        float waitTime = 1.5f / works.Count;
        while (works.Count > 0)
        {
            Output(works.Dequeue());
            yield return new WaitForSeconds(waitTime);
        }

        if (inProgress != null)
        {
            Output(inProgress);
        }
    }

    /// <summary>
    /// Drops queued jobs and recycles every cup and coin still tracked. Killing their tweens first
    /// keeps Sale and the coin-finished callback from running on objects already returned to the
    /// pool.
    /// </summary>
    public void ClearWork()
    {
        works.Clear();
        for (int _i = 0; _i < Cups.Count; _i++)
        {
            Cup _cup = Cups[_i];
            if (_cup.Animate != null)
            {
                _cup.Animate.Kill();
            }
            ObjectPoolMgr.Instance.Recycle(_cup.gameObject);
        }
        Cups.Clear();
        for (int _j = 0; _j < Coins.Count; _j++)
        {
            FlyCoin _coin = Coins[_j];
            if (_coin.Animate != null)
            {
                _coin.Animate.Kill();
            }
            _coin.IsFinished = true;
            ObjectPoolMgr.Instance.Recycle(_coin.gameObject);
        }
        Coins.Clear();
    }

    /// <summary>
    /// True only after BonusTime has started and no cups remain; GameLogic requires this together
    /// with the board finishing before it ends the day.
    /// </summary>
    public bool WorkFinished()
    {
        return workFinish;
    }

    private void OnGUI()
    {
    }
}

/// <summary>
/// One pending cup: level selects the cup data, color tints the cup, and duration is the seconds
/// before it spawns.
/// </summary>
internal class Work
{
    public BreakLevel level;
    public float duration;
    public Color color;
    public Work(Color _color, BreakLevel _level, float _duration)
    {
        color = _color;
        level = _level;
        duration = _duration;
    }
}
