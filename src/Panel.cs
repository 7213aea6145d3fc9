/*
 * Drives one UI panel through named states on layer 0 of its Animator and toggles its GameObject
 * around them. Initialize must run first, because it caches the animator that SetState and
 * Transition use. Both methods activate the object, play the state, then poll it each frame in
 * OnTransitionFinish. Once the Off state finishes, the object is deactivated, and Transition also
 * runs the caller's callback when its state finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class Panel : MonoBehaviour
{
    public const string OnTransition = "On";
    public const string OffTransition = "Off";
    public const string OnIdleTransition = "OnIdle";
    public const string OffIdleTransition = "OffIdle";
    public Panel_ID Id;
    private CanvasGroup canvasGroup;

    private Animator animator;
    [SerializeField]
    public bool ShowAtStart = false;
    public void Initialize()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                throw new UnityException("Could not find CanvasGroup.");
            }
        }

        if (animator == null)
        {
            animator = GetComponent<Animator>();
            if (animator == null)
            {
                throw new UnityException("Could not find Animator.");
            }
        }
    }

    public void SetState(string stateName)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // A normalized time of 1 starts the state at its end, so the panel jumps straight to the
        // final pose.
        animator.Play(stateName, 0, 1);

        if (OffTransition == stateName)
        {
            StartCoroutine(OnTransitionFinish(stateName, () => { gameObject.SetActive(false); }));
        }
        else
        {
            StartCoroutine(OnTransitionFinish(stateName));
        }
    }

    public void Transition(string transitionName, System.Action animEndCallBack = null)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        animator.Play(transitionName, 0, 0);

        if (OffTransition == transitionName)
        {
            // The caller's callback runs before the object is deactivated.
            StartCoroutine(OnTransitionFinish(transitionName, () => { 
                animEndCallBack?.Invoke();
                gameObject.SetActive(false); 
            }));
        }
        else
        {
            StartCoroutine(OnTransitionFinish(transitionName, animEndCallBack));
        }
    }

    IEnumerator OnTransitionFinish(string name, System.Action animEndCallBack = null)
    {
        // Waiting one frame lets the Animator enter the state passed to Play before its info is
        // read. Each miss starts a fresh copy of this coroutine for the next frame.
        yield return null;
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsName(name) && stateInfo.normalizedTime > 1)
        {
            Debug.LogFormat("TransitionFinish:{0},{1}",Id,name);
            animEndCallBack?.Invoke();
        }
        else
        {
            StartCoroutine(OnTransitionFinish(name, animEndCallBack));
        }
    }
}
