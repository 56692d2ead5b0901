// Small working replacement for the tween library (DG.Tweening), written for this project: sequences.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    // Tweens, pauses and callbacks one after another on one clock. The sequence moves its tweens itself;
    // each reads its start value when the sequence reaches it. Loops restart from the start values.
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal double at;
            internal Tween tween;
            internal Action callback;
            internal bool fired;
        }

        readonly List<Item> items = new List<Item>();
        double length;
        int turn;

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { at = length, tween = t });
            Grow(t.delay + t.Span);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            Grow(interval);
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            items.Add(new Item { at = length, callback = callback });
            return this;
        }

        void Grow(double time)
        {
            length += time;
            duration = (float)length;
        }

        internal override void Render(double p, bool last)
        {
            int to;
            double s;
            if (last) { to = loops < 0 ? turn : loops - 1; s = length; }
            else if (length <= 0) { to = turn; s = 0; }
            else { to = (int)Math.Floor(p / length); s = p - to * length; }
            while (turn < to)
            {
                RunTo(length);
                if (!active) return;
                turn++;
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item it = items[i];
                    it.fired = false;
                    if (it.tween != null && it.tween.active) it.tween.Rewind();
                }
            }
            RunTo(s);
        }

        // Brings every part to sequence time s of this loop, in the order they were added.
        void RunTo(double s)
        {
            for (int i = 0; i < items.Count && active; i++)
            {
                Item it = items[i];
                if (s + Eps < it.at) continue;
                if (it.callback != null)
                {
                    if (!it.fired) { it.fired = true; DOTween.Call(it.callback); }
                }
                else if (it.tween.active) it.tween.Goto(s - it.at);
            }
        }

        // A tween inside whose target is destroyed stops the whole sequence.
        internal override bool TargetGone()
        {
            foreach (Item it in items)
                if (it.tween != null && it.tween.active && it.tween.TargetGone()) return true;
            return false;
        }

        internal void KillNested(object target)
        {
            foreach (Item it in items)
            {
                if (it.tween == null || !it.tween.active) continue;
                if (ReferenceEquals(it.tween.target, target)) it.tween.Deactivate();
                else if (it.tween is Sequence s) s.KillNested(target);
            }
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item it in items) it.tween?.Deactivate();
        }
    }
}
