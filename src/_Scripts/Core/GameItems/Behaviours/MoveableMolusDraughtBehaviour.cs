/*
 * Animates a pooled item's move by advancing each child sprite controller one frame, playing a
 * sound and sliding GlobalTransform to the foreseen tile. The coroutine finishes when the slide
 * does.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoveableMolusDraughtBehaviour : MoveableDepopablePoolObjectBehaviour
{
    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        _moveableController.GlobalTransform.DOKill();
        MultipleSpritesController[] multipleSpritesControllers = _moveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>();
        for (int i = 0; i < multipleSpritesControllers.Length; i++)
        {
            multipleSpritesControllers[i].GoToNextSprite(MoveDuration);
        }
        gameView.SoundManager.PlayDraughtSound();


        // The foreseen direction is used only to compute the tile position. No rotation tween is
        // started, so the item's facing on screen stays as it was.
        var dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
            _moveableController.Item.Width,
            _moveableController.Item.Height,
            _moveableController.ForseenCoordinates,
            _moveableController.ForseenDirection
        );
        var moveTween = _moveableController.GlobalTransform.DOLocalMove(dest, this.MoveDuration).SetEase(Ease.InQuad);
        yield return moveTween.WaitForCompletion();
    }
}
