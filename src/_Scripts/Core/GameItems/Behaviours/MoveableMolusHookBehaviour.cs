/*
 * Animates a hook item through a scripted series of moves. Each move tweens position and scale
 * together, then starts an endless bob. The first move plays a fisherman sound, and the move made
 * at count 2 adds ricochet particles, a ricochet sound and a shade effect. When EndMove sees three
 * completed moves, it turns the molus into a hero-thrown one and removes this component.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoveableMolusHookBehaviour : MoveablePoolObjectBehaviour
{
    /// <summary>
    /// Scale targets are indexed by NbCompletedMoves: count 0 scales to 1.2, count 2 to 1.
    /// </summary>
    private float[] animationScales = new float[] {
        1.2f,
        1.5f,
        1f,
        1.25f,
        0.9f,
        0.8f
    };

    public override void EndMove()
    {
        // The count is read before base.EndMove runs.
        switch (_moveableController.NbCompletedMoves)
        {
            case 3:
                TransformFromMovingMolusToThrowableMolus();
                break;
            default:
                break;
        }
        base.EndMove();
    }

    void TransformFromMovingMolusToThrowableMolus()
    {
        // These settings make the molus activate only on a hero encounter, throwing along a
        // direction line with radius 2.
        _moveableController.MolusBehaviour.ActivationTrigger = MolusActivationTriggerEnum.OnEncounterHeroOnly;
        _moveableController.MolusBehaviour.HeroSpecificActivationMode = HeroSpecificMolusActivationModeEnum.ThrowOnTargets;
        _moveableController.MolusBehaviour.TargettableAreaShape = TargettableAreaShapeEnum.DirectionLine;
        _moveableController.MolusBehaviour.Radius = 2;

        // Removes this component immediately, so its overrides stop applying to the object.
        DestroyImmediate(this);
    }

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        _moveableController.GlobalTransform.DOKill();
        if (_moveableController.NbCompletedMoves == 0)
        {
            gameView.SoundManager.PlayFishermanSound();
        }
        // For example, a count of 1 gives a target scale of 1.5.
        var destinationScale = animationScales[_moveableController.NbCompletedMoves];
        var scaleTween = _moveableController.GlobalTransform.DOScale(destinationScale, MoveDuration);

        var dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
            _moveableController.Item.Width,
            _moveableController.Item.Height,
            _moveableController.ForseenCoordinates,
            _moveableController.ForseenDirection
        );
        var moveTween = _moveableController.GlobalTransform.DOLocalMove(dest, this.MoveDuration).SetEase(Ease.InQuad);
        // Move and scale run together, so both waits end once each tween has finished.
        yield return moveTween.WaitForCompletion();
        yield return scaleTween.WaitForCompletion();
        if (_moveableController.NbCompletedMoves == 2)
        {
            // Passing false spawns the particles as a child placed in the transform's local space.
            Instantiate(ScriptableObjectsManager.PrefabLibrary.RicochetParticleSystem, _moveableController.GlobalTransform, false);
            if (_moveableController.NbCompletedMoves == 2)
            {
                gameView.SoundManager.PlayRicochetSound();
            }

            if (_moveableController.WaterShadesController != null)
            {
                StartCoroutine(_moveableController.WaterShadesController.DoShadeEffect(2));
            }
        }

        // Loops set to -1 bob the object 0.07 units upward and back every 1.4 seconds until
        // killed. The tween is blendable, so it adds onto other movement.
        transform.DOBlendableMoveBy(
           new Vector3(0, 0.07f, 0),
           1.4f
        ).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
}
