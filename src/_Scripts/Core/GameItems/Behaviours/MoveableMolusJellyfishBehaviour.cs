/*
 * Animates a pooled item's move to its foreseen tile. It advances each child sprite controller,
 * plays a sound, slides GlobalTransform with an ease-in curve and, when the direction changes,
 * rotates the same transform to an absolute angle. The rotation and the slide start together, so
 * the coroutine ends when the longer of the two finishes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoveableMolusJellyfishBehaviour : MoveablePoolObjectBehaviour
{
    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        // Stops tweens left on GlobalTransform from the previous move before new ones are created
        // on it.
        _moveableController.GlobalTransform.DOKill();
        MultipleSpritesController[] multipleSpritesControllers = _moveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>();
        for (int i = 0; i < multipleSpritesControllers.Length; i++)
        {
            multipleSpritesControllers[i].GoToNextSprite(MoveDuration);
        }
        gameView.SoundManager.PlayFishSound();


        var dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
            _moveableController.Item.Width,
            _moveableController.Item.Height,
            _moveableController.ForseenCoordinates,
            _moveableController.ForseenDirection
        );
        var moveTween = _moveableController.GlobalTransform.DOLocalMove(dest, this.MoveDuration).SetEase(Ease.InQuad);
        var directionComparison = GameDataHelper.CompareDirection(_moveableController.ForseenDirection, _moveableController.Item.Direction);
        // A straight move skips rotation. A reversal uses Rotate180Duration and any other change
        // uses Rotate90Duration. Up, None and unlisted values rotate to 0 degrees.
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
