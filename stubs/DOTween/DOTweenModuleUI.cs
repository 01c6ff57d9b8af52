// Stand-in for DOTween (DG.Tweening): the UI module shortcuts (CanvasGroup, Image, RectTransform).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut hands Tweener.To a getter and setter for one UI value: alpha, size delta or
    /// anchored Y.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Tweener.To(target, () => target.alpha, x => target.alpha = x, endValue, duration);

        // Alpha only: the other channels stay as they are.
        public static Tweener DOFade(this Image target, float endValue, float duration)
            => Tweener.To(target, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
            => Tweener.To(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => Tweener.To(target, () => target.anchoredPosition.y, y => { Vector2 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration);
    }
}
