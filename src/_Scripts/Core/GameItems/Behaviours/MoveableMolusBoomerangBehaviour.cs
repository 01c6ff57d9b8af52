/*
 * Moves a pooled item along a fixed, repeating 13-step pattern driven by two tables of equal
 * length. _worldCoordinatesTransforms gives each step's tile offset as seen from an Up-facing
 * item, and _directionTransforms gives the turn applied to the current facing.
 * SetPoolObjectController rotates the offset table once into the item's starting orientation.
 * GetAutoNextDirection and GetAutoNextCoordinates read both tables at _currentBoomerangIndex, and
 * EndMove advances and wraps that index. The animation moves and rotates the whole
 * GlobalTransform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MoveableMolusBoomerangBehaviour : MoveableDepopablePoolObjectBehaviour
{
    [HideInInspector]
    [SerializeField]
    private int _currentBoomerangIndex = 0;

    [HideInInspector]
    [SerializeField]
    private List<DirectionEnum> _comparedWorldCoordinatesTransforms;

    // To change if the reference direction is not Up
    private DirectionEnum _referenceDirectionForTransforms = DirectionEnum.Up;

    /// <summary>
    /// Holds the tile offset for each step relative to an Up-facing item. A combined value such as
    /// UpRight moves one tile on each axis whose flag it has set.
    /// </summary>
    private DirectionEnum[] _worldCoordinatesTransforms = new DirectionEnum[]
        {
            DirectionEnum.Up,
            DirectionEnum.UpRight,
            DirectionEnum.UpRight,
            DirectionEnum.Up,
            DirectionEnum.Up,
            DirectionEnum.UpLeft,
            DirectionEnum.Left,
            DirectionEnum.Left,
            DirectionEnum.DownLeft,
            DirectionEnum.Down,
            DirectionEnum.Down,
            DirectionEnum.DownRight,
            DirectionEnum.DownRight,
        };
    /// <summary>
    /// Holds the turn applied to the current facing at each step, paired by index with the offset
    /// table.
    /// </summary>
    private DirectionComparisonEnum[] _directionTransforms = new DirectionComparisonEnum[]
        {
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.ClockWise,
            DirectionComparisonEnum.CounterClockWise,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.CounterClockWise,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.CounterClockWise,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.CounterClockWise,
            DirectionComparisonEnum.ClockWise,
        };
    public override void SetPoolObjectController(PoolObjectController controller)
    {
        base.SetPoolObjectController(controller);
        // The comparison between Up and the starting direction is the rotation applied to every
        // offset. For an item that starts facing Up it is Same, and the list copies the table
        // unchanged.
        var comparison = GameDataHelper.CompareDirection(_referenceDirectionForTransforms, _moveableController.CurrentDirection);

        _comparedWorldCoordinatesTransforms = new List<DirectionEnum>();
        foreach (var worldCoordinatesTransform in _worldCoordinatesTransforms)
        {
            _comparedWorldCoordinatesTransforms.Add(ReferenceTransformDirection(worldCoordinatesTransform, comparison));
        }
    }

    protected override DirectionEnum GetAutoNextDirection(int currentMove)
    {
        // The turn is relative to the current facing, so the facing accumulates across steps. The
        // offsets are not relative: they come from the list fixed when the controller was set.
        return GameDataHelper.TransformDirection(
            Moveable.CurrentDirection,
            _directionTransforms[_currentBoomerangIndex]
        );
    }

    protected override TileCoordinates GetAutoNextCoordinates(int currentMove, DirectionEnum nextDirection)
    {
        return WorldTransformCoordinates(
            Moveable.CurrentCoordinates,
            _comparedWorldCoordinatesTransforms[_currentBoomerangIndex]
        );
    }

    public override void EndMove()
    {
        // The index is advanced after the step that used it. After index 12 it wraps to 0, so the
        // pattern repeats every 13 moves.
        _currentBoomerangIndex++;
        if (_currentBoomerangIndex >= _directionTransforms.Length)
        {
            _currentBoomerangIndex = 0;
        }

        // This is an equality check, so the change is made only on the call where exactly four
        // moves have been completed. base.EndMove still runs afterwards.
        if (_moveableController.NbCompletedMoves == 4)
        {
            _moveableController.Item.NbMovesPerTurn = 3;
        }
        base.EndMove();
    }


    /// <summary>
    /// Unlike the hero, this rotates GlobalTransform, turning the whole item, and it runs no sprite
    /// or scale tweens.
    /// </summary>
    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        _moveableController.GlobalTransform.DOKill();

        gameView.SoundManager.PlayBoomerangSound();

        var dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
            _moveableController.Item.Width,
            _moveableController.Item.Height,
            _moveableController.ForseenCoordinates,
            _moveableController.ForseenDirection
        );
        var moveTween = _moveableController.GlobalTransform.DOLocalMove(dest, this.MoveDuration).SetEase(Ease.InQuad);
        var directionComparison = GameDataHelper.CompareDirection(_moveableController.ForseenDirection, _moveableController.Item.Direction);
        // A straight move skips rotation. A reversal uses Rotate180Duration, other changes use
        // Rotate90Duration, and Up, None and unlisted values rotate to 0 degrees.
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

    /// <summary>
    /// Adds one unit step for each flag set in transformation. With Up and Right set, (0,1) and
    /// (1,0) are added, so (3,5) becomes (4,6). Up and Down set together cancel out.
    /// </summary>
    public TileCoordinates WorldTransformCoordinates(TileCoordinates previousCoordinates, DirectionEnum transformation)
    {
        TileCoordinates comparedCoordinates = new TileCoordinates(0, 0);
        if (transformation.HasFlag(DirectionEnum.Up))
        {
            comparedCoordinates += new TileCoordinates(0, 1);
        }
        if (transformation.HasFlag(DirectionEnum.Down))
        {
            comparedCoordinates += new TileCoordinates(0, -1);
        }
        if (transformation.HasFlag(DirectionEnum.Left))
        {
            comparedCoordinates += new TileCoordinates(-1, 0);
        }
        if (transformation.HasFlag(DirectionEnum.Right))
        {
            comparedCoordinates += new TileCoordinates(1, 0);
        }

        return previousCoordinates + comparedCoordinates;
    }

    /// <summary>
    /// Rotates each cardinal flag of previousDirection separately and ORs the results. Under
    /// ClockWise, Up becomes Right and Right becomes Down, so UpRight maps to Right|Down. Reverse
    /// swaps each flag with its opposite, Same returns the input, and any other comparison value
    /// yields None.
    /// </summary>
    public DirectionEnum ReferenceTransformDirection(DirectionEnum previousDirection, DirectionComparisonEnum comparedTransform)
    {
        if (comparedTransform == DirectionComparisonEnum.Same)
        {
            return previousDirection;
        }

        DirectionEnum newDirection = DirectionEnum.None;
        if (previousDirection.HasFlag(DirectionEnum.Up))
        {
            if (comparedTransform == DirectionComparisonEnum.Reverse)
            {
                newDirection |= DirectionEnum.Down;
            }
            else if (comparedTransform == DirectionComparisonEnum.ClockWise)
            {
                newDirection |= DirectionEnum.Right;
            }
            else if (comparedTransform == DirectionComparisonEnum.CounterClockWise)
            {
                newDirection |= DirectionEnum.Left;
            }
        }
        if (previousDirection.HasFlag(DirectionEnum.Down))
        {
            if (comparedTransform == DirectionComparisonEnum.Reverse)
            {
                newDirection |= DirectionEnum.Up;
            }
            else if (comparedTransform == DirectionComparisonEnum.ClockWise)
            {
                newDirection |= DirectionEnum.Left;
            }
            else if (comparedTransform == DirectionComparisonEnum.CounterClockWise)
            {
                newDirection |= DirectionEnum.Right;
            }
        }
        if (previousDirection.HasFlag(DirectionEnum.Left))
        {
            if (comparedTransform == DirectionComparisonEnum.Reverse)
            {
                newDirection |= DirectionEnum.Right;
            }
            else if (comparedTransform == DirectionComparisonEnum.ClockWise)
            {
                newDirection |= DirectionEnum.Up;
            }
            else if (comparedTransform == DirectionComparisonEnum.CounterClockWise)
            {
                newDirection |= DirectionEnum.Down;
            }
        }
        if (previousDirection.HasFlag(DirectionEnum.Right))
        {
            if (comparedTransform == DirectionComparisonEnum.Reverse)
            {
                newDirection |= DirectionEnum.Left;
            }
            else if (comparedTransform == DirectionComparisonEnum.ClockWise)
            {
                newDirection |= DirectionEnum.Down;
            }
            else if (comparedTransform == DirectionComparisonEnum.CounterClockWise)
            {
                newDirection |= DirectionEnum.Up;
            }
        }
        return newDirection;
    }
}
