// Stand-in for DOTween (DG.Tweening): a tween's timing (delay, loops, ease), completion and callbacks.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration, delay, elapsedDelay, elapsed, amplitude = 1.70158f, period;
        internal int loops = 1;
        internal LoopType loopType;
        /// <summary>
        /// Every tween starts with OutQuad, which is DOTween's default ease, but DOTween lets
        /// DOTween.defaultEaseType change it and this stub has no such setting.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true, playing = true, started, complete;
        internal UnityEngine.Object target;

        // Captures the start values; false if the target is gone.
        internal abstract bool Startup();
        // Applies eased progress e (plus completed loops when Incremental); false if the target is gone.
        internal abstract bool Apply(float e, int loop);

        // Advances a top-level tween by dt seconds; it is killed when complete or when its target is gone.
        internal void Tick(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            elapsed += dt;
            if (!Goto(elapsed) || complete) active = false;
        }

        // Goes to time t after the delay (all loops counted); fires OnComplete when it completes.
        internal bool Goto(float t)
        {
            if (!started)
            {
                if (!Startup()) return false;
                started = true;
            }
            bool was = complete;
            complete = loops >= 0 && t >= duration * loops;
            int loop = complete ? loops - 1 : duration > 0 ? (int)(t / duration) : 0;
            float pos = complete ? duration : t - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = duration - pos;
            float e = duration > 0 ? Evaluate(pos, duration) : 1;
            if (loopType == LoopType.Incremental) e += loop;
            if (!Apply(e, loop)) return false;
            if (complete && !was) Call(onComplete);
            return true;
        }

        internal void Complete()
        {
            if (active && loops >= 0 && !complete) Goto(duration * loops);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // DOTween's ease equations (t: time, d: duration).
        float Evaluate(float t, float d)
        {
            float x = t / d;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InOutSine: return -0.5f * (float)(Math.Cos(Math.PI * x) - 1);
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return -x * (x - 2);
                case Ease.InOutQuad: x *= 2; return x < 1 ? 0.5f * x * x : -0.5f * ((x - 1) * (x - 3) - 1);
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: x -= 1; return x * x * x + 1;
                case Ease.InOutCubic: x *= 2; if (x < 1) return 0.5f * x * x * x; x -= 2; return 0.5f * (x * x * x + 2);
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (x - 1));
                case Ease.OutExpo: return t == d ? 1 : 1 - (float)Math.Pow(2, -10 * x);
                case Ease.InOutExpo:
                    if (t == 0) return 0;
                    if (t == d) return 1;
                    x *= 2;
                    return x < 1 ? 0.5f * (float)Math.Pow(2, 10 * (x - 1)) : 0.5f * (2 - (float)Math.Pow(2, -10 * (x - 1)));
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - x * x);
                case Ease.OutCirc: x -= 1; return (float)Math.Sqrt(1 - x * x);
                case Ease.OutElastic:
                {
                    if (t == 0) return 0;
                    if (x == 1) return 1;
                    float p = period == 0 ? d * 0.3f : period, a = amplitude, s;
                    if (a < 1) { a = 1; s = p / 4; }
                    else s = p / (2 * (float)Math.PI) * (float)Math.Asin(1 / a);
                    return a * (float)Math.Pow(2, -10 * x) * (float)Math.Sin((x * d - s) * 2 * Math.PI / p) + 1;
                }
                case Ease.OutBounce:
                    if (x < 1 / 2.75f) return 7.5625f * x * x;
                    if (x < 2 / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
                    if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
                    x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
                case Ease.OutFlash:
                {
                    // amplitude = number of flashes, each an OutQuad there and back (period 0: no extra weighting)
                    int step = (int)Math.Ceiling(x * amplitude);
                    float stepLength = 1 / amplitude, u = x - stepLength * (step - 1);
                    if (step % 2 == 0) u = stepLength - u;
                    u /= stepLength;
                    return Math.Min(1, u * (2 - u));
                }
            }
            return x;
        }
    }
}
