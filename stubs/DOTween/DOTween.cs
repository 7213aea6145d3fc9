// Stand-in for DOTween's static entry point and tween settings (DG.Tweening.DOTween,
// TweenSettingsExtensions): To for ints, Sequence, and SetDelay/SetEase/OnUpdate/OnComplete.
using System;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                int from = getter();
                return x => setter((int)Math.Round(from + (endValue - from) * (double)x));
            });
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnUpdate<T>(this T t, Action action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
