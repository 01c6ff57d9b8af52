// Stand-in for DOTween (DG.Tweening): a tween of one target value (its getter/setter closures made by the shortcuts).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        readonly Func<Action<float>> _setup;
        Action<float> _apply;

        // setup reads the start value (when the tween starts, after its delay) and returns the setter of the eased progress.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            _setup = setup;
            DOTween.Add(this);
        }

        internal override bool Startup()
        {
            if (target == null) return false;
            _apply = _setup();
            return true;
        }

        internal override bool Apply(float e, int loop)
        {
            if (target == null) return false;
            _apply(e);
            return true;
        }

        // Helpers for the shortcuts: from the current value to end.
        internal static Tweener To(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
            => new Tweener(target, duration, () => { float s = get(); return e => set(s + (end - s) * e); });

        internal static Tweener To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => new Tweener(target, duration, () => { Vector3 s = get(); return e => set(s + (end - s) * e); });

        internal static Tweener To(UnityEngine.Object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
            => new Tweener(target, duration, () => { Vector2 s = get(); return e => set(s + (end - s) * e); });

        // Additive tween: adds the change since the last update, so several can run on the same value.
        internal static Tweener By(UnityEngine.Object target, Action<Vector3> add, Vector3 by, float duration)
            => new Tweener(target, duration, () => { Vector3 last = Vector3.zero; return e => { add(by * e - last); last = by * e; }; });

        // Goes through offsets from the start value (offsets[0] and the last one are zero): shakes and punches.
        internal static Tweener Path(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3[] offsets, float duration)
            => new Tweener(target, duration, () =>
            {
                Vector3 s = get();
                int n = offsets.Length - 1;
                return e =>
                {
                    float f = Math.Max(0, Math.Min(1, e)) * n;
                    int i = Math.Min((int)f, n - 1);
                    set(s + offsets[i] + (offsets[i + 1] - offsets[i]) * (f - i));
                };
            });
    }
}
