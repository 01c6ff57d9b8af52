using System.Collections.Generic;





// A body on the tile grid. Coordinates is its lowest-left tile; it spans Width x Height tiles
// when facing Up or Down, and Height x Width tiles when facing Left or Right.
public class TiledItem : BaseItem
{
    #region Public Variables
    public TileCoordinates Coordinates;
    public DirectionEnum Direction;
    public int Width;
    public int Height;
    public bool IsFlipped;
    #endregion //Public Variables

    #region Constructors
    public TiledItem()
    {
    }

    public TiledItem(Entity entity, string spriteName, TileCoordinates coordinates, int width, int height, DirectionEnum direction, bool isFlipped)
        : base(entity, spriteName, 0)
    {
        Coordinates = coordinates;
        Width = width;
        Height = height;
        Direction = direction;
        IsFlipped = isFlipped;
    }

    public TiledItem(TiledItem original)
        : base(original)
    {
        Coordinates = original.Coordinates.Copy();
        Direction = original.Direction;
        Width = original.Width;
        Height = original.Height;
        IsFlipped = original.IsFlipped;
    }
    #endregion //Constructors

    #region Internal Functions
    public List<TileCoordinates> GetOccupiedTiles()
    {
        return GameDataHelper.GetOccupiedTilesAtCoordAndDirection(Width, Height, Coordinates, Direction);
    }
    #endregion //Internal Functions
}
