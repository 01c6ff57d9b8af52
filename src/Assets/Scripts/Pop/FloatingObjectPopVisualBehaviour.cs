/*
 * Pickup animation for floating objects. It moves the sprite to the overall sorting layer, hides
 * the water shades, pulses the scale while fading out, and plays two pickup sounds. It ends once
 * both the pulse and the fade are done.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class FloatingObjectPopVisualBehaviour : PoolObjectBasePopVisualBehaviour
{
    public override IEnumerator DoWaitAnimationEncounterCharacter(GameView gameView)
    {
        _poolObjectController.GlobalTransform.DOKill();
        _poolObjectController.SpriteRenderer.gameObject.SetGameObjectSortingLayerRecursively(ScriptableObjectsManager.Settings.OverallSortingLayer);

        WaterShadesController waterShadesController = _poolObjectController.GlobalTransform.gameObject.SafeGetComponent<WaterShadesController>();
        if (waterShadesController != null)
        {
            waterShadesController.enabled = false;
            waterShadesController.ShadesContainer.SetLayer(ScriptableObjectsManager.Settings.HiddenLayerName);
        }
        float duration = ScriptableObjectsManager.Settings.AnimationPickupFloatingObjectDuration;
        // Four yoyo loops of duration/4 each (grow to 4, back, grow, back) fill the whole
        // duration; for example, 1 s gives 0.25 s per loop.
        Tween scaleTween = _poolObjectController.GlobalTransform.DOScale(4, duration / 4f).SetLoops(4, LoopType.Yoyo);
        SpriteRenderer sr = _poolObjectController.SpriteRenderer;
        // The fade runs alongside the pulse, over the same duration.
        Tween fadeTween = sr.DOFade(0f, duration);
        gameView.SoundManager.PlayPickedUpSound();
        gameView.SoundManager.PlayPickFloatingObjectSound();
        yield return scaleTween.WaitForCompletion();
        yield return fadeTween.WaitForCompletion();
    }
}
