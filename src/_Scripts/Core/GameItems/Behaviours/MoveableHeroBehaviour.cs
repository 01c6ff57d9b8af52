/*
 * Animates a hero's move to its foreseen tile, commits that tile and direction to the item, and
 * asks path finding where a requested direction would lead. DoWaitMove runs the animation to
 * completion before it copies ForseenCoordinates and ForseenDirection onto the item, because the
 * animation still reads the old Item.Direction. The animation starts move, scale and rotation
 * tweens together and waits on each in turn.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoveableHeroBehaviour : AbstractMoveableBaseBehaviour
{
    [HideInInspector]
    [SerializeField]
    protected HeroController _moveableController;
    public HeroController MoveableController
    {
        protected get { return _moveableController; }
        set { _moveableController = value; }
    }

    public override IMoveable Moveable
    {
        get
        {
            return _moveableController;
        }
    }

    /// <summary>
    /// When no destination has been foreseen, this does nothing and the item keeps its coordinates
    /// and direction.
    /// </summary>
    public override IEnumerator DoWaitMove(GameView gameView)
    {
        if (MoveableController.ForseenCoordinates != null)
        {
            yield return StartCoroutine(DoWaitAnimationMoveToForseen(gameView));
            // This must come after the animation, because DoWaitAnimationMoveToForseen compares
            // ForseenDirection with Item.Direction to decide whether to rotate and for how long.
            MoveableController.Item.Coordinates = MoveableController.ForseenCoordinates;
            MoveableController.Item.Direction = MoveableController.ForseenDirection;
        }
    }

    public override void EndMove()
    {
        if (_pathFindingBehaviour != null)
        {
            _pathFindingBehaviour.EndPathFinding();
        }
    }

    protected virtual IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        // Kills tweens still running on both transforms from an earlier move, so they stop driving
        // position, scale or rotation alongside the new tweens.
        _moveableController.SpritesTransform.DOKill();
        _moveableController.GlobalTransform.DOKill();

        if (_moveableController.WaterShadesController != null)
        {
            // Started without being waited on, so the shade effect runs alongside the move.
            StartCoroutine(_moveableController.WaterShadesController.DoShadeEffect(2));
        }

        MultipleSpritesController[] multipleSpritesControllers = _moveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
        for (int i = 0; i < multipleSpritesControllers.Length; i++)
        {
            multipleSpritesControllers[i].GoToNextSprite(MoveDuration);
        }
        gameView.SoundManager.PlaySwimSound();

        // The yoyo loop grows the sprites to 1.1 times their current scale in half the move time
        // and shrinks them back in the other half. With MoveDuration 0.4 that is 0.2 up and 0.2
        // down.
        var destinationScale = _moveableController.SpritesTransform.localScale * 1.1f;
        var scaleTween = _moveableController.SpritesTransform.DOScale(destinationScale, MoveDuration / 2).SetLoops(2, LoopType.Yoyo);

        var dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
            _moveableController.Item.Width,
            _moveableController.Item.Height,
            _moveableController.ForseenCoordinates,
            _moveableController.ForseenDirection
        );
        var moveTween = _moveableController.GlobalTransform.DOLocalMove(dest, MoveDuration).SetEase(Ease.InQuad);
        var directionComparison = GameDataHelper.CompareDirection(_moveableController.ForseenDirection, _moveableController.Item.Direction);

        // Rotation targets are absolute Z angles: Left is 90, Right is -90, Down is 180, and
        // anything else is 0. A reversal takes Rotate180Duration and a quarter turn takes
        // Rotate90Duration.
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
                    rotationTween = _moveableController.SpritesTransform.DORotate(new Vector3(0, 0, 90), duration);
                    break;
                case DirectionEnum.Right:
                    rotationTween = _moveableController.SpritesTransform.DORotate(new Vector3(0, 0, -90), duration);
                    break;
                case DirectionEnum.Down:
                    rotationTween = _moveableController.SpritesTransform.DORotate(new Vector3(0, 0, 180), duration);
                    break;
                case DirectionEnum.None:
                default:
                    rotationTween = _moveableController.SpritesTransform.DORotate(new Vector3(0, 0, 0), duration);
                    break;
            }
            // All three tweens are already running, so these waits end when the longest tween
            // ends.
            yield return rotationTween.WaitForCompletion();
        }
        yield return moveTween.WaitForCompletion();
        yield return scaleTween.WaitForCompletion();
    }

    /// <summary>
    /// Throws on None. Returns null when path finding yields no transformation, otherwise the
    /// current coordinates plus that offset. existsAlternative comes from the path-finding call.
    /// </summary>
    virtual public TileCoordinates GetForseenCoordinatesWhenMovingInDirection(int currentMove, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative = false)
    {
        existsAlternative = false;
        if (nextDirection == DirectionEnum.None)
        {
            throw new System.Exception("GetNextCoordinatesWhenMovingInDirection cannot be called with DirectionEnum equal to None");
        }

        var transformation = _pathFindingBehaviour.GetTransformationToGoToNextDirection(
            Moveable.CurrentDirection,
            nextDirection,
            out existsAlternative,
            forceAlternative
        );
        if (transformation != null)
        {
            return Moveable.CurrentCoordinates + transformation;
        }
        else
        {
            return null;
        }
    }
}
