/*
 * Decides where an AI-driven moveable's next move lands and whether it may take it.
 * GetForseenCoordinatesAndDirection gets a direction from the path-finding component, or keeps the
 * current one, and may turn it at a pool corner. It then computes the target tiles and tests them
 * against the pool edge, ground types, lines, static NPCs and static pool objects. Each kind of
 * obstacle has its own PathFindingOnObstacleEnum setting: Force ignores it, AttemptNewDirection
 * asks path-finding for another direction and retries, and other values block the move.
 * CheckRulesConsistency rejects settings the path-finding setup cannot serve, and subclasses react
 * to out-of-pool outcomes through the two abstract Forsee hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public abstract class AbstractMoveableAIBaseBehaviour : AbstractMoveableBaseBehaviour
{
    [Header("Pool Awareness")]
    public bool IsPoolAware = true;

    // Out Of Pool
    [ConditionalHide("IsPoolAware", HideInInspector = true)]
    [SerializeField]
    protected bool _ignoreCorners;
    /// <summary>
    /// When false, the first pool corner under the currently occupied tiles can rotate the chosen
    /// direction; a PathFinding1x1DiagonalBehaviour component requires this to be true.
    /// </summary>
    public bool IgnoreCorners { get { return _ignoreCorners; } }

    /// <summary>
    /// This is the reaction when the next tiles leave the current pool. It is replaced by a
    /// per-ground-type setting when ground types are considered and the first next tile has a known
    /// ground type.
    /// </summary>
    [ConditionalHide(false, ConditionalSourceField = "IsPoolAware", ConditionalSourceField2 = "IgnoreGroundType", HideInInspector = true)]
    [SerializeField]
    protected PathFindingOnObstacleEnum _onOutOfPool = PathFindingOnObstacleEnum.Stop;
    public PathFindingOnObstacleEnum BehaviourOnOutOfPool { get { return _onOutOfPool; } }

    /// <summary>
    /// When true, only _onOutOfPool applies off the pool, and the three ground fields below are
    /// also left out of the no-path-finding consistency check.
    /// </summary>
    [ConditionalHide("IsPoolAware", HideInInspector = true)]
    [SerializeField]
    protected bool IgnoreGroundType = true;

    /// <summary>
    /// This field and the next two are used for RaisedGround, WildWater and WaterFloor tiles
    /// respectively, and only when IgnoreGroundType is false.
    /// </summary>
    [ConditionalHide("IgnoreGroundType", Inverse = true, HideInInspector = true)]
    [SerializeField]
    protected PathFindingOnObstacleEnum _onRaisedGround = PathFindingOnObstacleEnum.Stop;

    [ConditionalHide("IgnoreGroundType", Inverse = true, HideInInspector = true)]
    [SerializeField]
    protected PathFindingOnObstacleEnum _onWildWaterGround = PathFindingOnObstacleEnum.Stop;

    [ConditionalHide("IgnoreGroundType", Inverse = true, HideInInspector = true)]
    [SerializeField]
    protected PathFindingOnObstacleEnum _onWaterFloorGround = PathFindingOnObstacleEnum.Stop;

    // Lines
    [ConditionalHide("IsPoolAware", HideInInspector = true)]
    [SerializeField]
    protected PathFindingOnObstacleEnum _onLines = PathFindingOnObstacleEnum.Stop;

    public PathFindingOnObstacleEnum BehaviourOnLines { get { return _onLines; } }

    // Static NPCs
    [ConditionalHide("IsPoolAware", HideInInspector = true)]
    [SerializeField]
    protected PathFindingOnObstacleEnum _onStaticCharacters = PathFindingOnObstacleEnum.Force;

    /// <summary>
    /// Force is the default here and for static floating objects, so neither blocks a move unless
    /// the setting is changed.
    /// </summary>
    public PathFindingOnObstacleEnum BehaviourOnStaticNPCs { get { return _onStaticCharacters; } }

    // Static Pool Objects
    [ConditionalHide("IsPoolAware", HideInInspector = true)]
    [SerializeField]
    protected PathFindingOnObstacleEnum _onStaticFloatingObjects = PathFindingOnObstacleEnum.Force;
    public PathFindingOnObstacleEnum BehaviourOnStaticFloatingObjects { get { return _onStaticFloatingObjects; } }

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();

        // Without a path-finding component there is no way to pick a replacement direction, so any
        // AttemptNewDirection reaction is rejected; the ground-type reactions only count when
        // ground types are used.
        if (IsPoolAware && _pathFindingBehaviour == null)
        {
            if (_onOutOfPool == PathFindingOnObstacleEnum.AttemptNewDirection
                || _onLines == PathFindingOnObstacleEnum.AttemptNewDirection
                || _onStaticCharacters == PathFindingOnObstacleEnum.AttemptNewDirection
                || _onStaticFloatingObjects == PathFindingOnObstacleEnum.AttemptNewDirection
                || (!IgnoreGroundType && (_onRaisedGround == PathFindingOnObstacleEnum.AttemptNewDirection || _onWildWaterGround == PathFindingOnObstacleEnum.AttemptNewDirection || _onWaterFloorGround == PathFindingOnObstacleEnum.AttemptNewDirection)))
            {
                throw new Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour that have Pool Awareness must have a PathFinding Component to Attempt New Direction. Incriminated :" + gameObject.name);
            }
        }
        // A diagonal 1x1 path-finding component requires corners to be ignored, lines to be
        // forced, and no AttemptNewDirection on out-of-pool, static NPCs or static floating
        // objects; the checks throw in that order.
        if (_pathFindingBehaviour != null && _pathFindingBehaviour is PathFinding1x1DiagonalBehaviour)
        {
            if (!IgnoreCorners)
            {
                throw new Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour having a PathFinding1x1DiagonalBehaviour Component cannot react properly on corners (IgnoreCorners must be true). Incriminated :" + gameObject.name);
            }
            if (_onLines != PathFindingOnObstacleEnum.Force)
            {
                throw new Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour having a PathFinding1x1DiagonalBehaviour Component cannot react properly on Line (_onLines behaviour must be egal to Force). Incriminated :" + gameObject.name);
            }
            if (_onOutOfPool == PathFindingOnObstacleEnum.AttemptNewDirection
                || _onLines == PathFindingOnObstacleEnum.AttemptNewDirection
                || _onStaticCharacters == PathFindingOnObstacleEnum.AttemptNewDirection
                || _onStaticFloatingObjects == PathFindingOnObstacleEnum.AttemptNewDirection)
            {
                throw new Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour that AttemptNewDirection cannot have a PathFinding1x1DiagonalBehaviour Component. Incriminated :" + gameObject.name);
            }
        }
    }

    /// <summary>
    /// Returns whether the next move is allowed and outputs its target coordinates and direction.
    /// On failure the outputs still hold the last attempted values, and forseenCoordinates can be
    /// null. The out-of-pool hooks may fire once per attempted direction.
    /// </summary>
    public bool GetForseenCoordinatesAndDirection(int currentMove, GameManager gameManager, out TileCoordinates forseenCoordinates, out DirectionEnum forseenDirection)
    {
        if (IsPoolAware)
        {
            // Calc Forbidden Specials
            List<TileCoordinates> currentOccupiedTiles = Moveable.GetCurrentOccupiedTiles();

            // Corners are only looked up when they are not ignored; otherwise the empty list
            // leaves every direction unchanged.
            List<TiledItem> poolCorners = new List<TiledItem>();
            if (!IgnoreCorners)
            {
                poolCorners = gameManager.GetCurrentPoolCornersOnTilesFromModel(currentOccupiedTiles);
            }

            // Collects every tile of the lines the moveable stands on now, minus the tiles it
            // occupies, so a step further along such a line is caught below. For example, a line
            // covering tiles A, B and C with the moveable on A and B leaves only C forbidden.
            List<TileCoordinates> forbiddenLineTiles = new List<TileCoordinates>();
            if (BehaviourOnLines != PathFindingOnObstacleEnum.Force)
            {
                List<TiledItem> poolLines = gameManager.GetCurrentPoolLinesOnTilesFromModel(currentOccupiedTiles);
                foreach (TiledItem poolLine in poolLines)
                {
                    forbiddenLineTiles.AddRange(poolLine.GetOccupiedTiles());
                }
                forbiddenLineTiles.RemoveAll(t => currentOccupiedTiles.Contains(t));
            }
            
            DirectionEnum nextDirection = GetAutoNextDirection(currentMove);
            // Check Next Theoretical direction, and attempt new ones
            bool attemptNewDirection = true;
            bool success = false;
            List<DirectionEnum> attemptedDirections = new List<DirectionEnum>();
            forseenDirection = DirectionEnum.None;
            forseenCoordinates = null;
            while (attemptNewDirection && !attemptedDirections.Contains(nextDirection))
            {
                attemptNewDirection = false;
                success = true;

                forseenDirection = nextDirection;
                // Only the first corner is used. If it points the same way as the move, the move
                // turns clockwise; if the comparison is CounterClockWise, the move turns
                // counter-clockwise; any other comparison keeps the direction.
                if (!IgnoreCorners && poolCorners.Count > 0)
                {
                    DirectionEnum nextSpecialDirectionFlipped = GameDataHelper.GetCornerDirectionConsideringFlip(poolCorners[0]);
                    DirectionComparisonEnum cornerComp = GameDataHelper.CompareDirection(nextSpecialDirectionFlipped, forseenDirection);
                    if (cornerComp == DirectionComparisonEnum.Same)
                    {
                        forseenDirection = GameDataHelper.TransformDirection(forseenDirection, DirectionComparisonEnum.ClockWise);
                    }
                    else if (cornerComp == DirectionComparisonEnum.CounterClockWise)
                    {
                        forseenDirection = GameDataHelper.TransformDirection(forseenDirection, DirectionComparisonEnum.CounterClockWise);
                    }
                }

                forseenCoordinates = GetAutoNextCoordinates(currentMove, forseenDirection);
                // A null target means no move is possible. attemptNewDirection stays false here,
                // so the loop ends in failure without recording the direction.
                if (forseenCoordinates == null)
                {
                    success = false;
                }
                else
                {
                    List<TileCoordinates> currentNextOccuppiedTiles = Moveable.GetOccupiedTilesAtCoordAndDirection(forseenCoordinates, forseenDirection);

                    if (gameManager.IsOutOfCurrentPoolFromModel(currentNextOccuppiedTiles))
                    {
                        // groundType stays Unknown unless ground types are used and the first next
                        // tile reports one; ground values other than the three listed keep the
                        // general out-of-pool reaction.
                        GroundTypeEnum groundType = GroundTypeEnum.Unknown;
                        PathFindingOnObstacleEnum currentBehaviourOnOutOfPool = BehaviourOnOutOfPool;
                        if (!IgnoreGroundType && gameManager.TileHasGroundType(currentNextOccuppiedTiles[0], out groundType))
                        {
                            switch (groundType)
                            {
                                case GroundTypeEnum.RaisedGround:
                                    currentBehaviourOnOutOfPool = _onRaisedGround;
                                    break;
                                case GroundTypeEnum.WildWater:
                                    currentBehaviourOnOutOfPool = _onWildWaterGround;
                                    break;
                                case GroundTypeEnum.WaterFloor:
                                    currentBehaviourOnOutOfPool = _onWaterFloorGround;
                                    break;
                            }
                        }

                        // Force lets the move go ahead and only notifies the subclass.
                        // AttemptNewDirection requests a retry, and any other value calls the stop
                        // hook. Both non-Force cases fail this attempt.
                        if (currentBehaviourOnOutOfPool != PathFindingOnObstacleEnum.Force)
                        {
                            if(currentBehaviourOnOutOfPool == PathFindingOnObstacleEnum.AttemptNewDirection)
                            {
                                attemptNewDirection = true;
                            }
                            else
                            {
                                ForseeStopByOutOfPool(groundType);
                            }
                            
                            success = false;
                        }
                        else
                        {
                            ForseeForceOnOutOfPool(groundType);
                        }
                    }

                    // A move fails on lines when it would touch a forbidden tile gathered above,
                    // or when the same line item is returned more than once for the next tiles.
                    if (BehaviourOnLines != PathFindingOnObstacleEnum.Force)
                    {
                        if (currentNextOccuppiedTiles.Any(t => forbiddenLineTiles.Contains(t))
                            || gameManager.GetCurrentPoolLinesOnTilesFromModel(currentNextOccuppiedTiles)
                                .GroupBy(a => a)
                                .Any(b => b.Count() > 1))
                        {
                            if (BehaviourOnLines == PathFindingOnObstacleEnum.AttemptNewDirection)
                            {
                                attemptNewDirection = true;
                            }
                            success = false;
                        }
                    }

                    // The remaining checks still run after an earlier failure, so any of them can
                    // request a retry.
                    if (BehaviourOnStaticNPCs != PathFindingOnObstacleEnum.Force
                        && gameManager.ExistsStaticNPCsOnTiles(currentNextOccuppiedTiles))
                    {
                        if (BehaviourOnStaticNPCs == PathFindingOnObstacleEnum.AttemptNewDirection)
                        {
                            attemptNewDirection = true;
                        }
                        success = false;
                    }

                    if (BehaviourOnStaticFloatingObjects != PathFindingOnObstacleEnum.Force
                        && gameManager.ExistsStaticPoolObjectsOnTiles(currentNextOccuppiedTiles))
                    {
                        if (BehaviourOnStaticFloatingObjects == PathFindingOnObstacleEnum.AttemptNewDirection)
                        {
                            attemptNewDirection = true;
                        }
                        success = false;
                    }

                    // The recorded direction is the one proposed before any corner rotation, which
                    // is the value the loop condition and path-finding compare against.
                    attemptedDirections.Add(nextDirection);
                    if (attemptNewDirection)
                    {
                        nextDirection = GetAutoNextDirectionWhenFailedToMoveInDirection(currentMove, nextDirection);
                    }
                }
            }

            // When the loop stops because the proposed direction was already tried, the last
            // attempt had failed, so false is returned.
            return success;
        }
        else
        {
            // Without pool awareness the move always reports success, even if the coordinates come
            // back null.
            forseenDirection = GetAutoNextDirection(currentMove);
            forseenCoordinates = GetAutoNextCoordinates(currentMove, forseenDirection);
            return true;
        }
    }

    /// <summary>
    /// These are called during the forecast: ForseeStopByOutOfPool for a blocking out-of-pool
    /// reaction, and ForseeForceOnOutOfPool when the move is forced off the pool. groundType may be
    /// Unknown.
    /// </summary>
    protected abstract void ForseeStopByOutOfPool(GroundTypeEnum groundType);
    protected abstract void ForseeForceOnOutOfPool(GroundTypeEnum groundType);

    /// <summary>
    /// Path-finding picks the direction from the move index and the current direction; without it
    /// the moveable keeps its current direction.
    /// </summary>
    protected virtual DirectionEnum GetAutoNextDirection(int currentMove)
    {
        if (_pathFindingBehaviour != null)
        {
            return _pathFindingBehaviour.GetAutoNextDirection(currentMove, Moveable.CurrentDirection);
        }
        else
        {
            return Moveable.CurrentDirection;
        }
    }
    /// <summary>
    /// With path-finding, the method adds the offset it returns for turning from the current
    /// direction to the requested one, and a null offset yields null. Without path-finding, it
    /// transforms the current coordinates by the requested direction.
    /// </summary>
    protected virtual TileCoordinates GetAutoNextCoordinates(int currentMove, DirectionEnum nextDirection)
    {
        if (nextDirection == DirectionEnum.None)
        {
            throw new Exception("GetNextCoordinatesWhenMovingInDirection cannot be called with DirectionEnum equal to None");
        }

        if (_pathFindingBehaviour != null)
        {
            bool flipped;
            TileCoordinates transformedCoordinates = _pathFindingBehaviour.GetTransformationToGoToNextDirection(Moveable.CurrentDirection, nextDirection, out flipped, false);
            if (transformedCoordinates != null)
            {
                return Moveable.CurrentCoordinates + transformedCoordinates;
            }
            return null;
        }
        else
        {
            return GameDataHelper.TransformCoordinates(Moveable.CurrentCoordinates, nextDirection);
        }
    }

    /// <summary>
    /// This is only reached from the forecast loop after an AttemptNewDirection outcome.
    /// CheckRulesConsistency forbids that outcome for pool-aware moveables without path-finding, so
    /// _pathFindingBehaviour is set whenever that check has run.
    /// </summary>
    protected virtual DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection)
    {
        if (!IsPoolAware)
        {
            throw new Exception("GetAutoNextDirectionWhenFailedToMoveInDirection cannot be called when the Moveable behaviour is not aware of the Pool");
        }

        return _pathFindingBehaviour.GetAutoNextDirectionWhenFailedToMoveInDirection(currentMove, failedDirection);
    }
}
