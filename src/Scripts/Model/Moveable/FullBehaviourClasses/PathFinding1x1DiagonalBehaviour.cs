/*
 * Gives a 1x1 mover its step offset: one tile along the chosen direction, then one tile to a side.
 * The side flips each time path finding ends, so successive steps zigzag. No alternative pivot is
 * ever offered.
 */
using UnityEngine;

// A 1x1 moveable that goes forward diagonally: each step one tile ahead and one aside, alternating sides
public class PathFinding1x1DiagonalBehaviour : PathFindingBaseBehaviour
{
    [HideInInspector]
    [SerializeField]
    private bool _isNextStepOnLeft;

    public override TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative)
    {
        existsAlternative = false;
        // The side is a quarter turn from nextDirection: counter-clockwise when the flag is set,
        // clockwise otherwise.
        DirectionEnum side = GameDataHelper.TransformDirection(nextDirection, _isNextStepOnLeft ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise);
        // Starts at (0,0), moves one tile along nextDirection, then one tile along the side,
        // giving a diagonal offset.
        return GameDataHelper.TransformCoordinates(GameDataHelper.TransformCoordinates(new TileCoordinates(0, 0), nextDirection), side);
    }

    public override void EndPathFinding()
    {
        base.EndPathFinding();
        // The flip happens on every end of path finding, after the base resets its turn counter,
        // so the next step goes to the other side.
        _isNextStepOnLeft = !_isNextStepOnLeft;
    }
}
