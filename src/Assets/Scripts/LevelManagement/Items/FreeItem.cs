/*
 * An item that carries its own position, scale, rotation angle and X and Y flips on top of the
 * base item's entity and sprite name. The base is always built with 0 as its third argument.
 */
using UnityEngine;





public class FreeItem : BaseItem
{
    #region Public Variables
    public Vector3 Position;
    public Vector3 Scale;
    public float RotationAngle;
    public bool IsFlippedX;
    public bool IsFlippedY;
    #endregion //Public Variables

    #region Constructors
    public FreeItem(Entity entity, string spriteName, Vector3 position, Vector3 scale, float rotationAngle, bool isFlippedX, bool isFlippedY)
        : base(entity, spriteName, 0)
    {
        Position = position;
        Scale = scale;
        RotationAngle = rotationAngle;
        IsFlippedX = isFlippedX;
        IsFlippedY = isFlippedY;
    }
    #endregion //Constructors
}
