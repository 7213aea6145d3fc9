// Stand-in for DOTween's update loop (DG.Tweening.Core.TweenManager): advances the live tweens once a
// frame on UnityEngine.StandIn.Engine.Tick by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.Tick += Update;
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        static void Update()
        {
            // Tweens made during this update wait for the next frame.
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed && !t.isSequenced)
                {
                    t.Advance(Time.deltaTime);
                }
            }
            tweens.RemoveAll(t => t.killed || t.isSequenced);
        }

        // Callbacks run in safe mode: an error is logged and the tweens go on.
        internal static void Invoke(Action callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween callback error: " + e);
            }
        }
    }
}
