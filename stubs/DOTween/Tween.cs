// Small working replacement for the tween library (DG.Tweening), written for this project: tweens and their clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    // One animation over time. It plays from its creation (there is no pausing); it is moved each engine frame (Engine.OnFrame) by Time.deltaTime,
    // from the first frame event after its creation; a tween inside a Sequence is moved by the sequence only.
    public abstract class Tween
    {
        internal const double Eps = 1e-5;

        internal object target;
        internal float delay, duration;
        internal int loops = 1;                 // -1: forever
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        internal bool active = true;            // false once killed or finished (a nested one: killed)
        internal bool started;                  // the delay has passed and the start value is read
        internal bool complete;                 // reached the end of its last loop
        internal Sequence parent;
        double elapsed;                         // own clock, delay included (tweens not in a sequence)

        internal Tween() { DOTween.Add(this); }

        // Time from the end of the delay to the end of the last loop.
        internal double Span => loops < 0 ? double.PositiveInfinity : (double)duration * loops;

        // Reads the start values (a Tweener) once, when the delay has passed.
        internal virtual void Startup() { }

        // Shows the state at time p after the delay; last: p is the end of the last loop.
        internal abstract void Render(double p, bool last);

        internal virtual bool TargetGone() => target is UnityEngine.Object o && !o;

        internal void Step(double dt)
        {
            elapsed += dt;
            Goto(elapsed);
        }

        // Moves to time x since play began (delay included); fires OnComplete at the end of the last loop.
        internal void Goto(double x)
        {
            if (complete || x + Eps < delay) return;
            if (!started) { started = true; Startup(); }
            double p = Math.Max(0, x - delay);
            bool last = p >= Span - Eps;
            Render(last ? Span : p, last);
            if (!active) return;                // killed by a callback inside a sequence
            if (last && !complete)
            {
                complete = true;
                if (parent == null) active = false;
                DOTween.Call(onComplete);
            }
        }

        // Back to the start values, for the next loop of a restarting sequence.
        internal virtual void Rewind()
        {
            if (started) Render(0, false);
            complete = false;
        }

        // Kill; completeFirst (not for a tween inside a sequence): jump to the end and fire OnComplete first.
        internal void Stop(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst && parent == null && loops >= 0) Goto(delay + Span);
            Deactivate();
        }

        internal virtual void Deactivate() { active = false; }
    }

    // A tween of one value of a target, read and written through its property.
    public abstract class Tweener : Tween
    {
        internal Tweener() { }

        // The share of the change (eased) at time p.
        internal float Share(double p, bool last)
        {
            int turn;
            double local;
            if (duration <= 0 || last) { turn = loops < 0 ? 0 : loops - 1; local = duration; }
            else { turn = (int)Math.Floor(p / duration); local = p - (double)turn * duration; }
            float t = duration <= 0 ? 1 : (float)(local / duration);
            if (loopType == LoopType.Yoyo && turn % 2 == 1) t = 1 - t;
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            return EaseCurve.Evaluate(ease, t);
        }
    }

    // Runs every tween on the engine's frame and forgets them all when the engine resets.
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnFrame += Update;
                Engine.OnReset += () => { foreach (Tween x in tweens) x.Deactivate(); tweens.Clear(); };
            }
            tweens.Add(t);
        }

        public static Sequence Sequence() => new Sequence();

        public static void KillAll(bool complete = false)
        {
            foreach (Tween t in tweens.ToArray())
                if (t.parent == null) t.Stop(complete);
            tweens.RemoveAll(t => !t.active);
        }

        // DOKill: the tweens whose target is this object, also inside sequences (which go on without them).
        internal static void KillTarget(object target, bool complete)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (ReferenceEquals(t.target, target)) t.Stop(complete);
                else if (t is Sequence s) s.KillNested(target);
            }
            tweens.RemoveAll(t => !t.active);
        }

        static void Update()
        {
            double dt = Time.deltaTime;
            // Tweens made while this runs (in callbacks) wait for the next frame.
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                if (t.TargetGone()) { t.Stop(false); continue; }
                try { t.Step(dt); }
                catch (Exception e) { Engine.LogException(e); t.Stop(false); }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        // A callback that throws is reported like a throwing Update, and the tween goes on.
        internal static void Call(Action action)
        {
            try { action?.Invoke(); }
            catch (Exception e) { Engine.LogException(e); }
        }
    }

    // Keeps a coroutine waiting while the tween is alive and not finished.
    sealed class TweenWait : CustomYieldInstruction
    {
        readonly Tween tween;
        internal TweenWait(Tween tween) { this.tween = tween; }
        public override bool keepWaiting => tween.active && !tween.complete;
    }
}
