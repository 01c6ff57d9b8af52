using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// Board geometry: one world unit per tile, the center of tile (x, y) is at local position (x, y, 0)
// in the pool layers; Up is y+1, Right is x+1. A body's Coordinates is its lowest-left tile; it spans
// Width x Height tiles facing Up/Down and Height x Width tiles facing Left/Right. Sprites face Up
// by default and are rotated by 90 degrees counter-clockwise per step to face Left, Down, Right.
public static class GameDataHelper
{
    #region Directions
    // Directions in clockwise order, 45 degrees apart, starting from Up
    static readonly DirectionEnum[] _clockWiseDirections = {
        DirectionEnum.Up, DirectionEnum.UpRight, DirectionEnum.Right, DirectionEnum.DownRight,
        DirectionEnum.Down, DirectionEnum.DownLeft, DirectionEnum.Left, DirectionEnum.UpLeft
    };

    static int GetClockWiseIndex(DirectionEnum direction)
    {
        int index = Array.IndexOf(_clockWiseDirections, direction);
        // A value missing from the table, such as None or a combination of flags, is treated as Up
        // (index 0).
        return index < 0 ? 0 : index;
    }

    // The turn that takes direction to referenceDirection: TransformDirection(direction, CompareDirection(direction, referenceDirection)) == referenceDirection
    // when they are a multiple of 90 degrees apart; 45 or 135 degrees apart give the side of the turn (a diagonal move still turns, as the boomerang does)
    public static DirectionComparisonEnum CompareDirection(DirectionEnum direction, DirectionEnum referenceDirection)
    {
        // Adding 8 keeps the difference non-negative, because C# % keeps the sign of the left
        // operand. Example: direction Left (6), reference Up (0): (0 - 6 + 8) % 8 = 2, ClockWise,
        // and Left turned clockwise is Up.
        int delta = (GetClockWiseIndex(referenceDirection) - GetClockWiseIndex(direction) + 8) % 8;
        if (delta == 0)
        {
            return DirectionComparisonEnum.Same;
        }
        if (delta == 4)
        {
            return DirectionComparisonEnum.Reverse;
        }
        // Deltas 1 to 3 are clockwise and 5 to 7 counter-clockwise; only 2 and 6 are exact quarter
        // turns.
        return delta < 4 ? DirectionComparisonEnum.ClockWise : DirectionComparisonEnum.CounterClockWise;
    }

    // Turns a direction by a quarter (ClockWise, CounterClockWise) or a half turn (Reverse)
    public static DirectionEnum TransformDirection(DirectionEnum direction, DirectionComparisonEnum transformation)
    {
        if (direction == DirectionEnum.None)
        {
            return DirectionEnum.None;
        }
        // Two indices make a quarter turn because the table steps by 45 degrees. Same, or any
        // other value, leaves steps at 0 and returns the direction unchanged.
        int steps = 0;
        switch (transformation)
        {
            case DirectionComparisonEnum.ClockWise:
                steps = 2;
                break;
            case DirectionComparisonEnum.Reverse:
                steps = 4;
                break;
            case DirectionComparisonEnum.CounterClockWise:
                steps = 6;
                break;
        }
        // Example: Up (0) turned CounterClockWise gives (0 + 6) % 8 = 6, Left.
        return _clockWiseDirections[(GetClockWiseIndex(direction) + steps) % 8];
    }

    // The tile one step away in the direction
    public static TileCoordinates TransformCoordinates(TileCoordinates coordinates, DirectionEnum direction)
    {
        // Works on a copy, so the caller's coordinates never change.
        TileCoordinates result = coordinates.Copy();
        // Directions are tested as bit flags, so a diagonal moves on both axes: UpRight gives x+1,
        // y+1. A direction with none of these bits gives the same tile.
        if ((direction & DirectionEnum.Left) != 0) result.x--;
        if ((direction & DirectionEnum.Right) != 0) result.x++;
        if ((direction & DirectionEnum.Up) != 0) result.y++;
        if ((direction & DirectionEnum.Down) != 0) result.y--;
        return result;
    }

    public static bool IsHorizontal(DirectionEnum direction)
    {
        // Diagonals count as neither horizontal nor vertical.
        return direction == DirectionEnum.Left || direction == DirectionEnum.Right;
    }

    public static bool IsVertical(DirectionEnum direction)
    {
        return direction == DirectionEnum.Up || direction == DirectionEnum.Down;
    }

    // A corner turns a swimmer arriving in its direction clockwise (counter-clockwise when flipped),
    // and one arriving a quarter clockwise of that direction back into it
    public static DirectionEnum GetCornerDirectionConsideringFlip(TiledItem corner)
    {
        // Example: a flipped corner facing Up behaves as one facing Left.
        return corner.IsFlipped ? TransformDirection(corner.Direction, DirectionComparisonEnum.CounterClockWise) : corner.Direction;
    }

    public static Quaternion GetDefaultRotationFromDirection(DirectionEnum direction)
    {
        if (direction == DirectionEnum.None)
        {
            return Quaternion.identity;
        }
        // Unity's positive z angle turns counter-clockwise, so clockwise indices take negative
        // angles. Right (2) gives -90. Left (6) gives -270, folded to +90. Down (4) stays at -180.
        float angle = -45f * GetClockWiseIndex(direction);
        return Quaternion.Euler(0, 0, angle < -180f ? angle + 360f : angle);
    }
    #endregion //Directions

    #region Tiles
    // Tiles covered along x and y
    static TileCoordinates GetSpan(int width, int height, DirectionEnum direction)
    {
        // Only Left and Right swap width and height; diagonals keep the Up/Down span.
        return IsHorizontal(direction) ? new TileCoordinates(height, width) : new TileCoordinates(width, height);
    }

