// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // True while a coroutine that yielded this must keep waiting (checked once a frame after Update).
        internal virtual bool Waiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // An IEnumerator, as in Unity: a yielded one runs as a nested coroutine until keepWaiting is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();

        internal readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private readonly List<Coroutine> _waiters = new List<Coroutine>();
        private bool _done;
        private object _wait;
        private int _frame;
        private double _until;
        private Coroutine _child;

        private Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; _routine = routine; }

        internal override bool Waiting => !_done;

        // Runs the routine at once up to its first yield.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner._destroyed || !owner._go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            All.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopAll(MonoBehaviour owner, IEnumerator routine)
        {
            for (int i = 0; i < All.Count; i++)
            {
                Coroutine co = All[i];
                if (!co._done && co._owner == owner && (routine == null || co._routine == routine)) co.Stop();
            }
        }

        internal void Stop()
        {
            _done = true;
            if (_child != null && !_child._done) _child.Stop();
        }

        private void Advance()
        {
            while (!_done)
            {
                bool more;
                try { more = _routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, _owner); more = false; }
                if (_done) return;
                if (!more) { Finish(); return; }
                _wait = _routine.Current;
                _frame = Time.frameCount;
                _child = null;
                if (_wait is IEnumerator nested)
                {
                    _child = new Coroutine(_owner, nested);
                    All.Add(_child);
                    _child.Advance();
                    _wait = _child;
                }
                if (_wait is Coroutine c)
                {
                    if (!c._done) { c._waiters.Add(this); return; }
                    continue;
                }
                if (_wait is WaitForSeconds w) _until = Time._time + w._seconds - 1e-6;
                if (_wait is WaitForEndOfFrame && EngineHost._endOfFrameStarted) _frame++;
                return;
            }
        }

        private void Finish()
        {
            _done = true;
            foreach (Coroutine w in _waiters) if (!w._done && w._wait == this) w.Advance();
        }

        // Resumes the coroutines whose wait is over: after Update (endOfFrame false) or at the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            int count = All.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = All[i];
                if (co._done) continue;
                if (co._wait is WaitForEndOfFrame ? !endOfFrame || co._frame > Time.frameCount
                    : endOfFrame || co._frame >= Time.frameCount || co._wait is WaitForSeconds && Time._time < co._until || co._wait is YieldInstruction y && y.Waiting) continue;
                co.Advance();
            }
            if (endOfFrame) All.RemoveAll(co => co._done);
        }
    }
}
