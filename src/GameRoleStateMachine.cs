/*
 * Animator state behaviour whose state-enter callback does nothing.
 */
using UnityEngine;
using UnityEngine.Rendering;
public class GameRoleStateMachine : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
