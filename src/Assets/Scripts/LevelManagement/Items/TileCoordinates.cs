/*
 * A grid position compared by value: Equals and GetHashCode use x and y, so equal coordinates
 * match in dictionaries and lists, while == stays a reference comparison. + and Copy return new
 * objects and leave their operands unchanged.
 */
using System;





[Serializable]
public class TileCoordinates
{
    #region Public Fields
    public int x;
    public int y;
    #endregion //Public Fields

    #region Constructors
    public TileCoordinates(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    #endregion //Constructors

    #region Internal Functions
    public TileCoordinates Copy()
    {
        return new TileCoordinates(x, y);
    }

    public static TileCoordinates operator +(TileCoordinates a, TileCoordinates b)
    {
        return new TileCoordinates(a.x + b.x, a.y + b.y);
    }

    public override bool Equals(object obj)
    {
        TileCoordinates other = obj as TileCoordinates;
        return other != null && other.x == x && other.y == y;
    }

    public override int GetHashCode()
    {
        // For example, (1,2) gives 397 ^ 2 = 399.
        return (x * 397) ^ y;
    }

    public override string ToString()
    {
        return string.Format("({0},{1})", x, y);
    }
    #endregion //Internal Functions
}
