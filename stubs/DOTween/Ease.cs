// Small working replacement for the tween library (DG.Tweening), written for this project: eases and modes.
using System;

namespace DG.Tweening
{
    // The eases the game names, plus OutQuad, which every tween uses until SetEase says otherwise.
    public enum Ease { Linear, OutQuad, OutSine, InOutSine, OutQuart, InOutQuart, InBack, OutBack, InOutBack }

    public enum LoopType { Restart, Yoyo }

    // Fast: the shortest way to the given angles. FastBeyond360: through the full difference of the angles
    // (from 0, an end of 360 spins once).
    public enum RotateMode { Fast, FastBeyond360 }

    internal static class EaseCurve
    {
        const float Back = 1.70158f;
        const float BackInOut = Back * 1.525f;

        // Maps the share of time t (0..1) to the share of the change; 0 -> 0 and 1 -> 1 for every ease.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2;
                case Ease.OutQuart: { float u = 1 - t; return 1 - u * u * u * u; }
                case Ease.InOutQuart:
                    if (t < 0.5f) return 8 * t * t * t * t;
                    { float u = 2 - 2 * t; return 1 - u * u * u * u / 2; }
                case Ease.InBack: return t * t * ((Back + 1) * t - Back);
                case Ease.OutBack: { float u = t - 1; return 1 + u * u * ((Back + 1) * u + Back); }
                case Ease.InOutBack:
                    if (t < 0.5f) { float u = 2 * t; return u * u * ((BackInOut + 1) * u - BackInOut) / 2; }
                    { float u = 2 * t - 2; return (u * u * ((BackInOut + 1) * u + BackInOut) + 2) / 2; }
                default: throw new ArgumentOutOfRangeException(nameof(ease));
            }
        }
    }
}
