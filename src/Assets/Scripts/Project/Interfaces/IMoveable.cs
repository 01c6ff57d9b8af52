/*
 * Read-only view of a grid mover: its move count, facing and tile, and the tiles it covers now or
 * would cover elsewhere.
 */
using System.Collections.Generic;

public interface IMoveable {
    int NbCompletedMoves { get; }
    DirectionEnum CurrentDirection { get; }

    TileCoordinates CurrentCoordinates { get; }
    List<TileCoordinates> GetCurrentOccupiedTiles();
    List<TileCoordinates> GetOccupiedTilesAtCoordAndDirection(TileCoordinates someCoordinates, DirectionEnum someDirection);
}
