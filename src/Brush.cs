/*
 * Drives one shared brush animation object. Awake publishes the static Instance and detaches the
 * object from its parent. Init resets the animation and places the object, Play runs the animation
 * and keeps a callback, and OnEnd hides the object before running that callback.
 */
using System;
using UnityEngine;

public class Brush : MonoBehaviour
{
    private Animation anim;
    public static Brush Instance;

    private void Awake()
    {
        Instance = this;
        anim = GetComponent<Animation>();
        transform.parent = null;
    }

    Action animEndCall;
    public void Play(Action onEnd)
    {
        anim.Play();
        animEndCall = onEnd;
    }
    public void OnEnd()
    {
        gameObject.SetActive(false);
        animEndCall?.Invoke();
    }

    public void Init(Vector2 pos)
    {
        anim.Stop();
        anim.Rewind();
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        transform.position = pos;
    }

    public void Hide()
    {
        // Leaves a playing animation running, so only an idle brush is hidden here.
        if (anim != null && anim.isPlaying)
        {
            return;
        }
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }
}
