using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Path finding of a moveable (on the same object): the offset of its coordinates to take one step,
// straight on, and the turns it attempts, in order, when a step fails.
public abstract class PathFindingBaseBehaviour : MonoBehaviour
{
    // Turns attempted in order, from the blocked direction, when a step fails
    private static readonly DirectionComparisonEnum[] _turnsOnObstacle =
    {
        DirectionComparisonEnum.Reverse,
        DirectionComparisonEnum.ClockWise,
        DirectionComparisonEnum.CounterClockWise
    };

    [HideInInspector]
    [SerializeField]
    private DirectionEnum _blockedDirection;

    [HideInInspector]
    [SerializeField]
    private int _nbAttemptedTurns;

    public DirectionEnum GetAutoNextDirection(int currentMove, DirectionEnum currentDirection)
    {
        _nbAttemptedTurns = 0;
        return currentDirection;
    }

    // Once every turn is attempted, the blocked direction again (already attempted: the moveable stays put)
    public DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection)
    {
        if (_nbAttemptedTurns == 0)
        {
            _blockedDirection = failedDirection;
        }
        if (_nbAttemptedTurns >= _turnsOnObstacle.Length)
        {
            return _blockedDirection;
        }
        return GameDataHelper.TransformDirection(_blockedDirection, _turnsOnObstacle[_nbAttemptedTurns++]);
    }

    // A body of several tiles turning a quarter pivots on its front tiles (existsAlternative), or on its back ones (forceAlternative)
    public virtual TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative)
    {
        existsAlternative = false;
        TileCoordinates size = GetSize(currentDirection);
        TileCoordinates nextSize = GetSize(nextDirection);

        // One step: the front edge goes one tile further
        TileCoordinates offset = GameDataHelper.TransformCoordinates(new TileCoordinates(0, 0), nextDirection);
        if (nextDirection == DirectionEnum.Right)
        {
            offset.x = size.x - nextSize.x + 1;
        }
        else if (nextDirection == DirectionEnum.Up)
        {
            offset.y = size.y - nextSize.y + 1;
        }

        if (size.x != nextSize.x)
        {
            existsAlternative = !forceAlternative;
            bool alignOnUpperOrRightEdge = (currentDirection == DirectionEnum.Up || currentDirection == DirectionEnum.Right) != forceAlternative;
            if (GameDataHelper.IsHorizontal(nextDirection))
            {
                offset.y = alignOnUpperOrRightEdge ? size.y - nextSize.y : 0;
            }
            else
            {
                offset.x = alignOnUpperOrRightEdge ? size.x - nextSize.x : 0;
            }
        }
        return offset;
    }

    public virtual void EndPathFinding()
    {
        _nbAttemptedTurns = 0;
    }

    // Tiles covered facing the direction, as (x, y) counts
    private TileCoordinates GetSize(DirectionEnum direction)
    {
        List<TileCoordinates> tiles = GetComponent<AbstractMoveableBaseBehaviour>().Moveable.GetOccupiedTilesAtCoordAndDirection(new TileCoordinates(0, 0), direction);
        return new TileCoordinates(tiles.Max(t => t.x) + 1, tiles.Max(t => t.y) + 1);
    }
}
