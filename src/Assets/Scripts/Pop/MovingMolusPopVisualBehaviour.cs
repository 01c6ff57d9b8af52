/*
 * Visuals for molus that move across the board. When one meets a character, it stops the first
 * child particle system, hides the water shades, shrinks to zero over the configured duration and
 * plays the small hit sound. This replaces the pickup animation of MolusPopVisualBehaviour.
 * Dumping spins a full turn, bounces down to zero scale and springs 0.3 units back from the
 * direction of travel, all over 0.6 s.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class MovingMolusPopVisualBehaviour : MolusPopVisualBehaviour
{
    public override IEnumerator DoWaitAnimationEncounterCharacter(GameView gameView)
    {
        // Stops running movement tweens, so the shrink starts from the current spot.
        _poolObjectController.GlobalTransform.DOKill();
        ParticleSystem ps = _poolObjectController.GlobalTransform.gameObject.GetComponentInChildren<ParticleSystem>();
        // Only the first child particle system found is stopped.
        if (ps != null)
            ps.Stop();

        WaterShadesController waterShadesController = _poolObjectController.GlobalTransform.gameObject.SafeGetComponent<WaterShadesController>();
        if (waterShadesController != null)
        {
            waterShadesController.enabled = false;
            waterShadesController.ShadesContainer.SetLayer(ScriptableObjectsManager.Settings.HiddenLayerName);
        }
        float duration = ScriptableObjectsManager.Settings.AnimationMovingMolusEncounterCharacterDuration;
        Tween scaleTween = _poolObjectController.GlobalTransform.DOScale(new Vector3(0, 0), duration);
        gameView.SoundManager.PlaySmallHitSound();
        yield return scaleTween.WaitForCompletion();
    }

    public override IEnumerator DoWaitAnimationDump(GameView gameView)
    {
        _poolObjectController.GlobalTransform.DOKill();
        Tween scaleTween = _poolObjectController.GlobalTransform.DOScale(new Vector3(0, 0), 0.6f).SetEase(Ease.OutBounce);
        Tween rotateTween = _poolObjectController.GlobalTransform.DOBlendableRotateBy(new Vector3(0, 0, 360), 0.6f);

        Vector3 moveDirection = Vector3.zero;
        switch (_poolObjectController.CurrentDirection)
        {
            // The offset points against the current direction: moving Right gives x -0.3, so an
            // object at x 5 ends near 4.7. Directions not listed give no offset.
            case DirectionEnum.Down: moveDirection.y = 0.3f; break;
            case DirectionEnum.Up: moveDirection.y = -0.3f; break;
            case DirectionEnum.Left: moveDirection.x = 0.3f; break;
            case DirectionEnum.Right: moveDirection.x = -0.3f; break;
        }
        moveDirection += _poolObjectController.GlobalTransform.position;

        // OutElastic with amplitude 0.7 and period 0.25 makes the move overshoot and then settle.
        Tween moveTween = _poolObjectController.GlobalTransform.DOMove(moveDirection, 0.6f).SetEase(Ease.OutElastic, 0.7f, 0.25f);
        // All three tweens start together, so waiting on each in turn ends when the last one
        // finishes.
        yield return rotateTween.WaitForCompletion();
        yield return scaleTween.WaitForCompletion();
        yield return moveTween.WaitForCompletion();
    }
}
