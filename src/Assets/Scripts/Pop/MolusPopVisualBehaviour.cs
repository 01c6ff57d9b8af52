/*
 * Encounter animation for molus items. It moves the sprite to the overall sorting layer, hides the
 * water shades and plays the pickup sound. A molus that only triggers on a hero and is thrown on
 * targets shakes without end, and the coroutine returns at once. Any other molus grows, fades and
 * rises 0.5 units at the same time, and the coroutine finishes after all three tweens.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;


public class MolusPopVisualBehaviour : PoolObjectBasePopVisualBehaviour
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
        gameView.SoundManager.PlayPickedUpSound();
        if (_poolObjectController.MolusBehaviour.ActivationTrigger == MolusActivationTriggerEnum.OnEncounterHeroOnly
            && _poolObjectController.MolusBehaviour.HeroSpecificActivationMode == HeroSpecificMolusActivationModeEnum.ThrowOnTargets)
        {
            // SetLoops(-1) makes the shake endless; nothing is yielded, so the tween lasts until
            // it is killed, for example by a later DOKill on the transform.
            _poolObjectController.GlobalTransform.DOShakeScale(ScriptableObjectsManager.Settings.HighlightMolusButtonLoopDuration, new Vector3(0.06f, 0.06f, 0f), 10).SetLoops(-1);
        }
        else
        {
            float duration = ScriptableObjectsManager.Settings.AnimationPickupFloatingObjectDuration;
            // The target scale is 1.6 times AssetBundlesManager.ScaleFactor; with a factor of 1
            // that gives 1.6.
            Tween scaleTween = _poolObjectController.GlobalTransform.DOScale(1.6f * AssetBundlesManager.ScaleFactor, duration);
            SpriteRenderer sr = _poolObjectController.SpriteRenderer;
            Tween fadeTween = sr.DOFade(0f, duration);
            // Rises from the current y: at y 2 it ends at 2.5, easing out fast.
            Tween moveTween = _poolObjectController.GlobalTransform.DOMoveY(_poolObjectController.GlobalTransform.position.y + 0.5f, duration).SetEase(Ease.OutExpo);
            yield return scaleTween.WaitForCompletion();
            yield return fadeTween.WaitForCompletion();
            yield return moveTween.WaitForCompletion();
        }
    }
}
