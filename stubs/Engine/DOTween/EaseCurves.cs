// Part of the DOTween stand-in (package not available here): the ease curves, from the usual easing equations,
// mapping elapsed fraction t in [0, 1] to the interpolation weight (0 at the start, 1 at the end). Unset is DOTween's
// default ease, OutQuad; the Back eases use DOTween's default overshoot.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        const float PiOver2 = MathF.PI * 0.5f;
        const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * PiOver2);
                case Ease.OutSine: return MathF.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - MathF.Pow(1f - t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return MathF.Pow(t, 4);
                case Ease.OutQuart: return 1f - MathF.Pow(1f - t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return MathF.Pow(t, 5);
                case Ease.OutQuint: return 1f - MathF.Pow(1f - t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return MathF.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return 1f - MathF.Pow(2f, -10f * t);
                case Ease.InOutExpo: return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - MathF.Sqrt(1f - t * t);
                case Ease.OutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(1f - (-2f * t + 2f) * (-2f * t + 2f)) + 1f) / 2f;
                // The elastic curves here have a fixed amplitude and period; DOTween lets a tween
                // set both through SetEase.
                case Ease.InElastic: return -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((10f * t - 10.75f) * (2f * MathF.PI / 3f));
                case Ease.OutElastic: return MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
                case Ease.InOutElastic:
                    {
                        const float c5 = 2f * MathF.PI / 4.5f;
                        return t < 0.5f
                            ? -(MathF.Pow(2f, 20f * t - 10f) * MathF.Sin((20f * t - 11.125f) * c5)) / 2f
                            : MathF.Pow(2f, -20f * t + 10f) * MathF.Sin((20f * t - 11.125f) * c5) / 2f + 1f;
                    }
                case Ease.InBack: return (Overshoot + 1f) * t * t * t - Overshoot * t * t;
                case Ease.OutBack: { var u = t - 1f; return 1f + (Overshoot + 1f) * u * u * u + Overshoot * u * u; }
                case Ease.InOutBack:
                    {
                        var c2 = Overshoot * 1.525f;
                        return t < 0.5f
                            ? (2f * t) * (2f * t) * ((c2 + 1f) * 2f * t - c2) / 2f
                            : ((2f * t - 2f) * (2f * t - 2f) * ((c2 + 1f) * (2f * t - 2f) + c2) + 2f) / 2f;
                    }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                // Flash eases are approximated by the matching quadratic curve (no flashing).
                case Ease.Flash: return t;
                case Ease.InFlash: return t * t;
                case Ease.OutFlash: return 1f - (1f - t) * (1f - t);
                case Ease.InOutFlash: return InOut(t, 2);
                default: return t;
            }
        }

        static float InOut(float t, int power) =>
            t < 0.5f ? MathF.Pow(2f, power - 1) * MathF.Pow(t, power) : 1f - MathF.Pow(-2f * t + 2f, power) / 2f;

        static float OutBounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1f / d1) return n1 * t * t;
            if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
            if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }
}
