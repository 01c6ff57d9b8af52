/*
 * Contract for a controller that plans moves: it exposes the foreseen tile and direction, whether
 * it may make a given move, the end of a move, and occupied-tile queries.
 */
using System.Collections.Generic;

public interface IMoveableController {
    DirectionEnum ForseenDirection { get; }
    TileCoordinates ForseenCoordinates { get; }

    bool CanMove(int currentMove);
    void EndMove();
    void UpdateForseenCoordinatesAndDirection(TileCoordinates forseenCoordinates, DirectionEnum forseenDirection);
    List<TileCoordinates> GetCurrentOccupiedTiles();
    List<TileCoordinates> GetOccupiedTilesAtCoordAndDirection(TileCoordinates someCoordinates, DirectionEnum someDirection);
}
