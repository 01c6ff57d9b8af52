/*
 * Cycles SlideshowImage through Sprites, starting at a random index each time the object is
 * enabled. DoSlideShow launches a separate DoChangeImage coroutine every TotalDuration seconds.
 * Each change shrinks and fades out the current sprite, advances the index with wraparound, then
 * swaps in the next sprite with a short overshoot scale and a fade-in.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FullProductButtonController : MonoBehaviour
{
    public Image SlideshowImage;
    public Sprite[] Sprites;

    public float FadesDuration = 0.8f;
    public float ScalesDuration = 0.5f;
    public float TotalDuration = 2f;

    private Coroutine _slideshowCoroutine;
    private int _currentSpriteIndex;

    private void OnEnable()
    {
        _currentSpriteIndex = Random.Range(0, Sprites.Length);
        _slideshowCoroutine = StartCoroutine(DoSlideShow());
    }

    private void OnDisable()
    {
        if (_slideshowCoroutine != null)
        {
            StopCoroutine(_slideshowCoroutine);
        }
    }

    private IEnumerator DoSlideShow()
    {
        while (true)
        {
            StartCoroutine(DoChangeImage());
            yield return new WaitForSeconds(TotalDuration);
        }
    }

    /// <summary>
    /// Gives two specific assets, matched by name, a smaller scale multiplier; every other sprite
    /// uses 1.
    /// </summary>
    private float GetScaleFactor(Sprite sprite)
    {
        if (sprite.name == "1x1_Game_52_02")
        {
            return 0.75f;
        }
        if (sprite.name == "1x1_Game_63_01")
        {
            return 0.8f;
        }
        return 1f;
    }

    private IEnumerator DoChangeImage()
    {
        Sprite sprite = Sprites[_currentSpriteIndex];
        // A sprite whose bounds equal the settings tile size counts as small and gets smaller
        // target scales.
        bool isSmallItem = sprite.bounds.size.ToVector2() == ScriptableObjectsManager.Settings.TileSize;
        float scaleFactor = GetScaleFactor(sprite);
        Tween scaleTween = SlideshowImage.rectTransform.DOScale(scaleFactor * (isSmallItem ? 0.7f : 0.95f), ScalesDuration);
        Tween fadeTween = SlideshowImage.DOFade(0, FadesDuration);
        yield return scaleTween.WaitForCompletion();
        // Waiting on both tweens in turn lasts as long as the longer one: with the defaults,
        // max(0.5, 0.8) = 0.8 s.
        yield return fadeTween.WaitForCompletion();

        // end of current sprite transition
        _currentSpriteIndex++;
        if (_currentSpriteIndex > Sprites.Length - 1)
        {
            _currentSpriteIndex = 0;
        }

        // beginning of next sprite transition
        sprite = Sprites[_currentSpriteIndex];
        isSmallItem = sprite.bounds.size.ToVector2() == ScriptableObjectsManager.Settings.TileSize;
        scaleFactor = GetScaleFactor(sprite);
        // Overshoot, then settle: with ScalesDuration 0.5, the image scales to 1.07 over 0.2 s,
        // then to 1 over 0.3 s starting at 0.2 s; small items go to 0.82, then 0.75.
        SlideshowImage.rectTransform.DOScale(scaleFactor * (isSmallItem ? 0.82f : 1.07f), ScalesDuration * 0.4f);
        SlideshowImage.rectTransform.DOScale(scaleFactor * (isSmallItem ? 0.75f : 1f), ScalesDuration * 0.6f).SetDelay(ScalesDuration * 0.4f);
        SlideshowImage.sprite = sprite;
        // With the default values a full change takes about 1.6 s (0.8 out, 0.8 in), inside the 2
        // s TotalDuration period.
        SlideshowImage.DOFade(1, FadesDuration);
    }


}
