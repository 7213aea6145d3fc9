/*
 * Wraps a spawned role. Init sets its sprite sorting order and Animator speed, SetStateTriger
 * fires an Animator trigger, and PlayUIAnim plays a Spine animation on track 0 of the UI skeleton.
 */
using Spine.Unity;
using UnityEngine;

public class Role : MonoBehaviour
{
    //Animator的触发器名
    public const string GameAction_Idle = "Idle";
    public const string GameAction_1 = "Action_1";
    public const string GameAction_2 = "Action_2";
    public const string GameAction_3 = "Action_3";
    public const string GameAction_4 = "Action_4";

    [SerializeField] Animator animator;
    //UI中使用的spine
    [SerializeField] SkeletonGraphic skeletonGraphic;

    public void Init(int sortingOrder, int animSpeed)
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        // The sorting order is set only when the object has a SpriteRenderer, while the Animator
        // speed is always set.
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = sortingOrder;
        }
        animator.speed = animSpeed;
    }

    public void SetStateTriger(string trigger)
    {
        animator.SetTrigger(trigger);
    }

    public void PlayUIAnim(string animName, bool loop)
    {
        skeletonGraphic.AnimationState.SetAnimation(0, animName, loop);
    }
}
