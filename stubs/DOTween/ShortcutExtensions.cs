// Stand-in for DOTween (DG.Tweening): Transform, Camera and Component shortcuts (the tween's target is the object they are called on).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Kills the tweens whose target is this object; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in DOTween.Tweens.ToArray())
            {
                if (!t.active || (object)t.target != target) continue;
                t.Kill(complete);
                count++;
            }
            return count;
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
            => Tweener.To(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => Tweener.To(target, () => target.position, x => target.position = x, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
            => Tweener.To(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration);

        /// <summary>
        /// This stub ignores the snapping argument, unlike DOTween, where true rounds the tweened
        /// values to integers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Tweener.To(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
            => Tweener.To(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => Tweener.To(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
            => Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);

        // RotateMode.Fast as DOTween: from the current Euler angles, each axis by the shortest route.
        static Tweener Rotate(Transform target, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration)
            => new Tweener(target, duration, () =>
            {
                Vector3 s = get().eulerAngles, c = new Vector3(Shortest(end.x % 360 - s.x), Shortest(end.y % 360 - s.y), Shortest(end.z % 360 - s.z));
                return e => set(Quaternion.Euler(s.x + c.x * e, s.y + c.y * e, s.z + c.z * e));
            });

        static float Shortest(float c) => c > 180 ? c - 360 : c < -180 ? c + 360 : c;

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Tweener.To(target, () => target.localScale, x => target.localScale = x, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Swings around the start scale, back to it at the end.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3[] offsets = Offsets(duration, vibrato);
            for (int i = 1; i < offsets.Length - 1; i++) offsets[i] = punch * ((offsets.Length - 1 - i) / (float)(offsets.Length - 1) * (i % 2 == 1 ? 1 : -elasticity));
            return Tweener.Path(target, () => target.localScale, x => target.localScale = x, offsets, duration);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength)
            => Tweener.Path(target, () => target.localPosition, x => target.localPosition = x, Shake(duration, strength, 10, true), duration);

        /// <summary>
        /// This stub ignores the randomness argument and gives each axis an independent random
        /// offset, unlike DOTween, where randomness limits how far the shake direction may vary.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => Tweener.Path(target, () => target.localScale, x => target.localScale = x, Shake(duration, strength, vibrato, fadeOut), duration);

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => target.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);

        // Random offsets within strength (UnityEngine.Random), fading out if asked; the path starts and ends on the start value.
        static Vector3[] Shake(float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            Vector3[] offsets = Offsets(duration, vibrato);
            for (int i = 1; i < offsets.Length - 1; i++)
            {
                float decay = fadeOut ? (offsets.Length - 1 - i) / (float)(offsets.Length - 1) : 1;
                offsets[i] = new Vector3(strength.x * UnityEngine.Random.Range(-1f, 1f), strength.y * UnityEngine.Random.Range(-1f, 1f), strength.z * UnityEngine.Random.Range(-1f, 1f)) * decay;
            }
            return offsets;
        }

        static Vector3[] Offsets(float duration, int vibrato) => new Vector3[Math.Max(2, (int)(vibrato * duration)) + 1];

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
            => Tweener.By(target, d => target.position += d, byValue, duration);

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
            => Tweener.By(target, d => target.localPosition += d, byValue, duration);

        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration)
            => Tweener.By(target, d => target.rotation = Quaternion.Euler(d) * target.rotation, byValue, duration);

        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
            => Tweener.By(target, d => target.localScale += d, byValue, duration);
    }
}
