// Stand-in for DOTween (DG.Tweening): the Sprite module shortcuts (SpriteRenderer).
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        // Alpha only: the other channels stay as they are.
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => Tweener.To(target, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration);

        // Additive: adds the change since the last update, so other color tweens can run at the same time.
        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
            => new Tweener(target, duration, () =>
            {
                Color s = target.color, last = s;
                return e =>
                {
                    Color v = s + (endValue - s) * e;
                    target.color += v - last;
                    last = v;
                };
            });
    }
}
