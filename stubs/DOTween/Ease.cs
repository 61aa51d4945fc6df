// Stand-in for DOTween (DG.Tweening.Ease): the ease types and their curves.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only the sine, quad, cubic and quart eases, whereas DOTween's Ease also has
    /// the quint, expo, circ, elastic, back, bounce, flash and custom-curve types.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart
    }

    internal static class EaseCurves
    {
        // The ease a tween gets when none is set.
        internal const Ease Default = Ease.OutQuad;

        /// <summary>
        /// Maps linear progress t (0..1) to eased progress.
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            double x = t;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.InQuad:
                    return (float)(x * x);
                case Ease.InOutQuad:
                    return (float)(x < 0.5 ? 2 * x * x : 1 - Math.Pow(-2 * x + 2, 2) / 2);
                case Ease.InCubic:
                    return (float)(x * x * x);
                case Ease.OutCubic:
                    return (float)(1 - Math.Pow(1 - x, 3));
                case Ease.InOutCubic:
                    return (float)(x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(-2 * x + 2, 3) / 2);
                case Ease.InQuart:
                    return (float)(x * x * x * x);
                case Ease.OutQuart:
                    return (float)(1 - Math.Pow(1 - x, 4));
                case Ease.InOutQuart:
                    return (float)(x < 0.5 ? 8 * x * x * x * x : 1 - Math.Pow(-2 * x + 2, 4) / 2);
                case Ease.OutQuad:
                case Ease.Unset:
                default:
                    return (float)(1 - (1 - x) * (1 - x));
            }
        }
    }
}
