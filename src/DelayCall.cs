/*
 * Runs an action after a delay by tweening a throwaway int with DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class DelayCall
{
    public static void Call(System.Action call, float delay)
    {
        int x = 0;
        DOTween.To(() => x, val => x = val, 1, delay).OnComplete(() =>
        {
            call();
        });
    }
}
