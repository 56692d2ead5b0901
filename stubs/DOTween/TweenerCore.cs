// Small working replacement for the tween library (DG.Tweening), written for this project: the value tweener.
using System;

namespace DG.Tweening.Core
{
    // Tweens a value of type T from what the getter reads at start-up to the end value, writing it through
    // the setter; mix gives the value at an eased share (exactly the end value at share 1).
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> mix;
        readonly T end;
        T start;

        internal TweenerCore(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> mix)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.mix = mix;
        }

        internal override void Startup() { start = getter(); }

        internal override void Render(double p, bool last) { setter(mix(start, end, Share(p, last))); }
    }
}
