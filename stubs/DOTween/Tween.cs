// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): tweens run on the engine's frame
// loop (TweenManager); a tween starts (takes its start value) when its delay has passed or its
// sequence reaches it, and ends on exactly its end value.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal const float Epsilon = 0.0001f;

        internal float delay;
        internal Ease ease;
        internal Action onUpdate;
        internal Action onComplete;
        internal bool killed;
        internal bool isSequenced;
        bool completed;
        float elapsed;

        internal abstract float Duration { get; }

        internal float FullDuration
        {
            get { return delay + Duration; }
        }

        public void Kill()
        {
            killed = true;
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (!Goto(elapsed))
            {
                killed = true;
            }
        }

        // Moves to time t (delay included); false when a target was destroyed (safe mode).
        internal bool Goto(float t)
        {
            if (completed || killed || t < delay)
            {
                return true;
            }
            float duration = Duration;
            bool end = t - delay >= duration - Epsilon;
            if (!Apply(end ? 1f : Easing.Evaluate(ease, (t - delay) / duration)))
            {
                return false;
            }
            TweenManager.Invoke(onUpdate);
            if (end)
            {
                completed = true;
                if (!isSequenced)
                {
                    killed = true;
                }
                TweenManager.Invoke(onComplete);
            }
            return true;
        }

        // Shows the tween at eased fraction x (exactly 1 at the end).
        internal abstract bool Apply(float x);
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> startup;
        Action<float> setter;

        // startup reads the start value when the tween starts and returns the setter for a fraction.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            ease = Ease.OutQuad;
            TweenManager.Add(this);
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool Apply(float x)
        {
            if (!ReferenceEquals(target, null) && target == null)
            {
                return false;
            }
            if (setter == null)
            {
                setter = startup();
            }
            setter(x);
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        class Item
        {
            public float start;
            public Tween tween;
            public Action callback;
        }

        readonly List<Item> items = new List<Item>();
        float duration;
        float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal override float Duration
        {
            get { return duration; }
        }

        public Sequence Append(Tween t)
        {
            lastStart = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastStart, t);
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        Sequence Insert(float start, Tween t)
        {
            t.isSequenced = true;
            items.Add(new Item { start = start, tween = t });
            duration = Math.Max(duration, start + t.FullDuration);
            return this;
        }

        internal override bool Apply(float x)
        {
            float position = x * duration;
            foreach (Item item in items)
            {
                if (position < item.start - Epsilon)
                {
                    continue;
                }
                if (item.tween != null)
                {
                    if (!item.tween.Goto(x == 1f ? item.tween.FullDuration : Math.Max(0f, position - item.start)))
                    {
                        return false;
                    }
                }
                else if (item.callback != null)
                {
                    Action callback = item.callback;
                    item.callback = null;
                    TweenManager.Invoke(callback);
                }
            }
            return true;
        }
    }
}
