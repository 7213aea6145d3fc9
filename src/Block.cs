/*
 * Drives one board piece: its colored skin, a pop-in on spawn, a two-state move machine and its
 * break effect. An owner calls MoveTo to start an accelerating move toward a target, then
 * UpdateBlock each frame until the block snaps onto the target and returns to MoveDone, which
 * plays a landing animation. MoveTo is ignored while a move runs, so a new target only takes
 * effect after the current one is reached.
 */
using UnityEngine;
using DG.Tweening;

public class Block : MonoBehaviour
{
    [SerializeField]
    private Sprite RedSprite;
    [SerializeField]
    private Sprite GreenSprite;
    [SerializeField]
    private Sprite YellowSprite;
    [SerializeField]
    private Sprite BlueSprite;
    [SerializeField]
    private Sprite PurpleSprite;
    [SerializeField]
    private Animator BlockAnimator;
    [SerializeField]
    private Spine.Unity.SkeletonMecanim Skeleton;
    /// <summary>
    /// Starts as MoveDone, set in Awake, which is the only state in which MoveTo is accepted.
    /// </summary>
    private BlockState currentState;
    [HideInInspector]
    public BlockColor Color;
    private Vector2 moveTarget;
    private float moveTime = 0;
    private bool selected = false;
    public BlockType Type;
    private bool playFallAudio = false;

    void Awake()
    {
        currentState = BlockState.MoveDone;
    }
    void Start()
    {

    }

    /// <summary>
    /// Places the block and picks a random color from all BlockColor values. It then pops the block
    /// in from zero scale over 0.6 s after a random delay of up to 0.4 s, so a fresh board does not
    /// appear all at once.
    /// </summary>
    public void Init(Vector2 _p)
    {
        selected = false;
        transform.localPosition = _p;
        transform.localScale = Vector3.zero;
        BlockColor[] clrs = System.Enum.GetValues(typeof(BlockColor)) as BlockColor[];
        BlockColor clr = clrs[Helper.RandomRange(0, clrs.Length)];
        SetColor(clr);
        transform.DOScale(Vector3.one, 0.6f).SetDelay(Helper.RandomRange(0f, 0.4f)).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Only Normal blocks take a color and a colored skin; other types keep their previous Color
    /// value and show the default skin.
    /// </summary>
    public void SetColor(BlockColor _color)
    {
        if (Type == BlockType.Normal)
        {
            Color = _color;
            switch (_color)
            {
                case BlockColor.Red:
                    Skeleton.skeleton.SetSkin("2");
                    break;
                case BlockColor.Blue:
                    Skeleton.skeleton.SetSkin("3");
                    break;
                case BlockColor.Green:
                    Skeleton.skeleton.SetSkin("1");
                    break;
                case BlockColor.Yellow:
                    Skeleton.skeleton.SetSkin("4");
                    break;
                case BlockColor.Purple:
                    Skeleton.skeleton.SetSkin("5");
                    break;
            }
        }
        else
        {
            Skeleton.skeleton.SetSkin("default");
        }
    }

    public void UpdateBlock(float _deltaTime)
    {
        switch (currentState)
        {
            case BlockState.Moving:
                {
                    Moving(_deltaTime);
                    // Falls finish once y reaches or passes the target going down, and other moves
                    // once x reaches or passes it going left. Any overshoot is removed by snapping
                    // to the target.
                    if (moveFall)
                    {
                        if (transform.localPosition.y <= moveTarget.y)
                        {
                            transform.localPosition = moveTarget;
                            SetState(BlockState.MoveDone);
                        }
                    }
                    else
                    {
                        if (transform.localPosition.x <= moveTarget.x)
                        {
                            transform.localPosition = moveTarget;
                            SetState(BlockState.MoveDone);
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Setting the current state again does nothing; otherwise the old state's exit runs, then the
    /// new state's entry, and then the state is recorded.
    /// </summary>
    private void SetState(BlockState _state)
    {
        if (currentState == _state)
        {
            return;
        }

        ExitState(currentState);
        EnterState(_state);
        currentState = _state;
        Debug.Log("设置状态：" + _state);
    }

    private void EnterState(BlockState _state)
    {
        switch (_state)
        {
            case BlockState.Moving:
                {
                    // Resets the acceleration clock so the move starts at 0.1 × 50 = 5 units per
                    // second.
                    moveTime = 0.1f;
                    break;
                }
            case BlockState.MoveDone:
                {
                    // Landing feedback: a Fall trigger, plus the fall sound if MoveTo asked for
                    // it, after a fall, or a Left trigger after a sideways move.
                    if (moveFall)
                    {
                        if (playFallAudio)
                        {
                            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.blockFall);
                        }
                        BlockAnimator.SetTrigger("Fall");
                    }
                    else
                    {
                        BlockAnimator.SetTrigger("Left");
                    }
                    break;
                }
        }
    }

    private void ExitState(BlockState _state)
    {

    }

    public BlockState GetBlockState()
    {
        return currentState;
    }

    public void Select()
    {
        selected = true;
        BlockAnimator.SetTrigger("Selected");
    }

    public bool IsSelected()
    {
        return selected;
    }

    /// <summary>
    /// Plays the break effect matching Color, then returns the block to the pool, after which the
    /// same object can be handed out again.
    /// </summary>
    public void Break()
    {
        switch (Color)
        {
            case BlockColor.Red:
                FXController.Instance.Show("BreakEffectRed", transform.position);
                break;
            case BlockColor.Blue:
                FXController.Instance.Show("BreakEffectBlue", transform.position);
                break;
            case BlockColor.Green:
                FXController.Instance.Show("BreakEffectGreen", transform.position);
                break;
            case BlockColor.Yellow:
                FXController.Instance.Show("BreakEffectYellow", transform.position);
                break;
            case BlockColor.Purple:
                FXController.Instance.Show("BreakEffectPurple", transform.position);
                break;
        }
        ObjectPoolMgr.Instance.Recycle(this.gameObject);
    }

    public bool IsMoving()
    {
        return currentState == BlockState.Moving;
    }

    private Vector2 moveDirection = Vector2.zero;

    bool moveFall = true;
    /// <summary>
    /// Speed rises by 50 units per second every second. For example, 0.3 s into a move, moveTime is
    /// 0.4 and speed is 20 units per second.
    /// </summary>
    private void Moving(float _deltaTime)
    {
        moveTime += _deltaTime;
        float speed = moveTime * 50f;
        transform.localPosition += new Vector3(moveDirection.x, moveDirection.y, 0) * _deltaTime * speed;
    }

    /// <summary>
    /// _moveDir true marks a fall. The direction is normalized once here and kept for the whole
    /// move.
    /// </summary>
    public void MoveTo(Vector2 _pos, bool _moveDir, bool _playFallAudio = false)
    {
        if (currentState == BlockState.MoveDone)
        {
            playFallAudio = _playFallAudio;
            moveFall = _moveDir;
            moveDirection = (_pos - new Vector2(transform.localPosition.x, transform.localPosition.y)).normalized;
            moveTarget = _pos;
            SetState(BlockState.Moving);
        }
    }
}
