// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI module):
// the Transform, RectTransform and CanvasGroup tweens the game calls; each reads its start value
// when it starts and is killed quietly once its target is destroyed.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return x => target.position = Lerp(from, endValue, x);
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.position.x;
                return x =>
                {
                    Vector3 p = target.position;
                    p.x = Lerp(from, endValue, x);
                    target.position = p;
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return x => target.localScale = Lerp(from, endValue, x);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // FastBeyond360: the euler angles go from the start to endValue as written (720 = two turns).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                return x => target.eulerAngles = Lerp(from, endValue, x);
            });
        }

        /// <summary>
        /// Returns a Tweener that traces sine arcs. DOTween's DOJump returns a Sequence whose
        /// height comes from looped Y tweens eased out and in.
        /// </summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return x => target.position = Jump(from, endValue, jumpPower, numJumps, x);
            });
        }

        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return x => target.localPosition = Jump(from, endValue, jumpPower, numJumps, x);
            });
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.anchoredPosition3D;
                return x => target.anchoredPosition3D = Lerp(from, endValue, x);
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.alpha;
                return x => target.alpha = Lerp(from, endValue, x);
            });
        }

        static float Lerp(float from, float to, float x)
        {
            return x == 1f ? to : from + (to - from) * x;
        }

        static Vector3 Lerp(Vector3 from, Vector3 to, float x)
        {
            return x == 1f ? to : from + (to - from) * x;
        }

        // numJumps arcs of height jumpPower over the straight path.
        static Vector3 Jump(Vector3 from, Vector3 to, float jumpPower, int numJumps, float x)
        {
            Vector3 p = Lerp(from, to, x);
            if (x != 1f)
            {
                p.y += jumpPower * MathF.Abs(MathF.Sin(MathF.PI * numJumps * x));
            }
            return p;
        }
    }
}