    public static List<TileCoordinates> GetOccupiedTilesAtCoordAndDirection(int width, int height, TileCoordinates coordinates, DirectionEnum direction)
    {
        TileCoordinates span = GetSpan(width, height, direction);
        List<TileCoordinates> tiles = new List<TileCoordinates>();
        // Example: a 2x1 body facing Left at (3,4) has span (1,2) and covers (3,4) and (3,5).
        for (int i = 0; i < span.x; ++i)
        {
            for (int j = 0; j < span.y; ++j)
            {
                tiles.Add(new TileCoordinates(coordinates.x + i, coordinates.y + j));
            }
        }
        return tiles;
    }

    public static bool ExistsAreaIntersection(List<TileCoordinates> area1, List<TileCoordinates> area2)
    {
        // Relies on TileCoordinates equality through List.Contains. Cost is the product of the two
        // sizes, and an empty list on either side gives false.
        return area1.Any(t => area2.Contains(t));
    }

    // The shapes below include the center tile
    public static List<TileCoordinates> GetCircleCoordsAround(TileCoordinates center, int radius)
    {
        // Euclidean test: radius 1 gives 5 tiles (a cross), because the corners are at distance 2
        // > 1. Radius 0 gives only the center, and a negative radius gives an empty list.
        return GetCoordsAround(center, radius, (i, j) => i * i + j * j <= radius * radius);
    }

    public static List<TileCoordinates> GetSquareCoordsAround(TileCoordinates center, int radius)
    {
        // (2r+1)² tiles; radius 1 gives 9.
        return GetCoordsAround(center, radius, (i, j) => true);
    }

    public static List<TileCoordinates> GetHorizontalCoordsAround(TileCoordinates center, int radius)
    {
        // A row of 2r+1 tiles through the center.
        return GetCoordsAround(center, radius, (i, j) => j == 0);
    }

    public static List<TileCoordinates> GetVerticalCoordsAround(TileCoordinates center, int radius)
    {
        return GetCoordsAround(center, radius, (i, j) => i == 0);
    }

    static List<TileCoordinates> GetCoordsAround(TileCoordinates center, int radius, Func<int, int, bool> isInShape)
    {
        List<TileCoordinates> coords = new List<TileCoordinates>();
        for (int i = -radius; i <= radius; ++i)
        {
            for (int j = -radius; j <= radius; ++j)
            {
                if (isInShape(i, j))
                {
                    coords.Add(new TileCoordinates(center.x + i, center.y + j));
                }
            }
        }
        return coords;
    }
    #endregion //Tiles

    #region Positions
    public static Vector3 GetPositionFromTileCoordinates(this TileCoordinates coordinates)
    {
        return new Vector3(coordinates.x, coordinates.y, 0f);
    }

    public static Vector3 GetPositionFromTiledItem(this TiledItem item)
    {
        return GetTiledItemPositionAtCoordAndDirection(item.Width, item.Height, item.Coordinates, item.Direction);
    }

    // Center of a width x height body whose lowest-left tile is at coordinates
    public static Vector3 GetTiledItemPositionAtCoordAndDirection(int width, int height, TileCoordinates coordinates, DirectionEnum direction)
    {
        TileCoordinates span = GetSpan(width, height, direction);
        // Example: a 2x1 body facing Up at (3,4) has span (2,1) and its center at (3.5, 4, 0),
        // halfway between its two tile centers.
        return new Vector3(coordinates.x + (span.x - 1) * 0.5f, coordinates.y + (span.y - 1) * 0.5f, 0f);
    }

    // Top-right corner of the body, relative to its center
    public static Vector3 GetBadgeLocalPositionFromTiledItem(TiledItem item)
    {
        TileCoordinates span = GetSpan(item.Width, item.Height, item.Direction);
        // Inset by 0.2 from the corner: a 1x1 body gives (0.3, 0.3, 0).
        return new Vector3(span.x * 0.5f - 0.2f, span.y * 0.5f - 0.2f, 0f);
    }

    public static GameObject CreateGameObjectWithSprite(Sprite sprite, string name, string sortingLayerName, int sortingOrder)
    {
        GameObject go = new GameObject(name);
        SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.sortingLayerName = sortingLayerName;
        spriteRenderer.sortingOrder = sortingOrder;
        return go;
    }
    #endregion //Positions

    #region Misc
    public static string ToRoman(int number)
    {
        // Zero and negatives have no Roman form and are returned as plain digits.
        if (number <= 0)
        {
            return number.ToString();
        }
        // Greedy subtraction over the paired subtractive values gives standard forms: 1994 becomes
        // "MCMXCIV". There is no upper bound, so 4000 becomes "MMMM".
        int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        string result = string.Empty;
        for (int i = 0; i < values.Length; ++i)
        {
            while (number >= values[i])
            {
                result += numerals[i];
                number -= values[i];
            }
        }
        return result;
    }

    public static string GetStreamingAssetFilepath(string folder, string filename)
    {
        return Path.Combine(Application.streamingAssetsPath, folder, filename);
    }

    public static double NbMinutesSinceReferenceDay
    {
        // Fractional minutes since a fixed UTC instant, unaffected by local time zone or daylight
        // saving.
        get { return (DateTime.UtcNow - new DateTime(2017, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMinutes; }
    }

    // Desktops, consoles and TVs (not phones or tablets)
    public static bool IsLargeScreen
    {
        get { return !Application.isMobilePlatform; }
    }
    #endregion //Misc
}
