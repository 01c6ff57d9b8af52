// Stand-in for DOTween (DG.Tweening): a sequence of nested tweens placed on its own timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<Tween> _tweens = new List<Tween>();
        readonly List<float> _at = new List<float>();
        float _lastPos;
        int _lastLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        // The nested tween leaves the active list; its delay becomes an interval before it.
        internal void Insert(float at, Tween t)
        {
            DOTween.Tweens.Remove(t);
            if (t.loops < 0) t.loops = 1;
            at += t.delay;
            t.delay = t.elapsedDelay = 0;
            _tweens.Add(t);
            _at.Add(at);
            if (at + t.duration * t.loops > duration) duration = at + t.duration * t.loops;
        }

        internal override bool Startup() => true;

        internal override bool Apply(float e, int loop)
        {
            float pos = e * duration;
            // a new loop: finish the previous one, then rewind
            if (loop != _lastLoop && loopType == LoopType.Restart && !GotoNested(duration)) return false;
            _lastLoop = loop;
            return GotoNested(pos);
        }

        bool GotoNested(float pos)
        {
            float last = _lastPos;
            _lastPos = pos;
            for (int k = 0; k < _tweens.Count; k++)
            {
                // backwards, the later tweens rewind first; a tween whose span neither position reaches is left alone
                int i = pos < last ? _tweens.Count - 1 - k : k;
                Tween t = _tweens[i];
                float full = t.duration * t.loops, local = Math.Max(0, Math.Min(full, pos - _at[i]));
                if (pos < _at[i] && (last < _at[i] || !t.started) || pos > _at[i] + full && last > _at[i] + full) continue;
                if (!t.Goto(local)) return false;
            }
            return true;
        }
    }
}
