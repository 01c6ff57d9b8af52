// Stand-in for DOTween (DG.Tweening): controls on a tween (nothing happens on a null or killed tween).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Kill(true) completes the tween first (OnComplete runs); Kill() does not.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete();
            t.active = false;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = true;
            return t;
        }

        // From the start, its delay included.
        public static void Restart(this Tween t)
        {
            if (t == null || !t.active) return;
            t.elapsedDelay = t.elapsed = 0;
            if (t.started && !t.Goto(0)) t.active = false;
            t.playing = true;
        }

        // Waits while the tween is alive and not complete.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
            => t == null ? null : new WaitUntil(() => !t.active || t.complete);
    }
}
