/*
 * Plays a full-screen fade that survives scene loads. PlayTransition queues fade-in, fade-out and
 * idle clips and stores two callbacks, which the public OnTotalBlack and FinishAnima hooks invoke.
 * The scene-name overload starts an async load held back from activation and releases it when
 * OnTotalBlack fires.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransition : MonoBehaviour
{
    [SerializeField] private Animation m_animation;
    public static string MainScene = "MainScene";
    public static string GameScene = "GameScene";
    string fadeIn = "SceneTransitionFadeIn";
    string fadeOut = "SceneTransitionFadeOut";
    string idle = "SceneTransitionIdle";
    private Action animaFinished;
    private Action totalBlack;
    private bool finish;

    public static SceneTransition Instance;
    private void Awake()
    {
        Instance = this;
        // Marks the parent, not this object itself, to outlive scene loads.
        DontDestroyOnLoad(transform.parent);
    }
    public void PlayTransition(Action _totalBlack,Action _animaFinished)
    {
        finish = false;
        totalBlack = _totalBlack;
        animaFinished = _animaFinished;
        m_animation.Play(fadeIn);
        m_animation.PlayQueued(fadeOut);
        m_animation.PlayQueued(idle);
    }

    public void PlayTransition(string sceneName)
    {
        StartCoroutine(loadScene(sceneName));
        // StartCoroutine runs loadScene up to its first yield at once, so loadSceneOperation is
        // assigned before the callback can use it.
        PlayTransition(() => { loadSceneOperation.allowSceneActivation = true; }, null);
    }

    AsyncOperation loadSceneOperation;
    IEnumerator loadScene(string name)
    {
        loadSceneOperation= SceneManager.LoadSceneAsync(name);
        loadSceneOperation.allowSceneActivation = false;
        yield return 0;
    }

    public void FinishAnima()
    {
        animaFinished?.Invoke();
        finish = true;
    }

    public void OnTotalBlack()
    {
        totalBlack?.Invoke();
    }

    /// <summary>
    /// True once FinishAnima has run since the last PlayTransition.
    /// </summary>
    internal bool FadeOutEnd()
    {
        return finish;
    }
}
