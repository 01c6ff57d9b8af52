/*
 * Makes a sprite drift, breathe and flicker as if seen through water. Start launches a coroutine
 * that builds four DOTween sequences each cycle while the component stays active and enabled.
 * Alpha goes down to MinAlpha and up to MaxAlpha, x and y swing between negative and positive
 * offsets around local zero, and scale goes out to Scale and back. A new cycle starts only after
 * all four have finished.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Under Water Sprite Effect")]
[RequireComponent(typeof(SpriteRenderer))]
public class UnderWaterSpriteEffect : MonoBehaviour {
    [Range(0, 0.2f)]
    public float MoveY = 0;

    [Header("Alpha")]
    public SpriteRenderer AlphaBasedOnSprite;

    [Header("Move")]
    [Range(0, 0.2f)]
    public float MoveX = 0.024f;
    [Range(0, 1.5f)]
    public float MoveDuration = 1.363f;
    [Range(0, 1)]
    public float MoveDurationRandomFactor = 0.3f;

    [Header("Scale")]
    [Range(0.5f, 1.5f)]
    public float Scale = 1f;
    [Range(0, 1.5f)]
    public float ScaleDuration = 1.5f;
    [Range(0, 1)]
    public float ScaleDurationRandomFactor = 0.3f;

    [Range(0, 1)]
    public float MinAlpha = 0.7f;
    [Range(0, 1)]
    public float MaxAlpha = 0.9f;
    [Range(0, 1.5f)]
    public float AlphaDuration = 1.0f;
    [Range(0, 1)]
    public float AlphaDurationRandomFactor = 0.3f;

    private SpriteRenderer _spriteRenderer;

    void Start()
    {
        _spriteRenderer = gameObject.SafeGetComponent<SpriteRenderer>(errorIfNotFound: true);
        StartCoroutine(CycleEffect());
    }

    void OnDestroy()
    {
        StopCoroutine(CycleEffect());
    }

    IEnumerator CycleEffect()
    {
        while (isActiveAndEnabled) {
            // When AlphaBasedOnSprite is set, both alpha targets are scaled by its alpha, so
            // MinAlpha 0.7 over a sprite at 0.5 becomes 0.35. Below 0.01 the sprite is hidden at
            // once.
            var mainAlpha = 1f;
            if (AlphaBasedOnSprite != null) {
                mainAlpha = AlphaBasedOnSprite.GetAlpha();
                if (mainAlpha < 0.01f) {
                    _spriteRenderer.SetAlpha(0);
                }
            }

            // Alpha sequence
            var alphaSequence = DOTween.Sequence();
            // Colors copy the current RGB so only alpha is tweened.
            var minColor = _spriteRenderer.color; minColor.a = MinAlpha * mainAlpha;
            var maxColor = _spriteRenderer.color; maxColor.a = MaxAlpha * mainAlpha;
            // Each step lasts base × (1 + random in ±factor); AlphaDuration 1.0 with factor 0.3
            // gives 0.7 to 1.3 seconds.
            alphaSequence.
                Append(_spriteRenderer.DOBlendableColor(minColor, AlphaDuration * (1 + Random.Range(-AlphaDurationRandomFactor, AlphaDurationRandomFactor)))).
                Append(_spriteRenderer.DOBlendableColor(maxColor, AlphaDuration * (1 + Random.Range(-AlphaDurationRandomFactor, AlphaDurationRandomFactor))));

            // Move
            var moveXSequence = DOTween.Sequence();
            moveXSequence.
                Append(transform.DOLocalMoveX(-MoveX, MoveDuration * (1 + Random.Range(-MoveDurationRandomFactor, MoveDurationRandomFactor)))).
                Append(transform.DOLocalMoveX(MoveX, MoveDuration * (1 + Random.Range(-MoveDurationRandomFactor, MoveDurationRandomFactor))));

            var moveYSequence = DOTween.Sequence();
            moveYSequence.
                Append(transform.DOLocalMoveY(-MoveY, MoveDuration * (1 + Random.Range(-MoveDurationRandomFactor, MoveDurationRandomFactor)))).
                Append(transform.DOLocalMoveY(MoveY, MoveDuration * (1 + Random.Range(-MoveDurationRandomFactor, MoveDurationRandomFactor))));

            // Scale
            var scaleSequence = DOTween.Sequence();
            // Scale targets are multiples of AssetBundlesManager.ScaleFactor, so the sprite
            // settles back to that base rather than to the scale it started with.
            scaleSequence.
                Append(transform.DOScale(AssetBundlesManager.ScaleFactor * Scale, ScaleDuration * (1 + Random.Range(-ScaleDurationRandomFactor, ScaleDurationRandomFactor)))).
                Append(transform.DOScale(AssetBundlesManager.ScaleFactor, ScaleDuration * (1 + Random.Range(-ScaleDurationRandomFactor, ScaleDurationRandomFactor))));

            // Wait for all tweens to finish
            yield return moveXSequence.WaitForCompletion();
            // The waits come one after another while the sequences play together, so the loop
            // resumes after the longest one; a finished sequence's wait returns at once.
            yield return moveYSequence.WaitForCompletion();
            yield return scaleSequence.WaitForCompletion();
            yield return alphaSequence.WaitForCompletion();
        }
    }
}
