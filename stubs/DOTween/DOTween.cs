// Stand-in for DOTween (DG.Tweening): the active tweens, ticked on EngineHost.Updating by Time.deltaTime and cleared on EngineHost.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.Updating += Update;
            EngineHost.Resetting += () =>
            {
                foreach (Tween t in Tweens) t.active = false;
                Tweens.Clear();
            };
        }

        public static void Init() { }

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t) => Tweens.Add(t);

        static void Update()
        {
            foreach (Tween t in Tweens.ToArray())
            {
                if (!t.active || !t.playing || !Tweens.Contains(t)) continue;
                // as DOTween's safe mode: a tween that fails is killed and the error logged
                try { t.Tick(Time.deltaTime); }
                catch (Exception e) { t.active = false; Debug.LogException(e); }
            }
            Tweens.RemoveAll(t => !t.active);
        }
    }
}
