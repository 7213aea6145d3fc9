/*
 * Tweens a Text's displayed integer from its current value to newValue with DOTween, rewriting the
 * text on each update and writing the exact target before onComplete runs.
 */
using DG.Tweening;
using System;
using UnityEngine.UI;

public static class MyExtension
{
    public static void Rolling2(this Text text, int newValue, float duration = 0.5f, Action onComplete = null)
    {
        int oldValue = 0;
        try
        {
            oldValue = int.Parse(text.text);
        }
        catch (Exception)
        {
            // Text that is not an integer counts from 0, so "abc" rolled to 50 shows 0 rising to
            // 50.
            oldValue = 0;
            UnityEngine.Debug.LogError("text 不是整数");
        }

        int temp = oldValue;
        DOTween.To(() => temp, x => temp = x, newValue, duration)
        .OnUpdate(()=>  {text.text = string.Format("{0}", temp);})
        .OnComplete(()=> { 
            text.text = string.Format("{0}", newValue);
            onComplete?.Invoke();
        });
    }
}
