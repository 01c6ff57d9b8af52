/*
 * Lets a pooled item stay out of its pool only for a limited run of consecutive moves, then
 * requests that it be depopped. ForseeForceOnOutOfPool keeps a streak counter keyed on
 * NbCompletedMoves and sets IsRequestingDepop once the streak exceeds NbMovesOutOfPool. The move
 * animation picks a sprite from the turn direction and moves and rotates GlobalTransform.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoveableMolusCrabBehaviour : MoveablePoolObjectBehaviour
{
    [Header("Crab Properties")]
    public int NbMovesOutOfPool = 3;

    [HideInInspector]
    [SerializeField]
    private int _lastNbCompletedMoveWhenOutOfPool = -1;

    [HideInInspector]
    [SerializeField]
    private int _isOutOfPoolSinceXMoves;

    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        // A call exactly one move after the last recorded one extends the streak. A gap or a
        // repeat at the same move restarts it at 1. With the default of 3, calls at moves 5, 6, 7
        // and 8 give streaks 1 to 4, and the request is set at move 8.
        if ((_moveableController.NbCompletedMoves == _lastNbCompletedMoveWhenOutOfPool + 1))
        {
            _isOutOfPoolSinceXMoves++;
            _lastNbCompletedMoveWhenOutOfPool++;
        }
        else
        {
            _isOutOfPoolSinceXMoves = 1;
            _lastNbCompletedMoveWhenOutOfPool = _moveableController.NbCompletedMoves;
        }

        if (_isOutOfPoolSinceXMoves > NbMovesOutOfPool)
        {
            _moveableController.IsRequestingDepop = true;
        }
    }

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        _moveableController.GlobalTransform.DOKill();
        // The current direction is passed first here and the foreseen one second, the reverse of
        // the hero, boomerang and jellyfish behaviours. The result picks both the sprite and the
        // rotation duration.
        var directionComparison = GameDataHelper.CompareDirection(_moveableController.Item.Direction, _moveableController.ForseenDirection);

        var multipleSpritesControllers = _moveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>();
        for (int i = 0; i < multipleSpritesControllers.Length; i++)
        {
            // Uses sprite 0 for a clockwise turn and sprite 1 for a counter-clockwise turn or a
            // straight move. On a reversal no sprite is forced.
            if (directionComparison == DirectionComparisonEnum.ClockWise)
            {
                multipleSpritesControllers[i].ForceCurrentsprite(0, MoveDuration);
            }
            else if (
                directionComparison == DirectionComparisonEnum.CounterClockWise ||
                directionComparison == DirectionComparisonEnum.Same
            )
            {
                multipleSpritesControllers[i].ForceCurrentsprite(1, MoveDuration);
            }
        }
        gameView.SoundManager.PlayCrabSound();


        var dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
            _moveableController.Item.Width,
            _moveableController.Item.Height,
            _moveableController.ForseenCoordinates,
            _moveableController.ForseenDirection
        );
        var moveTween = _moveableController.GlobalTransform.DOLocalMove(dest, this.MoveDuration).SetEase(Ease.InQuad);
        // A straight move skips rotation. A reversal takes Rotate180Duration, and any other turn
        // takes Rotate90Duration.
        if (directionComparison != DirectionComparisonEnum.Same)
        {
            float duration = Rotate90Duration;
            if (directionComparison == DirectionComparisonEnum.Reverse)
            {
                duration = Rotate180Duration;
            }

            Tween rotationTween;
            switch (_moveableController.ForseenDirection)
            {
                case DirectionEnum.Left:
                    rotationTween = _moveableController.GlobalTransform.DORotate(new Vector3(0, 0, 90), duration);
                    break;
                case DirectionEnum.Right:
                    rotationTween = _moveableController.GlobalTransform.DORotate(new Vector3(0, 0, -90), duration);
                    break;
                case DirectionEnum.Down:
                    rotationTween = _moveableController.GlobalTransform.DORotate(new Vector3(0, 0, 180), duration);
                    break;
                case DirectionEnum.None:
                default:
                    rotationTween = _moveableController.GlobalTransform.DORotate(new Vector3(0, 0, 0), duration);
                    break;
            }
            yield return rotationTween.WaitForCompletion();
        }
        yield return moveTween.WaitForCompletion();
    }
}
