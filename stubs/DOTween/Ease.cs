// Stand-in for DOTween's Ease and RotateMode enums (DG.Tweening) with the ease curves the game uses
// (Penner's formulas); OutQuad is DOTween's default ease for tweeners, Linear for sequences.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only seven eases. DOTween's enum starts with Unset, so the numbers differ, and default(Ease)
    /// is Linear here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InOutCubic,
        InOutBack,
        OutBounce,
        InOutBounce
    }

    /// <summary>
    /// Only FastBeyond360 exists here, so it is value 0; in DOTween, 0 is Fast.
    /// </summary>
    public enum RotateMode
    {
        FastBeyond360
    }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 3f) / 2f;
                case Ease.InOutBack:
                    const float c = 1.70158f * 1.525f;
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f;
                case Ease.OutBounce:
                    return Bounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
                default:
                    return t;
            }
        }

        static float Bounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
