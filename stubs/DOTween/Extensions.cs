// Small working replacement for the tween library (DG.Tweening), written for this project: DO* shortcuts and settings.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    // The DO* tweens the game starts on engine objects; each one's target is the object it is called on.
    public static class ShortcutExtensions
    {
        static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> mix)
            => new TweenerCore<T>(target, get, set, end, duration, mix);

        static float F(float a, float b, float t) => t == 1 ? b : a + (b - a) * t;
        static Vector2 V2(Vector2 a, Vector2 b, float t) => new Vector2(F(a.x, b.x, t), F(a.y, b.y, t));
        static Vector3 V3(Vector3 a, Vector3 b, float t) => new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t));

        // The shortest signed turn from angle a to angle b, in degrees.
        static float Turn(float a, float b)
        {
            float d = (b - a) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
            => Make(t, () => t.position, v => t.position = v, end, duration, V3);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
            => Make(t, () => t.localPosition, v => t.localPosition = v, end, duration, V3);

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
            => Make(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, end, duration, F);

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
            => Make(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, end, duration, F);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration)
            => Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, V2);

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration)
            => Make(t, () => t.anchoredPosition.x, x => { Vector2 p = t.anchoredPosition; p.x = x; t.anchoredPosition = p; }, end, duration, F);

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
            => Make(t, () => t.anchoredPosition.y, y => { Vector2 p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, end, duration, F);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
            => Make(t, () => t.localScale, v => t.localScale = v, end, duration, V3);

        public static Tweener DOScale(this Transform t, float end, float duration)
            => t.DOScale(new Vector3(end, end, end), duration);

        public static Tweener DOScaleX(this Transform t, float end, float duration)
            => Make(t, () => t.localScale.x, x => { Vector3 s = t.localScale; s.x = x; t.localScale = s; }, end, duration, F);

        // To the given local Euler angles: by the shortest turn (Fast) or through the whole difference
        // of the angles (FastBeyond360).
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<Vector3, Vector3, float, Vector3> mix = V3;
            if (mode == RotateMode.Fast)
                mix = (a, b, k) => k == 1 ? b : new Vector3(a.x + Turn(a.x, b.x) * k, a.y + Turn(a.y, b.y) * k, a.z + Turn(a.z, b.z) * k);
            return Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration, mix);
        }

        // Shakes the local position around where it was at start-up and puts it back there at the end.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            ShakePath path = new ShakePath(duration, strength, vibrato, randomness, fadeOut);
            Tweener tween = Make(t, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration, (a, b, k) =>
            {
                Vector3 v = a + path.At(k);
                return snapping && k < 1 ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        // Shakes the local scale around what it was at start-up and puts it back at the end.
        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            ShakePath path = new ShakePath(duration, strength, vibrato, randomness, fadeOut);
            Tweener tween = Make(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration, (a, b, k) => a + path.At(k));
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOFade(this Graphic g, float end, float duration)
            => Make(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, end, duration, F);

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
            => Make(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, end, duration, F);

        public static Tweener DOFillAmount(this Image image, float end, float duration)
            => Make(image, () => image.fillAmount, f => image.fillAmount = f, end, duration, F);

        // Types the end text: the share of time gives the share of its characters shown.
        public static Tweener DOText(this Text text, string end, float duration)
            => Make(text, () => text.text, s => text.text = s, end ?? string.Empty, duration,
                (a, b, k) => k >= 1 ? b : b.Substring(0, Mathf.Clamp((int)(b.Length * k), 0, b.Length)));

        // Kills the tweens whose target is this object (Kill(complete) on each).
        public static void DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);
    }

    // Settings and control, on tweens and sequences alike; each setting returns the tween for chaining.
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        // loops -1: forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // Called once, at the end of the last loop (not when killed).
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }

        // Tweens play from their creation; this is for the callers that say so.
        public static T Play<T>(this T t) where T : Tween => t;

        // Nothing happens on a null or dead tween.
        public static void Kill(this Tween t, bool complete = false) { t?.Stop(complete); }

        // For `yield return`: waits while the tween lives and has not finished.
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);
    }
}
