// Small working replacement for the tween library (DG.Tweening), written for this project: shake settings.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    // A shake's settings turned into a path of offsets in the x/y plane: about `vibrato` turns a second,
    // each turning back by 180 degrees give or take `randomness`, shrinking to nothing when fadeOut, and
    // starting and ending at zero.
    internal sealed class ShakePath
    {
        readonly Vector3[] points;

        internal ShakePath(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int segments = Math.Max(2, (int)Math.Round(vibrato * duration));
            points = new Vector3[segments + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < segments; i++)
            {
                if (i > 1) angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                float size = fadeOut ? strength * (segments - i) / segments : strength;
                float rad = angle * Mathf.Deg2Rad;
                points[i] = new Vector3(Mathf.Cos(rad) * size, Mathf.Sin(rad) * size, 0);
            }
        }

        internal Vector3 At(float t)
        {
            float f = Mathf.Clamp01(t) * (points.Length - 1);
            int i = Math.Min((int)f, points.Length - 2);
            return points[i] + (points[i + 1] - points[i]) * (f - i);
        }
    }
}
